using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Converters;
using Assets.ServerTimeService;
using Assets.Scripts.UI.Views.Chests;
using UnityEngine.Purchasing;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.Offers
{
    /// <summary>
    /// A personal offer: a store product that gives Goods (chips) for a limited time. Price is the
    /// product's price; FakePrice is what the same chips cost at the rate of the dearest chips pack
    /// per chip, and ProfitPersent the saving against it.
    /// </summary>
    public abstract class Offer
    {
        protected Offer(long created, string storeId, List<OfferGood> goods, long lifetime, ShowTime showTime)
        {
            Created = created;
            StoreId = storeId;
            Goods = goods ?? new List<OfferGood>();
            Lifetime = lifetime;
            ShowTime = showTime ?? new ShowTime();
        }

        public long Created { get; private set; }
        public string StoreId { get; private set; }
        public List<OfferGood> Goods { get; private set; }
        public long Lifetime { get; private set; }
        public ShowTime ShowTime { get; private set; }

        /// <summary>
        /// The store product, or null until the store knows it.
        /// </summary>
        public Product Product
        {
            get { return InstanceBase<IAPHelper>.IsInitialized ? IAPHelper.Instance.FindProductById(StoreId) : null; }
        }

        public decimal Price
        {
            get { return Product != null ? Product.metadata.localizedPrice : 0m; }
        }

        public decimal FakePrice
        {
            get
            {
                if (!InstanceBase<IAPHelper>.IsCompleteItilialize)
                {
                    return Price;
                }

                var chipsCounts = IAPHelper.Instance.GetIDToChipsCount();
                var pricesPerChip = IAPHelper.Instance.GetProducts()
                    .Where(p => p.definition.id.Contains(IAPHelper.ChipsProductKey) && chipsCounts.ContainsKey(p.definition.id)
                                && chipsCounts[p.definition.id] > 0)
                    .Select(p => p.metadata.localizedPrice / chipsCounts[p.definition.id])
                    .ToArray();
                long chips = Goods.Sum(good => good.Chips);
                return pricesPerChip.Length == 0 ? Price : Math.Round(pricesPerChip.Max() * chips, 2);
            }
        }

        public int ProfitPersent
        {
            get
            {
                decimal price = Price;
                return price <= 0 ? 0 : (int)Math.Round((FakePrice / price - 1m) * 100m);
            }
        }

        /// <summary>
        /// Server time (Unix, ms) at which the offer ends.
        /// </summary>
        public abstract long EndTime { get; }

        /// <summary>
        /// Time until the offer ends by server time; negative once it has ended.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get { return TimeSpan.FromMilliseconds(EndTime - Now); }
        }

        /// <summary>
        /// True while the offer may be shown: it has begun and not ended.
        /// </summary>
        public virtual bool IsActive
        {
            get { return TimeLeft > TimeSpan.Zero; }
        }

        protected static long Now
        {
            get
            {
                return InstanceBase<ServerTimeTimer>.IsInitialized && ServerTimeTimer.Instance.CurrentUnixTime > 0
                    ? ServerTimeTimer.Instance.CurrentUnixTime
                    : DateConverter.ToUnixTimeMilliseconds(DateTime.UtcNow);
            }
        }
    }
}
