using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    static partial class Scenes
    {
        private const string CollectionHolders = "UI.Views.Lobby.Collections.Holders.";
        private const string CollectionScreenHolders = "Assets.Scripts.UI.Views.Lobby.Collections.Holders.";

        /// <summary>
        /// The collections' views the navigator shows by type (job 20): the dialogs a chest that completes a collection
        /// shows (CollectionCompletedDialog, then NextCollectionDialog) and the collections screen (CollectionsActivity, an
        /// infinite scroll of the "collections_holders" rows); their buttons are children whose prefab calls the jobs wire.
        /// </summary>
        private static void CollectionTemplates(SceneBuilder.Root preloader)
        {
            var completed = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Dialogs.CollectionCompletedDialog")).Fill("_title", "_reward");
            if (completed.Component != null)
            {
                BonusRow(Field(completed.Component, "_reward"));
                Control<Button>(completed.GameObject, "CollectButton");
            }
            var next = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Dialogs.NextCollectionDialog"))
                .Fill("_title", "_isGlassCanvasGroup", "_content", "_lockedBlock", "_lockedCondition", "_btnRectTransform");
            if (next.GameObject != null)
                Control<Button>(next.GameObject, "ContinueButton");
            var screen = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Collections.CollectionsActivity"));
            Scroll(screen, "_scroll");
            if (screen.GameObject == null)
                return;
            Control<Button>(screen.GameObject, "CloseButton");
            // A list as tall as a few collections' rows, so that the screen shows them all at once.
            ((RectTransform)Field(screen.Component, "_scroll").transform).sizeDelta = new Vector2(720, 6000);
        }

        /// <summary>
        /// The collections list's row prefabs (CollectionsAdapter, NextCollectionDialog): a collection's title, its rows of
        /// three items (each item's pieces over its picture), its reward row, the glass over a collection not yet open,
        /// the chests offered for the current collection (each with its buy and help buttons) and a space.
        /// </summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase CollectionHolderCategory()
        {
            return Category("collections_holders",
                Holder("CollectionsTitleWithTips", CollectionScreenHolders + "CollectionsTitleWithTipsHolder", h => Placeholders.Fill(h, "_title", "_tips", "_isComplete")),
                Holder("ColletionRow", CollectionHolders + "CollectionRowHolder", h => Items(h, "_items", 3,
                    "_iconContent", "_partCountLabel", "_isComplete", "_itemNameLabel", "_starBlock", "_grayScaleMask", "_canvasGroup", "_gridContent", "_gridLayout")),
                Holder("RewardCollections", CollectionHolders + "BonusCollectionRowHolder", BonusRow),
                Holder("DonateChest", CollectionScreenHolders + "DonateChestRowHolder", h =>
                {
                    foreach (var chest in Items(h, "_items", 2, "_icon", "_title", "_description", "_price", "_canvasGroup"))
                    {
                        Control<Button>(chest.gameObject, "BuyButton");
                        Control<Button>(chest.gameObject, "HelpButton");
                    }
                }),
                Holder("CollectionScreenBox", CollectionScreenHolders + "CollectionScreenBoxHolder", h => Placeholders.Fill(h, "_content", "_isGlassCanvasGroup",
                    "_lockedBlock", "_lockedCondition", "_glassBackground", "_glassBorder", "_glassSeparatorGlow", "_avaliableLabel")),
                Holder("Space", "UI.Views.Lobby.Ladder.Holders.SpaceHolder", null));
        }

        /// <summary>A reward row: its item slots (BonusItemView) under it.</summary>
        private static void BonusRow(Component row)
        {
            Items(row, "_items", 3, "_iconContent", "_itemNameLabel", "_starBlock", "_canvasGroup");
        }

        /// <summary>The array field's elements, blank children of the holder with their references filled, as the prefab holds them.</summary>
        private static Component[] Items(Component holder, string field, int count, params string[] fill)
        {
            var info = holder.GetType().GetField(field, Members);
            var items = Array.CreateInstance(info.FieldType.GetElementType(), count);
            for (int i = 0; i < count; i++)
            {
                var item = (Component)Placeholders.Make(items.GetType().GetElementType(), field.TrimStart('_') + i, holder.transform);
                Placeholders.Fill(item, fill);
                items.SetValue(item, i);
            }
            info.SetValue(holder, items);
            return (Component[])items;
        }
    }
}
