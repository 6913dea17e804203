// Stand-in for UnityEngine.Purchasing.Security (Unity IAP receipt validation): the validator, receipts and the generated key classes.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded, Deferred }

    public sealed class GooglePlayReceipt : IPurchaseReceipt
    {
        public GooglePlayReceipt(string productID, string transactionID, string packageName, string purchaseToken, DateTime purchaseTime, GooglePurchaseState purchaseState)
        {
            this.productID = productID; this.transactionID = transactionID; this.packageName = packageName; this.purchaseToken = purchaseToken; purchaseDate = purchaseTime; this.purchaseState = purchaseState;
        }

        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public string packageName { get; private set; }
        public string purchaseToken { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
    }

    /// <summary>One purchase in an App Store receipt. This validator cannot check App Store receipts, so it never returns one.</summary>
    public sealed class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        private AppleInAppPurchaseReceipt() { }

        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public string originalTransactionIdentifier { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public DateTime cancellationDate { get; private set; }
        public int quantity { get; private set; }
    }

    /// <summary>
    /// Checks a receipt in Unity IAP's unified form ({"Store", "TransactionID", "Payload"}) and returns what it holds,
    /// or throws IAPSecurityException. A Google Play receipt passes only when its signature verifies against the
    /// Google public key given (RSA, SHA-1) and its package is this app's; App Store receipts cannot be checked here,
    /// and receipts of any other store are not supported, so both are refused.
    /// </summary>
    public sealed class CrossPlatformValidator
    {
        private readonly byte[] _googlePublicKey;
        private readonly string _appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            _googlePublicKey = googlePublicKey;
            _appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            JObject receipt;
            try { receipt = JObject.Parse(unityIAPReceipt ?? string.Empty); }
            catch (Exception) { throw new IAPSecurityException("Receipt is not in Unity IAP's form"); }
            var store = (string)receipt["Store"];
            switch (store)
            {
                case "GooglePlay":
                    return new IPurchaseReceipt[] { ValidateGooglePlay((string)receipt["Payload"]) };
                case "AppleAppStore":
                case "MacAppStore":
                    throw new IAPSecurityException("App Store receipts cannot be validated here");
                default:
                    throw new IAPSecurityException("Store not supported: " + store);
            }
        }

        private GooglePlayReceipt ValidateGooglePlay(string payload)
        {
            if (_googlePublicKey == null || _googlePublicKey.Length == 0) throw new IAPSecurityException("No Google Play public key to validate with");
            string json, signature;
            try
            {
                var data = JObject.Parse(payload);
                json = (string)data["json"];
                signature = (string)data["signature"];
            }
            catch (Exception) { throw new IAPSecurityException("Google Play payload is not valid"); }
            if (json == null || signature == null) throw new IAPSecurityException("Google Play payload is not valid");
            try
            {
                using (var rsa = RSA.Create())
                {
                    rsa.ImportSubjectPublicKeyInfo(_googlePublicKey, out _);
                    if (!rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
                        throw new IAPSecurityException("Invalid signature");
                }
            }
            catch (CryptographicException) { throw new IAPSecurityException("Invalid public key or signature"); }
            catch (FormatException) { throw new IAPSecurityException("Invalid signature"); }
            var purchase = JObject.Parse(json);
            if ((string)purchase["packageName"] != _appBundleId) throw new IAPSecurityException("Invalid bundle id");
            return new GooglePlayReceipt((string)purchase["productId"], (string)purchase["orderId"], (string)purchase["packageName"], (string)purchase["purchaseToken"],
                DateTimeOffset.FromUnixTimeMilliseconds((long?)purchase["purchaseTime"] ?? 0).UtcDateTime, (GooglePurchaseState)((int?)purchase["purchaseState"] ?? 0));
        }
    }

    /// <summary>Stands in for the key class Unity IAP generates; it holds no key, so Google Play receipts cannot be validated.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    /// <summary>Stands in for the certificate class Unity IAP generates; it holds no certificate.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
