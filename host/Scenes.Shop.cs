using System.Linq;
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
        private static Zentenex.Helper.PrefabsManager.CategoryBase ShopHolderCategory()
        {
            var holders = ScriptableObject.CreateInstance<Zentenex.Helper.PrefabsManager.GameObjectCategory>();
            holders.name = ShopHolders;
            var rows = holders.Dictionary;
            rows["PurchaseNew"] = BuyButton(Row("UI.Views.Lobby.Shop.PurchaseHolder", "_price", "_priceProfit", "_priceWithoutDiscount", "_priceProfitBlock",
                                     "_chips", "_chipsWithoutDiscount", "_chipsWithoutDiscountBlock", "_icon", "_lables"));
            rows["AdShopHolder"] = AdRow(Row("Assets.Scripts.UI.Views.Lobby.Shop.AdShopHolder"));
            // The rows of the chests tab and the older rows the adapter also names (it maps every name to its prefab).
            rows["Chest"] = Row("UI.Views.Table.Chest.ShopChestView");
            rows["Title"] = Row("UI.Views.Holders.TitleWithTipsHolder");
            rows["Purchase"] = Row("UI.Views.Lobby.Shop.PurchaseShopView");
            rows["DoublePurchase"] = Row("UI.Views.Lobby.Shop.DoublePurchaseShopView");
            rows["Separator"] = Row("Separator");
            return holders;
        }

        /// <summary>
        /// The ads manager with its mediators, Unity Ads (the rewarded videos the free chips and the prize increase ask
        /// for) and the house ads' fallback, and the server's clock that the chips it gives set.
        /// </summary>
        private static void Ads(SceneBuilder s)
        {
            s.Add("Assets.ServerTimeService.ServerTimeTimer");
            var ads = s.Add("Assets.Scripts.Advertisements.AdsManager");
            // The list's order is the priority: the house ads' fallback (ZentenexAds, its dialog ZentenexAdsDialog) last.
            foreach (var name in new[] { "UnityAds", "ZentenexAds" })
            {
                var mediator = ads.Child("Assets.Scripts.Advertisements.Mediators." + name);
                if (mediator.Component != null)
                    ((System.Collections.IList)Get(ads.Component, "_mediators")).Add(mediator.Component);
            }
        }

        /// <summary>The lobby's countdown of the current personal offer (it follows the offers the server sends).</summary>
        private static void OfferSkin(SceneBuilder s)
        {
            UIObject(s.Add("Assets.Scripts.Offers.UI.OfferSkinLobby")).Fill("_timerLabel");
        }

        /// <summary>
        /// Templates the navigator shows by type: the shop screen (its product list, a vertical scroll, and its panels),
        /// the prize increase's offer, the personal offer's dialog and a purchase's result.
        /// </summary>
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
                .Fill("_notFoundObj", "_loadingObj", "_googlePlayButton", "_toggles");
            // The "not found" panel (shown when the store does not start) offers the free-chips ad row too.
            var notFound = (GameObject)Get(shop.Component, "_notFoundObj");
            var adRow = Control<RectTransform>(notFound, "AdShopHolder").gameObject.AddComponent(Game("Assets.Scripts.UI.Views.Lobby.Shop.AdShopHolder"));
            shop.Set("_adShopHolder", adRow);
            AdRow(adRow);
            // The prize increase's offer: its texts, and the ad button (the prefab calls OnShowAdButtonClicked on click) in its panel.
            var prize = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.IncreasePrize.IncreasePrizeActivity"))
                .Fill("_percentsText", "_tipText", "_bonusLimitMessageText", "_bonusLimitLeftText", "_adButtonPanel", "_offerPanel");
            if (prize.Component != null)
                Control<Button>(((Transform)Get(prize.Component, "_adButtonPanel")).gameObject, "ShowAdButton");
            // The personal offer's dialog: its two layouts (a regular offer with a timer, an immediate one).
            var card = new[] { "_chipsCountLabel", "_oldPriceLabel", "_newPriceLabel", "_profitLabel", "_buyButton", "_animator", "_canvasGroup", "_graphicRaycaster", "_particles" };
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.Offers.UI.OfferSaleDialog"))
                .Fill(card.Select(f => "_regularOfferView." + f).Concat(card.Select(f => "_uniqueOfferView." + f)).Concat(new[] { "_regularOfferView._timerLabel" }).ToArray());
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

        /// <summary>The free-chips ad row's references: the chips, timer, league icon, state events and tips; and its take button (the prefab calls TakeNow on click).</summary>
        private static GameObject AdRow(Component row)
        {
            Placeholders.Fill(row, "_chipsCount", "_timer", "_league", "_stateHelper", "_tipsBlock", "_tips");
            Control<Button>(row.gameObject, "TakeButton");
            return row.gameObject;
        }

        private static GameObject AdRow(GameObject row)
        {
            return AdRow(row.GetComponent(Game("Assets.Scripts.UI.Views.Lobby.Shop.AdShopHolder")));
        }
    }
}
