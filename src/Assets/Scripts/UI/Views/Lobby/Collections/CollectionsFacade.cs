/*
 * Sends collection item queries to one strategy per model type: smiles, phrases and hats. The
 * registry is filled once by the static constructor and never changes. Broadcast operations
 * (loading, refreshing availability, unlocking by id) run on every strategy. Typed getters pick
 * the strategy whose key is exactly typeof(T) and cast its untyped results back to T. An
 * unregistered type gives an empty array or null instead of an exception.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Views.Lobby.Collections.Holders.Hats;
using Assets.Scripts.UI.Views.Lobby.Collections.Strategies;

namespace Assets.Scripts.UI.Views.Lobby.Collections
{
    static class CollectionsFacade
    {
        private static readonly Dictionary<Type, ICollectionStrategy> _strategies;

        static CollectionsFacade()
        {
            _strategies = new Dictionary<Type, ICollectionStrategy>();
            _strategies.Add(typeof(AnimateSmileModel), new SmilesCollectionStrategy());
            _strategies.Add(typeof(UI.Views.Table.Activity.SmaileActivity.TextMessageModel), new PhrasesCollectionStrategy());
            _strategies.Add(typeof(HatModel), new HatsCollectionStrategy());
        }

        public static void UpdateAllItems()
        {
            foreach (var strategy in _strategies.Values)
            {
                strategy.LoadItems();
            }
        }

        public static void UpdateAllItemsAvailability()
        {
            foreach (var strategy in _strategies.Values)
            {
                strategy.UpdateAllItemsAvailability();
            }
        }

        public static void MakeItemAvailable(string itemId)
        {
            foreach (var strategy in _strategies.Values)
            {
                // The id is passed to every strategy that claims it, not only the first one.
                if (strategy.IsItemExistsByCollectionId(itemId))
                {
                    strategy.MakeItemAvailable(itemId);
                }
            }
        }

        public static T[] GetAllItems<T>() where T : ICollectionModel
        {
            Type modelType = typeof(T);
            // The lookup uses the exact type, so a base class or interface passed as T finds no
            // strategy.
            if (_strategies.ContainsKey(modelType))
            {
                var itemsArray = _strategies[modelType].GetAllItems();
                return Convert<T>(itemsArray);
            }
            else
            {
                return new T[0];
            }
        }

        public static T[] GetAvailableItems<T>() where T : ICollectionModel
        {
            Type modelType = typeof(T);
            if (_strategies.ContainsKey(modelType))
            {
                var itemsArray = _strategies[modelType].GetAllAvailableItems();
                return Convert<T>(itemsArray);
            }
            else
            {
                return new T[0];
            }
        }

        /// <summary>
        /// Copies into a new typed array; an element that is not a T throws InvalidCastException.
        /// </summary>
        private static T[] Convert<T>(ICollectionModel[] items) where T : ICollectionModel
        {
            var typedItems = new T[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                typedItems[i] = (T)items[i];
            }
            return typedItems;
        }

        public static T GetItemByCollectionId<T>(string itemId) where T : class, ICollectionModel
        {
            Type modelType = typeof(T);
            if (_strategies.ContainsKey(modelType))
            {
                // A result that is not a T becomes null through the as cast.
                return _strategies[modelType].GetItemByCollectionId(itemId) as T;
            }
            else
            {
                return null;
            }
        }

        public static T GetItemByName<T>(string itemName) where T : class, ICollectionModel
        {
            Type modelType = typeof(T);
            if (_strategies.ContainsKey(modelType))
            {
                return _strategies[modelType].GetItemByName(itemName) as T;
            }
            else
            {
                return null;
            }
        }

        public static bool IsItemExistsByCollectionId(string itemId)
        {
            // Stops at the first strategy that knows the id; the |= never has to combine more than
            // one true.
            bool exists = false;
            foreach (var strategy in _strategies.Values)
            {
                exists |= strategy.IsItemExistsByCollectionId(itemId);
                if (exists)
                {
                    break;
                }
            }
            return exists;
        }

        public static bool IsItemExistsByName(string itemName)
        {
            bool exists = false;
            foreach (var strategy in _strategies.Values)
            {
                exists |= strategy.IsItemExistsByName(itemName);
                if (exists)
                {
                    break;
                }
            }
            return exists;
        }
    }
}
