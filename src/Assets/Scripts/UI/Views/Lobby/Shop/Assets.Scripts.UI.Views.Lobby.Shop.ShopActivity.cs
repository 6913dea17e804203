/*
 * Runs the lobby shop screen: when shown, it waits for the in-app purchase helper to finish
 * starting up, then builds the chips and chest lists from the store's products and gives them to a
 * ShopScrollAdapter on the infinite scroll. The product model is static, so the first successful
 * load builds it and every later instance reuses it; later loads and completed purchases only
 * reload the scroll. Show starts the RepaintAsync coroutine, and Remove stops it and drops the
 * purchase subscription. SetTab has an effect only after InitProducts has created the adapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.LobbyUI.Shop;
using Assets.Scripts.Logs;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Views.Lobby.Shop.ScrollModels;
using Assets.Scripts.UI.Views.Shared;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UI.Views.Lobby.Shop;
using UI.Views.Lobby.Shop.ScrollModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Shop
{
	internal class ShopActivity : BaseUIView
	{
		[ContextMenu("Start")]
		public void Start()
		{
			this._googlePlayButton.onClick.AddListener(new UnityAction(this.OnGooglePlayButtonClick));
		}

		private void OnDestroy()
		{
			this._googlePlayButton.onClick.RemoveListener(new UnityAction(this.OnGooglePlayButtonClick));
		}

		/// <summary>
		/// Looks up a chips item by store product id in the shared static model. It returns the
		/// default value when the model or its chips list is not built yet, and List.Find also
		/// returns the default when no item's product id matches.
		/// </summary>
		public static ChipsPurchaseItemsModel.PurchaseInfo GetChipsPurchaseItem(string productId)
		{
			if (ShopActivity._shopModel != null && ShopActivity._shopModel.ChipsPurchaseItemsModel != null)
			{
				return ShopActivity._shopModel.ChipsPurchaseItemsModel.Items.Find((ChipsPurchaseItemsModel.PurchaseInfo a) => a.Product.definition.id == productId);
			}
			return default(ChipsPurchaseItemsModel.PurchaseInfo);
		}

		public InfiniteScrollRect Scroll
		{
			get
			{
				return this._scroll;
			}
		}

		public string ShopKey
		{
			get
			{
				return this._shopKey;
			}
		}

		/// <summary>
		/// Any earlier repaint coroutine is stopped before a new one starts, so showing the view
		/// again never runs two product waits at once.
		/// </summary>
		public override IEnumerator Show()
		{
			yield return base.Show();
			if (this._repaintCoroutine != null)
			{
				base.StopCoroutine(this._repaintCoroutine);
			}
			this._repaintCoroutine = base.StartCoroutine(this.RepaintAsync());
			yield break;
		}

		/// <summary>
		/// Mirrors Show: it stops the repaint, raises the flag that the product wait loop checks
		/// every frame, hides the scroll and removes the handler that RepaintAsync added.
		/// </summary>
		public override IEnumerator Remove()
		{
			if (this._repaintCoroutine != null)
			{
				base.StopCoroutine(this._repaintCoroutine);
			}
			this._mustStopGetProductCoroutine = true;
			this._scroll.SetActive(false);
			PurchaseManager.PurchaseBuyEvent -= this.BuyPurchase;
			return base.Remove();
		}

		protected override IEnumerator LoadData()
		{
			InstanceBase<AnalyticsManager>.Instance.SendShopEvent();
			yield return null;
			yield break;
		}

		public void CloseButtonClicked()
		{
			this.Close();
		}

		/// <summary>
		/// Switches the adapter's tab, which reloads the scroll, and turns on the first toggle
		/// mapped to that tab. If the adapter does not exist yet, nothing happens and the requested
		/// tab is not remembered.
		/// </summary>
		public void SetTab(ShopScrollAdapter.TabTypes tab)
		{
			if (this._adapter == null)
			{
				return;
			}
			this._adapter.ChangeTab(tab);
			using (List<ShopActivity.ToggleTabTypePair>.Enumerator enumerator = this._toggles.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ShopActivity.ToggleTabTypePair toggleTabTypePair = enumerator.Current;
					if (toggleTabTypePair.type == tab)
					{
						toggleTabTypePair.toggle.isOn = true;
						break;
					}
				}
			}
		}

		protected override IEnumerator StartShowAimation()
		{
			this._notFoundObj.SetActive(false);
			this._loadingObj.SetActive(false);
			return base.StartShowAimation();
		}

		private IEnumerator RepaintAsync()
		{
			yield return this.GetProductsAsync();
			this._loadingObj.SetActive(false);
			// Removing before adding keeps a single BuyPurchase subscription however many times
			// the view is repainted.
			PurchaseManager.PurchaseBuyEvent -= this.BuyPurchase;
			PurchaseManager.PurchaseBuyEvent += this.BuyPurchase;
			yield break;
		}

		/// <summary>
		/// By the time a purchase completes, the static model and the adapter already exist, so
		/// InitProducts only reloads the scroll and does not rebuild the item lists.
		/// </summary>
		private void BuyPurchase(Product product)
		{
			this.InitProducts();
		}

		/// <summary>
		/// Polls once per frame until the helper reports both completion and initialization. The
		/// wait gives up 4 seconds after it starts, and the loading object appears once more than 1
		/// second of frame time has added up. For example, a wait that ends at 0.6 s never shows
		/// it, while one still running at 4.1 s shows the not-found object and the ad holder
		/// instead of products.
		/// </summary>
		private IEnumerator GetProductsAsync()
		{
			this._IAPWaitingTimeout = Time.time + 4f;
			this._IAPWaitingTime = 0f;
			this._notFoundObj.SetActive(false);
			this._mustStopGetProductCoroutine = false;
			while (!IAPHelper.IsCompleteItilialize || !IAPHelper.IsInitialized)
			{
				// Set by Remove, so a view removed during the wait ends here without touching the
				// scroll.
				if (this._mustStopGetProductCoroutine)
				{
					yield break;
				}
				if (Time.time > this._IAPWaitingTimeout)
				{
					this._notFoundObj.SetActive(true);
					this._adShopHolder.Init();
					yield break;
				}
				if (this._IAPWaitingTime > 1f)
				{
					this._loadingObj.SetActive(true);
				}
				this._IAPWaitingTime += Time.deltaTime;
				yield return null;
			}
			this.InitProducts();
			this._scroll.SetActive(true);
			yield break;
		}

		/// <summary>
		/// Builds the static model on the first success, then either creates this instance's
		/// adapter or reloads the existing one. Exceptions are caught and logged to both loggers; a
		/// failure before the model is assigned leaves it null, so the next call builds it again.
		/// </summary>
		private void InitProducts()
		{
			try
			{
				if (ShopActivity._shopModel == null)
				{
					Product[] products = IAPHelper.Instance.GetProducts();
					// Sorting is by ascending price, and GetProductsByFilter keeps that price order,
					// which chip labels and the sale baseline rely on.
					Array.Sort<Product>(products, (Product p1, Product p2) => p1.metadata.localizedPrice.CompareTo(p2.metadata.localizedPrice));
					Product[] productsByFilter = ShopActivity.GetProductsByFilter(products, this._shopKey);
					ChipsPurchaseItemsModel item = new ChipsPurchaseItemsModel("ФИШКИ", this.GenerateChipsItems(productsByFilter));
					Product[] productsByFilter2 = ShopActivity.GetProductsByFilter(products, this._chestShopKey);
					ChestPurchaseItemsModel item2 = new ChestPurchaseItemsModel("СУНДУКИ", this.GenerateChestItems(productsByFilter2));
					ShopActivity._shopModel = new ShopModel(item, item2);
				}
				// A new instance with an already built static model still creates its own
				// adapter here, so SetTab works for it.
				if (this._adapter == null)
				{
					this._adapter = new ShopScrollAdapter(this._scroll, new Func<ElementCategory, GameObject>(ResourcesSystem.GetPrefab), ShopActivity._shopModel);
					this._scroll.SetAdapter(this._adapter);
				}
				else
				{
					this._scroll.Reload(false, true, 0f);
				}
			}
			catch (Exception e)
			{
				RemoteLogger.Instance.LogException(e, string.Empty);
				SyrinoLogger.LogError(e.Message + "\n" + e.StackTrace);
			}
		}

		/// <summary>
		/// Makes one chest entry per product, keyed by the last dot-separated segment of the
		/// product id (an id of the form x.y.z gives z). That key selects the icon, the gradient
		/// color and the CHEST_TITLE_ translation.
		/// </summary>
		private List<ChestData> GenerateChestItems(Product[] products)
		{
			List<ChestData> list = new List<ChestData>(products.Length);
			if (products.Length == 0)
			{
				return list;
			}
			foreach (Product product in products)
			{
				string id = product.definition.id;
				string[] array = id.Split(new char[]
				{
					'.'
				});
				string text = array[array.Length - 1];
				Sprite sprite = (Sprite)ResourcesSystem.GetObject(new ElementCategory("shop_icons", text));
				Color gradientColor = (Color)ResourcesSystem.GetObject(new ElementCategory("chest_colors", text));
				string description = ResourcesService.Translate("CHEST_TITLE_" + text);
				list.Add(new ChestData(product, text, description, sprite, gradientColor));
			}
			return list;
		}

		/// <summary>
		/// Only products found in the id-to-chips-count table become entries. The input is in
		/// ascending price, so the cheapest product is the sale baseline for all entries. The last
		/// product gets the best-price label, and index min(n-2, 1), floored at 0, gets the
		/// hot-price label. With 5 products that is index 1, and with 2 it is index 0. With 1
		/// product it is also index 0, and the best-price check wins because it is tested first.
		/// </summary>
		private List<ChipsPurchaseItemsModel.PurchaseInfo> GenerateChipsItems(Product[] products)
		{
			List<ChipsPurchaseItemsModel.PurchaseInfo> list = new List<ChipsPurchaseItemsModel.PurchaseInfo>(products.Length);
			if (products.Length == 0)
			{
				return list;
			}
			Dictionary<string, int> idToChipsCount = IAPHelper.Instance.GetIDToChipsCount();
			Product firstPriceProduct = products[0];
			string id = products[products.Length - 1].definition.id;
			string id2 = products[Math.Max(0, Math.Min(products.Length - 2, 1))].definition.id;
			foreach (Product product in products)
			{
				string id3 = product.definition.id;
				if (idToChipsCount.ContainsKey(id3))
				{
					string[] array = id3.Split(new char[]
					{
						'.'
					});
					string productKey = array[array.Length - 1];
					double salePercentage = IAPHelper.CalculateSale(product, firstPriceProduct);
					ChipsPurchaseItemsModel.Labels labels;
					if (id3 == id)
					{
						labels = ChipsPurchaseItemsModel.Labels.BestPriceLabel;
					}
					else if (id3 == id2)
					{
						labels = ChipsPurchaseItemsModel.Labels.HotPriceLabel;
					}
					else
					{
						labels = ChipsPurchaseItemsModel.Labels.NoneLabel;
					}
					list.Add(new ChipsPurchaseItemsModel.PurchaseInfo(productKey, idToChipsCount[id3], product, labels, salePercentage));
				}
			}
			// Reversing gives descending price, so the most expensive pack is shown first.
			list.Reverse();
			return list;
		}

		/// <summary>
		/// Keeps products whose id contains filterKey as an ordinal substring; an empty key keeps
		/// them all. Sorts by localized price, and ties are ordered by ordinal id, so equal prices
		/// keep a fixed order.
		/// </summary>
		private static Product[] GetProductsByFilter(Product[] products, string filterKey)
		{
			List<Product> list = new List<Product>();
			for (int i = 0; i < products.Length; i++)
			{
				Product product = products[i];
				if (product.definition.id.Contains(filterKey))
				{
					list.Add(product);
				}
			}
			list.Sort(delegate(Product product, Product product1)
			{
				int byPrice = product.metadata.localizedPrice.CompareTo(product1.metadata.localizedPrice);
				return (byPrice != 0) ? byPrice : string.Compare(product.definition.id, product1.definition.id, StringComparison.Ordinal);
			});
			Product[] result = list.ToArray();
			list.Clear();
			return result;
		}

		private void OnGooglePlayButtonClick()
		{
			try
			{
				Application.OpenURL("http://store-link.example/app");
			}
			catch (Exception)
			{
				FullLogs.LogError("Can't_open_google_play_by_link", "Shop initialization timeout. Google Play wasn't opened by link");
			}
		}

		private const float WaitIAPTimeSec = 4f;

		private const float WaitIAPShowLoadingDelay = 1f;

		[SerializeField]
		private string _shopKey;

		[SerializeField]
		private string _chestShopKey;

		[SerializeField]
		private List<ShopActivity.ToggleTabTypePair> _toggles;

		/// <summary>
		/// Static, so it outlives this view and is shared by every ShopActivity; it is only
		/// assigned inside InitProducts.
		/// </summary>
		[NonSerialized]
		private static ShopModel _shopModel;

		[NonSerialized]
		private ShopScrollAdapter _adapter;

		[SerializeField]
		private InfiniteScrollRect _scroll;

		[SerializeField]
		private GameObject _notFoundObj;

		[SerializeField]
		private GameObject _loadingObj;

		[SerializeField]
		private Button _googlePlayButton;

		[SerializeField]
		private AdShopHolder _adShopHolder;

		private Coroutine _repaintCoroutine;

		private bool _mustStopGetProductCoroutine;

		private float _IAPWaitingTimeout;

		private float _IAPWaitingTime;

		[Serializable]
		private class ToggleTabTypePair
		{
			public ShopScrollAdapter.TabTypes type;

			public AdvancedToggle toggle;
		}
	}
}
