/*
 * Connects the game to Unity IAP as its store listener and turns store events into purchases
 * handled by PurchaseManager. Init subscribes PurchaseManager's handler to ProductBought,
 * configures the store and starts a Task that registers server-listed products and initializes
 * purchasing. OnInitialized keeps the controller, parses chip counts into _prices, derives
 * PriceMask and marks the helper initialized, which GetProducts and GetIDToChipsCount require.
 * StartPurchase sets an in-progress flag and buys on the next frame. ProcessPurchase or
 * OnPurchaseFailed clears the flag and hides the overlay. ProcessPurchase raises ProductBought
 * only once the receipt check passes or is skipped.
 */
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Assets.Scripts.Config;
using Assets.Scripts.Logs;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Extensions;
using UI.Views.Lobby.Collections.Holders;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Object = UnityEngine.Object;
using Product = UnityEngine.Purchasing.Product;

public sealed class IAPHelper : InstanceBase<IAPHelper>, IStoreListener
{
    /// <summary>
    /// Text waiting for load products.
    /// </summary>
    public const string WaitingMessage = "Идёт загрузка...";

    /// <summary>
    /// Price format.
    /// </summary>
    public static readonly NumberFormatInfo PriceFormat = new NumberFormatInfo { NumberGroupSeparator = " " };

    /// <summary>
    /// Starter offer product id.
    /// </summary>
    public const string OfferProductKey = "offer";
    /// <summary>
    /// All chips products names.
    /// </summary>
    public const string ChipsProductKey = "chips";

    public event Action<Product> ProductBought;

    private IStoreController _storeController;
    private IAppleExtensions _appleExtensions;

    [SerializeField]
    private string[] _productKeys;
    
    /// <summary>
    /// Set in StartPurchase and cleared only by ProcessPurchase and OnPurchaseFailed.
    /// </summary>
    private bool _isPurchaseInProgress; // Фактически блокирует повторный вызов покупки на случай дребезга

    private ChestViewModel[] _chestInCollection;
    /// <summary>
    /// Maps product id to the chip count parsed in OnInitialized. Products whose count parses as
    /// zero are absent, so CalculateSale throws KeyNotFoundException for their ids.
    /// </summary>
    private Dictionary<string, int> _prices;

    /// <summary>
    /// Хранилище цен в отформатированном виде
    /// </summary>
    public static string PriceMask { get; private set; }

    public ChestViewModel[] ChestInCollection
    {
        get
        {
            // Stays null while the store has no purchasable products, so the list is retried on
            // the next access. Once built it is cached, even when no id ends in chest2 or chest3.
            if (_chestInCollection == null)
            {
                var products = GetProducts();
                if (products.Length>0)
                    _chestInCollection = products.Where(product => product.definition.id.EndsWith("chest2") || product.definition.id.EndsWith("chest3")).Select(product => new ChestViewModel(product)).ToArray();
            }
            return _chestInCollection;
        }
    }

    protected override bool CustomComleteInitialize => true;

    internal Product[] GetProducts()
    {
        // Returns only products the store marks available to purchase. Before initialization it
        // returns an empty array rather than null.
        if (IsCompleteItilialize && _storeController != null)
            return _storeController.products.all.Where(product => product.availableToPurchase).ToArray();

        return new Product[0];
    }

    internal Product FindProductById(string productId)
    {
        var products = GetProducts();
        foreach (var product in products)
        {
            if (product.definition.id == productId)
                return product;
        }

        return null;
    }

    internal Dictionary<string, int> GetIDToChipsCount()
    {
        if (IsCompleteItilialize)
            return _prices;
        // Callers must wait for OnInitialized, because before that this throws instead of
        // returning null.
        throw new Exception("IAP didn't init!");
    }

    #region IStoreListener

    void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
        _appleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases are only logged, by OnDeferred.
        _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        Debug.Log("Available items:");

        // Rebuilt on each initialization, replacing any earlier counts.
        _prices = new Dictionary<string, int>();

        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                int price = 0;

                // Offer products take their count from the description, keeping every digit and
                // joining them. For example, "Get 5 000 chips" gives "5000". No digits, or a
                // number beyond int range, makes Convert throw, and the count falls back to 0.
                if (item.definition.id.Contains(OfferProductKey))
                {
                    //hard code because description contains price
                    var parsePrice = Regex.Replace(item.metadata.localizedDescription, "[^0-9]", string.Empty);
                    try
                    {
                        price = Convert.ToInt32(parsePrice);
                    }
                    catch
                    {
                        price = 0;
                    }
                }
                else
                {
                    // Other products use the first space-separated title token that parses as an
                    // integer. For example, "1000 chips" gives 1000, but "5 000 chips" gives 5.
                    // TryParse writes 0 on each failed token, so a title without a number leaves
                    // price at 0.
                    string[] items = item.metadata.localizedTitle.Split(' ');
                    foreach (var stringPart in items)
                    {
                        if (int.TryParse(stringPart, out price))
                            break;
                    }
                }
                // A zero count means no number was found, and such products are left out of
                // _prices.
                if (price != 0)
                {
                    if (_prices == null)
                        _prices = new Dictionary<string, int>();
                    _prices.Add(item.definition.id, price);
                }

                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                        item.definition.id,
                    }));
            }
        }

        // Runs before CompleteInitialize so the mask already exists when initialization is
        // reported complete.
        GeneratePriceMask();

        CompleteInitialize();
    }

    /// <summary>
    /// Requires a PriceMask from a store with products. For example, mask "{0} ₽" and 1234m give "1
    /// 234.00 ₽", because PriceFormat groups thousands with a space and keeps the default '.'
    /// decimal separator.
    /// </summary>
    public static string PriceByMask(decimal price)
    {
        return string.Format(PriceMask, price.ToString("#,0.00", PriceFormat));
    }

    /// <summary>
    /// Turns a localized price string into a format string by replacing its number with {0} and
    /// keeping the currency text around it. For example, "$0.99" becomes "${0}" and "1 234,00 ₽"
    /// becomes "{0} ₽".
    /// </summary>
    private void GeneratePriceMask()
    {
        var collection = _storeController.products;
        // With no products the mask is cleared, and PriceByMask cannot format until a later
        // initialization sets it.
        if (collection == null || collection.all == null || collection.all.Length == 0)
        {
            PriceMask = null;
            return;
        }
        var result = new StringBuilder();
        var htmlSolved = false;
        bool numberCatched = false, mondeySymbolCaught = false;
        // Uses the first product of the whole catalog, available or not, so every formatted price
        // follows its currency layout.
        var price = collection.all[0].metadata.localizedPriceString;
        for (var i = 0; i < price.Length; i++)
        {
            var ch = price[i];
            if (htmlSolved)
                result.Append(ch);
            else if (!numberCatched)
            {
                if (!char.IsNumber(ch))
                    result.Append(ch);
                else
                {
                    // The whole run of digits and separators collapses into a single {0}
                    // placeholder.
                    numberCatched = true;
                    result.Append("{0}");
                }
                    
            }
            else
            {
                var isNumber = char.IsNumber(ch);
                // A dot, comma or space inside the number counts as a separator and is dropped. It
                // also resets the flag, so the next non-digit can restore the character before it.
                if(!isNumber && (ch=='.'||ch==','||ch==' '))
                {
                    mondeySymbolCaught = false;
                    continue;
                }
                // Copies the character that precedes the first non-digit, non-separator after the
                // number. This is how "1 234,00 ₽" keeps its space before ₽. Directly after a
                // digit the flag is true, so no digit gets copied.
                if (!mondeySymbolCaught && i>0 && !isNumber)
                    result.Append((price[i-1]));
                mondeySymbolCaught = isNumber;

                if (!isNumber)
                {
                    result.Append(ch);
                    // After the first currency character, the rest of the string is copied
                    // verbatim.
                    htmlSolved = true;
                }
            }
        }
        PriceMask = result.ToString();
    }

    private CrossPlatformValidator _validator;
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Hides the overlay shown by StartPurchase first, so it is cleared even when validation
        // fails.
        var overlayWaitingView = OverlayWaitingView.Get("NormalView");
        if(overlayWaitingView != null)
           overlayWaitingView.Hide(WaitingMessage);
        
        var message = $"Purchase completed; Id: {e.purchasedProduct.definition.id}; Title: {e.purchasedProduct.metadata.localizedTitle}; Receipt: {e.purchasedProduct.receipt}";
        RemoteLogger.Instance.LogMessage("purchase", message);
        // Cleared before validation, so a rejected receipt still allows a new purchase.
        _isPurchaseInProgress = false;
        // Receipts are checked only on Android, iPhone and macOS players. Elsewhere, such as in
        // the editor, ProductBought is raised without a check.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = _validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                SyrinoLogger.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    SyrinoLogger.Log(productReceipt.productID);
                    SyrinoLogger.Log(productReceipt.purchaseDate.ToString(CultureInfo.InvariantCulture));
                    SyrinoLogger.Log(productReceipt.transactionID);

                    if (productReceipt is GooglePlayReceipt google)
                    {
                        SyrinoLogger.Log(google.purchaseState.ToString());
                        SyrinoLogger.Log(google.purchaseToken);
                    }
                    if (productReceipt is AppleInAppPurchaseReceipt apple)
                    {
                        SyrinoLogger.Log(apple.originalTransactionIdentifier);
                        SyrinoLogger.Log(apple.cancellationDate.ToString(CultureInfo.InvariantCulture));
                        SyrinoLogger.Log(apple.quantity.ToString());
                    }
                }
            }
            catch (IAPSecurityException ex)
            {
                SyrinoLogger.Log("Invalid receipt, content can't be unlocked");
                message =
                    $"{ex.Message}; Id: {e.purchasedProduct.definition.id}; Title: {e.purchasedProduct.metadata.localizedTitle}; Receipt: {e.purchasedProduct.receipt}";
                RemoteLogger.Instance.LogMessage("purchase_validation_failed", message);
                // Returning Complete finishes the transaction with the store while ProductBought
                // is never raised, so no handler receives this product.
                return PurchaseProcessingResult.Complete;
            }
            catch (Exception ex)
            {
                SyrinoLogger.Log("Invalid receipt, content can't be unlocked");
                message =
                    $"{ex.Message}; Id: {e.purchasedProduct.definition.id}; Title: {e.purchasedProduct.metadata.localizedTitle}; Receipt: {e.purchasedProduct.receipt}";
                RemoteLogger.Instance.LogMessage("purchase_validation_failed", message);
                return PurchaseProcessingResult.Complete;
            }
        }

        // Reached only when validation passed or was skipped. PurchaseManager.OnProductBought,
        // subscribed in Init, receives the product here.
        ProductBought?.Invoke(e.purchasedProduct);

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
    {
        if (Debug.isDebugBuild) 
            SyrinoLogger.Log("IAPHelper:: debug call OnPurchaseFailed: " + item.definition.id + "; PurchaseFailureReason: " + reason);

        // Cancellations and all other failure reasons go to separate analytics events.
        if (reason == PurchaseFailureReason.UserCancelled)
        {
            AnalyticsManager.Instance.SendPurchaseEvent(AnalyticsManager.PurchaseEvent.PurchaseCancelled,
                                                        item.definition.id);
        }
        else
        {
            AnalyticsManager.Instance.SendPurchaseErrorEvent(item.definition.id, reason);
        }

        var overlayWaitingView = OverlayWaitingView.Get("NormalView");
        if (overlayWaitingView != null)
            overlayWaitingView.Hide(WaitingMessage);

        string message = $"Purchase failed; Id: {item.definition.id}; Title: {item.metadata.localizedTitle}; Receipt: {item.receipt}; Reason: {reason}";
        RemoteLogger.Instance.LogMessage("purchase", message);
        SyrinoLogger.Log("IAPHelper:: Purchase failed: " + item.definition.id);
        // Clearing the flag lets StartPurchase accept the next request.
        _isPurchaseInProgress = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        SyrinoLogger.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.PurchasingUnavailable:
                SyrinoLogger.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;

            case InitializationFailureReason.AppNotKnown:
                SyrinoLogger.Log("Billing disabled!");
                break;

            case InitializationFailureReason.NoProductsAvailable:
                SyrinoLogger.Log("No products available for purchase!");
                break;
        }

        RemoteLogger.Instance.LogMessage("purchase", "Failed to init purchases: " + error, "error");

        // Undoes the subscription added in Init, so later ProductBought events no longer reach
        // PurchaseManager.
        ProductBought -= InstanceBase<PurchaseManager>.Instance.OnProductBought;
    }
    #endregion

    public override void Init()
    {
        // Paired with the removal in OnInitializeFailed.
        ProductBought += InstanceBase<PurchaseManager>.Instance.OnProductBought;
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        // The FakeStore supports: no-ui (always succeeding), basic ui (purchase pass/fail), and
        // developer ui (initialization, purchase, failure code setting). These correspond to
        // the FakeStoreUIMode Enum values passed into StandardPurchasingModule.useFakeStoreUIMode.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(module);

        // Product registration and UnityPurchasing.Initialize run in a Task built with a condition
        // on ConfigManager.IsCompleteItilialize, so server product ids can be read first. The Task
        // is started only after the public key below is set on the same builder.
        var task = new Task(() =>
        {
            // Прочитаем список продуктов из КОНФИГА!
            GetProductsFromServerConfig(builder);
            UnityPurchasing.Initialize(this, builder);
        }, () => ConfigManager.IsCompleteItilialize, false);

        // The Google Play public key is built from three strings, each passed through a
        // StringExtensions transform and concatenated in this order.
        var key = StringExtensions.DecrementEachLetter("YUUNUvMZNsw}twuSE\u0083<NM]QRMM[OM]DMYUUNOsWOM]QM{xaBzv\\7ob\u0086@wPXqxyVVc\u0080@w\u0084;;X\u007F[c_;czqtBa\\\\_u>\u0086\u0083d", 12) +
                  StringExtensions.Reverse("zpaNT21/61ZP0Gc/O1l2Zd5XfrMHT35cmPfTRJj19VWg97U0kr1kUY/QF+YSn2dd9E//UHuhQDrB2q+whZjZyaXz2DJAc0d6qKE3zgule9mygO2SAMmJSOk/7ugvw0") +
                  StringExtensions.IncrementEachLetter("::Am(fKlXmYh]o,CCNWW`m9^?9ZHk;e8Y.[d_XPk]K?ld<hO_,'*liOPK]fh%I&`Df+m>Z>HZ>g\\LY@iL*[hhI>XjI)dE:ccKp887NoHg+nWM8l-e7:BXIm!/8/>o.'hAFN&>;Pa;7>jO`,8?If8;iC?d7YNBKj(+\\Lg'=m?:7G78", 10);
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(key);

        task.Start();

        // Creates the validator that ProcessPurchase uses, from the Google Play and Apple tangle
        // data and the app's identifier.
        _validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
    }

    private void GetProductsFromServerConfig(ConfigurationBuilder configurationBuilder)
    {
        // Without initialized server configs or a StoreProducts entry, no products are added to
        // the builder.
        if (ConfigManager.IsInitialized &&
            ConfigManager.Instance.ServerConfigs.ContainsKey("StoreProducts"))
        {
            var productsArray = ConfigManager.Instance.ServerConfigs["StoreProducts"];
            foreach (var productId in productsArray)
            {
                // Every listed id is registered as a consumable product.
                configurationBuilder.AddProduct(productId.ToString(), ProductType.Consumable);
            }
        }
    }

    private void OnTransactionsRestored(bool success)
    {
        SyrinoLogger.Log("Transactions restored.");
    }

    private void OnDeferred(Product item)
    {
        SyrinoLogger.Log("Purchase deferred: " + item.definition.id);
    }

    public void StartPurchase(Product item)
    {
        // While a purchase is in flight, repeat calls return silently without logging.
        if (_isPurchaseInProgress)
            return;
        if (_storeController == null)
        {
            RemoteLogger.Instance.LogMessage("purchase_error", "_storeController is null");
            return;
        }
        if (item == null)
        {
            RemoteLogger.Instance.LogMessage("purchase_error", "item is null");
            return;
        }
        var overlayWaitingView = OverlayWaitingView.Get("NormalView");
        if (overlayWaitingView != null)
            overlayWaitingView.Show(WaitingMessage);

        _isPurchaseInProgress = true;
        // The purchase starts on the next frame, after the overlay is shown. Exceptions from
        // InitiatePurchase are logged and not rethrown.
        Dispatcher.DeferredInvoke(Dispatcher.TypeDeferredInvoke.NextFrame, () =>
        {
            var message = $"Start to buy; Id: {item.definition.id}; Title: {item.metadata.localizedTitle}; Receipt: {item.receipt}";
            RemoteLogger.Instance.LogMessage("purchase", message);
            message += $"; TrasactionId: {item.transactionID}; IsAvaible: {item.availableToPurchase}";
            Debug.LogWarning(message);
            try
            {
                _storeController.InitiatePurchase(item);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Error type: {0}; message: {1}", e.GetType(), e.Message);
            }
        });
    }

    /// <summary>
    /// Returns the fraction by which first's per-chip cost exceeds product's, or NaN when both are
    /// the same product. For example, first costs 99 for 1000 chips (0.099 each) and product costs
    /// 499 for 10000 chips (0.0499 each). Then 0.099/0.0499*100 = 198.4, minus 100 gives 98.4, and
    /// over 100 gives 0.984. Both ids must be in _prices, or the lookup throws.
    /// </summary>
    public static double CalculateSale(Product product, Product first)
    {
        if (product.Equals(first))
            return double.NaN;
        
        var stats =Instance.GetIDToChipsCount();
        var firstSingleCost = first.metadata.localizedPrice/stats[first.definition.id];
        var productCost = product.metadata.localizedPrice/stats[product.definition.id];
        
        return (decimal.ToDouble((firstSingleCost/productCost) * 100) - 100) / 100;
    }
}
