using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const string ShopHolders = "shop_holders";

        /// <summary>An inactive holder kept across scenes: the row prefabs under it never wake, and their copies come out active.</summary>
        private static GameObject _prefabs;

        /// <summary>
        /// The resource system's local categories that the game's resource assets hold (Resources/PrefabsData): the shop
        /// list's row prefabs ("shop_holders": a chips pack's row and the free-chips ad row), by the names its adapter asks.
        /// </summary>
        private static void ShopResources(SceneBuilder s)
        {
            var category = Game("Zentenex.Helper.PrefabsManager.GameObjectCategory");
            if (category == null)
                return;
            var holders = ScriptableObject.CreateInstance(category);
            holders.name = ShopHolders;
            var rows = (System.Collections.Generic.IDictionary<string, GameObject>)holders.GetType().GetProperty("Dictionary").GetValue(holders);
            rows["PurchaseNew"] = BuyButton(Row("UI.Views.Lobby.Shop.PurchaseHolder", "_price", "_priceProfit", "_priceWithoutDiscount", "_priceProfitBlock",
                                     "_chips", "_chipsWithoutDiscount", "_chipsWithoutDiscountBlock", "_icon", "_lables"));
            rows["AdShopHolder"] = AdRow(Row("Assets.Scripts.UI.Views.Lobby.Shop.AdShopHolder"));
            // The rows of the chests tab and the older rows the adapter also names (it maps every name to its prefab).
            rows["Chest"] = Row("UI.Views.Table.Chest.ShopChestView");
            rows["Title"] = Row("UI.Views.Holders.TitleWithTipsHolder");
            rows["Purchase"] = Row("UI.Views.Lobby.Shop.PurchaseShopView");
            rows["DoublePurchase"] = Row("UI.Views.Lobby.Shop.DoublePurchaseShopView");
            rows["Separator"] = Row("Separator");
            // Found before the resource system makes one of its own.
            s.Add("Zentenex.Modules.ResourcesSystem.LocalResourcesManager").Set("_preloadLocalCategories", Categories(holders));
        }

        /// <summary>The shop screen, a template the navigator shows by type: its product list (a vertical scroll) and its panels.</summary>
        private static void Shop(SceneBuilder.Root preloader)
        {
            var shop = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Shop.ShopActivity"));
            if (shop.GameObject == null)
                return;
            var scroll = Control<RectTransform>(shop.GameObject, "Scroll");
            scroll.sizeDelta = new Vector2(720f, 1280f);
            var list = scroll.gameObject.AddComponent(Game("Zentenex.Modules.InfiniteScroll.InfiniteScrollRect"));
            Set(list, "_direction", 1);
            Set(list, "_layoutGroup", Control<VerticalLayoutGroup>(scroll.gameObject, "Content"));
            Set(list, "_content", list.transform.Find("Content"));
            Placeholders.Fill(list, "_poolContnet");
            shop.Set("_scroll", list).Set("_shopKey", "chips").Set("_chestShopKey", "chest")
                .Fill("_notFoundObj", "_loadingObj", "_googlePlayButton", "_toggles", "_adShopHolder");
            AdRow((Component)Get(shop.Component, "_adShopHolder"));
            // What a paid chips pack shows, in a content dialog.
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.LobbyUI.PurchaseResult.PurchaseResultDialog"))
                .Fill("_okButton", "_image", "_purchaseNameLabel", "_purchaseCountLabel");
        }

        private static object Get(object owner, string field)
        {
            return owner.GetType().GetField(field, BindingFlagsAll).GetValue(owner);
        }

        private static void Set(object owner, string field, object value)
        {
            var f = owner.GetType().GetField(field, BindingFlagsAll);
            f.SetValue(owner, f.FieldType.IsEnum ? System.Enum.ToObject(f.FieldType, value) : value);
        }

        private const System.Reflection.BindingFlags BindingFlagsAll = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

        private static System.Type Game(string typeName)
        {
            return typeof(Object).Assembly.GetType(typeName);
        }

        /// <summary>A row prefab: a UI object holding the holder with its references.</summary>
        private static GameObject Row(string typeName, params string[] fields)
        {
            if (!_prefabs) { _prefabs = new GameObject("ShopPrefabs"); _prefabs.SetActive(false); Object.DontDestroyOnLoad(_prefabs); }
            var go = new GameObject(typeName.Substring(typeName.LastIndexOf('.') + 1), typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(720f, 200f);
            go.transform.SetParent(_prefabs.transform, false);
            var row = Game(typeName) == null ? go.transform : go.AddComponent(Game(typeName));
            Placeholders.Fill(row, fields);
            return row.gameObject;
        }

        /// <summary>A chips pack row's buy button (the prefab calls the row's Buy on click), and its gradient on an image.</summary>
        private static GameObject BuyButton(GameObject row)
        {
            Control<Button>(row, "BuyButton");
            var holder = row.GetComponent(Game("UI.Views.Lobby.Shop.PurchaseHolder"));
            Set(holder, "_gradientColor", Control<Image>(row, "Gradient").gameObject.AddComponent(Game("UI.Helper.GradientColor")));
            return row;
        }

        /// <summary>The free-chips ad row's references: the chips, timer, league icon, state events and tips.</summary>
        private static GameObject AdRow(Component row)
        {
            Placeholders.Fill(row, "_chipsCount", "_timer", "_league", "_stateHelper", "_tipsBlock", "_tips");
            return row.gameObject;
        }

        private static GameObject AdRow(GameObject row)
        {
            return AdRow(row.GetComponent(Game("Assets.Scripts.UI.Views.Lobby.Shop.AdShopHolder")));
        }

        private static System.Array Categories(Object category)
        {
            var array = System.Array.CreateInstance(Game("Zentenex.Helper.PrefabsManager.CategoryBase"), 1);
            array.SetValue(category, 0);
            return array;
        }
    }
}
