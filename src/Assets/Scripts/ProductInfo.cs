/*
 * Holds one store product's details: currency code, decimal price, store id, type and receipt.
 */
namespace Assets.Scripts
{
    public class ProductInfo
    {
        public string currency;
        public decimal price;
        public string storeSpecificId;
        public string type;

        public string receipt;

        public ProductInfo(string currency, decimal price, string storeSpecificId, string type, string receipt)
        {
            this.currency = currency;
            this.price = price;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
            this.receipt = receipt;
        }
    }
}
