/*
 * Routes a completed store purchase to server verification and reacts to the server's verdict.
 * OnProductBought picks a branch by which serialized key the product id contains, and
 * TryCompletePurchase checks the id against the IAP catalog. CompleteProductBought caches price
 * and receipt data under the store transaction id, then calls CheckPurchase. When the
 * PurchaseCompleted callback registered in Init fires, OnPurchaseCompleted looks up that cache to
 * send analytics and, for chip products in the lobby, show a result dialog. Every OnProductBought
 * path ends by hiding the waiting overlay.
 */
using Zentenex.Architecture.BaseClasses;
using System;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views.UIPool;
using Assets.Scripts.LobbyUI.PurchaseResult;
using Assets.Scripts.Logs;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.Scripts.UI
{
	internal class PurchaseManager : InstanceBase<PurchaseManager>
	{
		/// <summary>
		/// Raised before server verification: for chest products on every purchase, and for chips
		/// and offer products only once the catalog check passes.
		/// </summary>
		public static event Action<UnityEngine.Purchasing.Product> PurchaseBuyEvent;

		private const string IOsProvider = "apple";
		private const string AndroidProvider = "google";

		[SerializeField]
		private string _chipsShopKey;

		[SerializeField]
		private string _chestShopKey;

		[SerializeField]
		private string _offerKey;

		/// <summary>
		/// Filled by CompleteProductBought and read by OnPurchaseCompleted, which looks entries up
		/// with the reply's PurchaseId.
		/// </summary>
		private readonly Dictionary<string, ProductInfo> _productInfoByTransactionId = new Dictionary<string, ProductInfo>();

		public override void Init()
		{
			base.Init();

			MultiplayerModel.Instance.AddCallback("PurchaseCompleted", OnPurchaseCompleted,
				true);
		}

		private void OnDestroy()
		{
			if (MultiplayerModel.IsInitialized)
			{
				MultiplayerModel.Instance.RemoveCallback("PurchaseCompleted", null);
			}
		}

		public void OnProductBought(Product product)
		{
			// Each malformed-product case logs remotely and hides the overlay before returning, so
			// the loading view does not stay up.
			if (product == null)
			{
				RemoteLogger.Instance.LogMessage("purchase", "product is null");
				HideWaitingView();
				return;
			}
			if (product.definition == null)
			{
				RemoteLogger.Instance.LogMessage("purchase", "product.definition is null");
				HideWaitingView();
				return;
			}
			if (product.definition.id == null)
			{
				RemoteLogger.Instance.LogMessage("purchase", "product.definition.id is null");
				HideWaitingView();
				return;
			}

			bool offerPurchaseRecognized = false;

			// Branches are tested in the order chips, chest, offer, so an id containing more than
			// one key takes only the first matching branch.
			if (product.definition.id.Contains(_chipsShopKey))
			{
				offerPurchaseRecognized = TryCompletePurchase(_chipsShopKey, product, true);
			}
			else if (product.definition.id.Contains(_chestShopKey))
			{
				if (PurchaseBuyEvent != null)
				{
					PurchaseBuyEvent(product);
				}
				// The data sent for a chest is the id from its first "chest" to the end. For
				// example, "pack.chest_gold" gives "chest_gold". With no match, nothing is sent to
				// the server.
				var match = Regex.Match(product.definition.id, @"chest.*");
				if (match.Success)
				{
					CompleteProductBought(product, _chestShopKey, match.Value);
				}
			}
			else if (product.definition.id.Contains(_offerKey))
			{
				offerPurchaseRecognized = TryCompletePurchase(_offerKey, product, false);
			}
			else
			{
				RemoteLogger.Instance.LogMessage("purchase", "product.definition.id " + product.definition.id + " don't contains any valid keys");
			}

			HideWaitingView();
		}

		/// <summary>
		/// Проверяет, есть ли id продукта в текущем каталоге
		/// </summary>
		private bool TryCompletePurchase(string shopKey, Product product, bool setDoublePurchase = false)
		{
			var offerPurchaseRecognized = false;

			// Maps catalog product ids to chip counts; a product missing from it is not sent for
			// verification.
			var productsCount = IAPHelper.Instance.GetIDToChipsCount();

			if (productsCount.ContainsKey(product.definition.id))
			{
				try
				{
					var isoCurrencyCode = product.definition.storeSpecificId;
					var localizedPrice = product.metadata.localizedPrice;
					float realFloatPrice = (float)localizedPrice;

					// Set before the remaining steps, so the method still returns true if the
					// event handler or the verification call throws. The exception is only logged.
					offerPurchaseRecognized = true;

					// Only the chips branch passes true here.
					if (setDoublePurchase)
					{
						Assets.Scripts.PlayerData.PlayerDataStorage.IsDoublePurchaseUsed = true;
					}
					if (PurchaseBuyEvent != null)
					{
						PurchaseBuyEvent(product);
					}

					// For chips the data is the catalog count as text, so a count of 5000 sends
					// "5000". For the offer key it is the product id itself.
					CompleteProductBought(product, shopKey, shopKey != _offerKey ? productsCount[product.definition.id].ToString() : product.definition.id);
				}
				catch (Exception ex)
				{
					RemoteLogger.Instance.LogMessage("purchase", "Exception: " + ex.Message + "\nStackTrace: " + ex.StackTrace);
				}
			}
			else
			{
				RemoteLogger.Instance.LogMessage("purchase", "productsCount don't contains " + product.definition.id);
				// Lists every catalog key on the local console, showing which ids would have been
				// accepted.
				string productsCountString = "productsCount keys: ";
				foreach (var pair in productsCount)
				{
					productsCountString += pair.Key + " ";
				}
				Debug.Log(productsCountString);
			}

			return offerPurchaseRecognized;
		}

		private void HideWaitingView()
		{
			// The overlay may not exist, in which case nothing is hidden.
			OverlayWaitingView overlayWaiting = OverlayWaitingView.Get("NormalView");
			if (overlayWaiting != null)
			{
				overlayWaiting.Hide("Идёт загрузка...");
			}
		}

		private void CompleteProductBought(Product product, string key, string data)
		{
			string purchaseProvider = string.Empty;

			{
				purchaseProvider = AndroidProvider;
			}

			// Only the first call per transaction id caches data. A repeated call skips the Add,
			// which would throw on a duplicate key, but still calls CheckPurchase.
			if (!_productInfoByTransactionId.ContainsKey(product.transactionID))
			{
				var isoCurrencyCode = product.metadata.isoCurrencyCode;
				var localizedPrice = product.metadata.localizedPrice;
				var storeSpecificId = product.definition.storeSpecificId;
				var type = product.definition.type.ToString();
				var receipt = product.receipt;
				RemoteLogger.Instance.LogMessage("CompleteProductBought : receipt length: ", receipt != null ? receipt.Length.ToString() : "null");
				var productInfo = new ProductInfo(product.metadata.isoCurrencyCode, product.metadata.localizedPrice, product.definition.storeSpecificId, product.definition.type.ToString(), product.receipt);
				_productInfoByTransactionId.Add(product.transactionID, productInfo);
			}

			MultiplayerController.Instance.CheckPurchase(purchaseProvider, product.receipt, key, data);
		}

		/// <summary>
		/// productInfo stays null when the purchase id was never cached, and the analytics event is
		/// sent with it anyway. A failed purchase triggers nothing here.
		/// </summary>
		private void OnPurchaseCompleted(EventArgs args)
		{
			var purchaseArgs = args as PurchaseCompletedEventArgs;
			ProductInfo productInfo = null;
			if (_productInfoByTransactionId.ContainsKey(purchaseArgs.PurchaseId))
			{
				productInfo = _productInfoByTransactionId[purchaseArgs.PurchaseId];
			}

			if (purchaseArgs.IsSuccess)
			{
				InstanceBase<AnalyticsManager>.Instance.SendPurchaseEvent(
					AnalyticsManager.PurchaseEvent.SuccessfulPurchase,
					purchaseArgs.PurchaseId,
					productInfo);

				// The result dialog is limited to store ids containing "chips" and is shown only
				// while the lobby scene is current.
				if (productInfo != null && productInfo.storeSpecificId.Contains("chips"))
				{
					if (InstanceBase<SceneSwitcher>.IsInitialized && SceneSwitcher.Instance.CurrentScene == SceneSwitcher.Scene.Lobby)
					{
						ShowPurchaseResultDialog(productInfo.storeSpecificId);
					}
				}
			}
		}

		private void ShowPurchaseResultDialog(string productId)
		{
			// Fills the dialog content with the product id once the prefab instance exists.
			Action<Dialogs.ContentDialog, GameObject> prefabSetAction = (Dialogs.ContentDialog contentDialog, GameObject go) =>
			{
				var contentView = go.GetComponent<PurchaseResultDialog>();
				contentView.RepaintPurchase(productId);
			};

			Views.Shared.ShowViewHandler.ShowContentDialog<PurchaseResultDialog>("PurchaseResultDialog",
				"PURCHASE_RESULT_DIALOG_TITLE", prefabSetAction);
		}
	}
}
