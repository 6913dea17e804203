using UnityEngine;
using UnityEngine.UI;
using Zentenex.Helper.PrefabsManager;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>The emote the table's art holds here: the smile "Laugh" of the "Yellow" skin (its collection item "smile_laugh_yel").</summary>
        public const string Smile = "Laugh", SmileSkin = "Yellow";

        /// <summary>
        /// The table's emote dialogs the game view opens (EmojiDialog, TextSmilesDialog: an infinite scroll each, the
        /// phrases' "ALL" tab) and the resources they and the table's emote components read, which no asset here holds:
        /// the smile's animated prefab ("smiles"), its preview picture, its skin's tab and icon, the scrolls' row holders.
        /// </summary>
        private static void EmoteTemplates(SceneBuilder.Root preloader)
        {
            var holder = new GameObject("EmotePrefabs");
            holder.SetActive(false);
            Object.DontDestroyOnLoad(holder);
            var smile = Prefab(holder, Smile + "@" + SmileSkin, "UI.CustomComponents.SmileEmoji");
            Placeholders.Fill(smile, "_animator");
            Set(smile, "_skin", SmileSkin);
            Set(smile, "_emoji", Smile);
            Objects("smiles", smile.gameObject);
            Sprites("smiles_category_preview", SmileSkin);
            Sprites("smiles_preview", Smile + "@" + SmileSkin);
            var tag = Prefab(holder, "TagSmilies", "UnityEngine.UI.Toggle");
            Control<Image>(tag.gameObject, "Icon");
            Objects("SmaileActivityViews", tag.gameObject);

            // A row of two smile previews (each with its picture) and a row of two phrases (text, fade, button).
            var emojiCell = Prefab(holder, "EmojiCell", "Assets.Scripts.UI.Views.Table.Activity.Smiles.Emoji.EmojiCellHolder");
            var previews = System.Array.CreateInstance(typeof(Object).Assembly.GetType("UI.Views.Lobby.Collections.Holders.Preview.SmilePreview"), 2);
            for (int i = 0; i < 2; i++)
            {
                var preview = (Component)Placeholders.Make(previews.GetType().GetElementType(), "Smile" + i, emojiCell.transform);
                Placeholders.Fill(preview, "_image");
                Set((Component)Field(preview, "_image"), "_categoryResources", "smiles_preview");
                previews.SetValue(preview, i);
            }
            Set(emojiCell, "_emojiPreviews", previews);
            var textHolder = Prefab(holder, "TextHolder", "Assets.Scripts.UI.Views.Table.Activity.Smiles.Text.TextSmileHolder");
            var views = System.Array.CreateInstance(textHolder.GetType().GetField("_views", Members).FieldType.GetElementType(), 2);
            for (int i = 0; i < 2; i++)
            {
                var view = System.Activator.CreateInstance(views.GetType().GetElementType());
                var row = Control<Button>(textHolder.gameObject, "Phrase" + i);
                foreach (var (name, value) in new (string, object)[] { ("Message", Control<TMPro.TextMeshProUGUI>(row.gameObject, "Text")), ("CanvasGroup", row.gameObject.AddComponent<CanvasGroup>()), ("Button", row) })
                    view.GetType().GetField(name).SetValue(view, value);
                views.SetValue(view, i);
            }
            Set(textHolder, "_views", views);
            Objects("table_smiles_holders", emojiCell.gameObject, textHolder.gameObject);

            var emoji = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Table.Activity.Smiles.Emoji.EmojiDialog")).Fill("_contentTagsSmilies", "_toggleGroup");
            Scroll(emoji, "_scroll");
            // Its tabs' group lets all be off: the dialog turns one on once its list is made.
            if (emoji.Component != null)
                ((ToggleGroup)Field(emoji.Component, "_toggleGroup")).allowSwitchOff = true;
            var text = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Table.Activity.Smiles.Text.TextSmilesDialog"));
            Scroll(text, "_scroll");
            if (text.GameObject == null)
                return;
            // The phrases' one tab, "ALL", which selects its filter when turned on, as the prefab wires it.
            var all = Control<Assets.Scripts.UI.CustomComponents.AdvancedToggle>(text.GameObject, "ALL");
            var activate = new ByteSheep.Events.AdvancedEvent();
            activate.AddPersistentListener(text.Component, "OnChangeFilter", "ALL");
            Set(all, "_onActivate", activate);
            Set(all, "_onDeactivate", new ByteSheep.Events.AdvancedEvent());
            text.Set("_toggls", new[] { all });
        }

        /// <summary>The table's message system (the emotes sent and received, shown by the seats' message components).</summary>
        private static void EmoteTable(SceneBuilder s)
        {
            // One of the table scene's systems, which goes with its scene (each table gets its own).
            var system = s.Add("Assets.Scripts.GameTableCore.Systems.MessageSystem").Component;
            system?.GetType().BaseType.GetField("_canDestroy", Members).SetValue(system, true);
        }

        private static Component Prefab(GameObject holder, string name, string typeName)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(holder.transform, false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(720, 200);
            return go.AddComponent(typeof(Object).Assembly.GetType(typeName));
        }

        private static void Objects(string category, params GameObject[] prefabs)
        {
            var art = ScriptableObject.CreateInstance<GameObjectCategory>();
            art.name = category;
            foreach (var prefab in prefabs)
                art.Dictionary[prefab.name] = prefab;
            Resources.AddPlaceholder("PrefabsData/" + category, art);
        }

        private static SpriteCategory Sprites(string category, params string[] names)
        {
            var art = ScriptableObject.CreateInstance<SpriteCategory>();
            art.name = category;
            foreach (var name in names)
                art.Dictionary[name] = (Sprite)Placeholders.Make(typeof(Sprite), name, null);
            Resources.AddPlaceholder("PrefabsData/" + category, art);
            return art;
        }
    }
}
