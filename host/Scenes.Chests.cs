using System.Linq;
using UnityEngine;
using Zentenex.Helper.PrefabsManager;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// The chest opening's view template (ChestOpenActivity, with the references its chest, item and counters use) and
        /// the resource art its chests and hats are found by: blank placeholders named as the server stand-in hands them out
        /// (chests_3d: a 3D chest per alias; hats_sprites: a hat per hat item of its collections).
        /// </summary>
        private static void ChestTemplates(SceneBuilder.Root preloader)
        {
            var state = StandIns.GameServer.State;
            Art("chests_3d", state.ChestParts.Keys.ToArray());
            Art("hats_sprites", state.Collections.SelectMany(c => c.Items).Where(i => i.Type == "hat").Select(i => i.Id).ToArray());
            // An item's preview by its type (collections_item_preview), as the profile's cells and the chest show it; a smile's
            // picture is found by its emoji and skin in the smiles' previews.
            var previews = Art("collections_item_preview", new[] { "hat" }, "UI.Views.Lobby.Collections.Holders.Preview.HatPreview", "_hatComponent");
            var smile = (Component)Placeholders.Make(typeof(Object).Assembly.GetType("UI.Views.Lobby.Collections.Holders.Preview.SmilePreview"), "smile", previews.Dictionary["hat"].transform.parent);
            Placeholders.Fill(smile, "_image");
            Set((Component)Field(smile, "_image"), "_categoryResources", "smiles_preview");
            previews.Dictionary["smile"] = smile.gameObject;
            CollectionTemplates(preloader);
            var view = preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Table.Chest.ChestOpenActivity")
                .Fill("_peviewContent", "_gridContent", "_gridLayout", "_currentChestName", "_itemAnimator", "_chestCount", "_itemStateText",
                      "_itemsInChestText", "_itemNameText", "CollectionItemRect", "ItemUnderMaskRect", "MaskOfItem", "GlowImage", "_lockBlock",
                      "_lockMessage", "_dublicateChips", "_chestInfoAnimation", "_grayScaleMas", "_onCompleteItem", "_onShow", "_onBeginMove",
                      "_onEndMove", "_onEndMoveDublicate", "_onHideItem", "_onItemLocked", "_onItemNotLocked", "_onCompleteAddItem",
                      "_onAutoMoveEnabled", "_onViewRemoved", "_onViewShowed");
            if (view.Component == null)
                return;
            // The path a piece flies along into its cell (one point; its last one is the piece's cell).
            var paths = view.Component.GetType().GetField("_paths", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var path = System.Activator.CreateInstance(paths.FieldType.GetElementType(), true);
            path.GetType().GetField("Positions").SetValue(path, new Vector3[1]);
            var array = System.Array.CreateInstance(paths.FieldType.GetElementType(), 1);
            array.SetValue(path, 0);
            paths.SetValue(view.Component, array);
        }

        /// <summary>The lobby's chest (ChestController: its animator and background particles) and the collections' manager, which reads the configs.</summary>
        private static void Chests(SceneBuilder s)
        {
            var chest = s.Add("UI.ChestController").Fill("_animator", "_bg");
            // The engine adds a particle system's renderer with it; the controller reads it from the same object.
            chest.GameObject?.GetComponentInChildren<ParticleSystem>(true).gameObject.AddComponent<ParticleSystemRenderer>();
            s.Add("Collections.ItemsCollectionsManager");
            s.Add("Zentenex.Modules.PoolManger.PoolServices");
        }

        private static GameObjectCategory Art(string category, string[] names, string typeName = null, params string[] fields)
        {
            // Prefabs: active objects under an inactive holder kept across scenes, so that their copies come out active.
            var holder = new GameObject(category);
            holder.SetActive(false);
            Object.DontDestroyOnLoad(holder);
            var art = ScriptableObject.CreateInstance<GameObjectCategory>();
            art.name = category;
            foreach (var name in names)
            {
                var prefab = Placeholders.Make(typeName == null ? typeof(GameObject) : typeof(Object).Assembly.GetType(typeName), name, holder.transform);
                if (prefab is Component component)
                    Placeholders.Fill(component, fields);
                art.Dictionary[name] = prefab as GameObject ?? ((Component)prefab).gameObject;
            }
            Resources.AddPlaceholder("PrefabsData/" + category, art);
            return art;
        }
    }
}
