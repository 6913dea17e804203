/*
 * Holds a titled list of chip purchase offers for the shop views. Each PurchaseInfo carries a
 * product, a chip amount, an icon, a label and an optional sale fraction.
 */
using Assets.Scripts.PlayerData;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace UI.Views.Lobby.Shop.ScrollModels
{
    public class ChipsPurchaseItemsModel
    {
        public readonly string Title;

        public ChipsPurchaseItemsModel(string title, List<PurchaseInfo> items)
        {
            Title = title;
            Items = items;
        }

        public List<PurchaseInfo> Items
        {
            get;
            private set;
        }

        /// <summary>
        /// Read from player storage on every access; true until the double purchase has been used.
        /// </summary>
        public bool HaveDouble => !PlayerDataStorage.IsDoublePurchaseUsed;

        /// <summary>
        /// PurchaseHolder passes a label's name to its event helper, so renaming a member changes
        /// the event that gets raised.
        /// </summary>
        public enum Labels
        {
            NoneLabel,
            BestPriceLabel,
            HotPriceLabel,
            DoubleLabel
        }

        public struct PurchaseInfo
        {
            public readonly Product Product;
            public readonly double Sale;
            public readonly int ChipsAdd;
            public readonly string Icon;
            public readonly Labels Label;

            /// <summary>
            /// Sale defaults to NaN, which the views treat as no sale and use to hide their sale
            /// blocks.
            /// </summary>
            public PurchaseInfo(string icon, int chipsAdd, Product product, Labels label = Labels.NoneLabel, double sale = double.NaN)
            {
                Icon = icon;
                ChipsAdd = chipsAdd;
                Product = product;
                Label = label;
                Sale = sale;
            }
        }
    }
}
