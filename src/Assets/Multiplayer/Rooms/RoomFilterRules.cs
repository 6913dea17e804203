/*
 * Holds the room-list filter options in one shared static table and applies the rules that link
 * them. Each filter is a DataFilter whose Data maps an option string to whether it is selected.
 * User toggles go through SwitchValue and SetValue, which keep the 24-card and 5–6-player options
 * apart and never leave a filter with nothing selected. Bulk changes go through ResetValues. Every
 * change is batched into at most one FilterChanged event per frame. GetFilters and
 * SelectFilterValues turn the selections into query values, and Save/Load persist one value per
 * filter through ClientOnlySaver.
 */
namespace Assets.Multiplayer.Rooms
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using Assets.Scripts;

    using global::Zentenex.Architecture;
    using global::Zentenex.Helper;

    public static class RoomFilterRules
    {
        /// <summary>
        /// Shared by every caller and changed in place: GetAvailableValues hands out these same
        /// DataFilter objects. The true entries are the initial selection that DataFilter.Default
        /// restores.
        /// </summary>
        private static readonly Dictionary<TypeFilter, DataFilter> _filters = new Dictionary<TypeFilter, DataFilter>
        {
            {
                TypeFilter.CardsCount,
                new DataFilter("Количество карт", DataFilter.TypeShow.Text, new Dictionary<string, bool> { { "24", false }, { "36", true }, {"52" ,false }})
            },
            {
                TypeFilter.PlayersCount,
                new DataFilter("Количество игроков", DataFilter.TypeShow.Text, new Dictionary<string, bool> { { "2", true }, {"3", false }, { "4", false }, {"5", false }, {"6", false }})
            },
            {
                TypeFilter.GameKind,
                new DataFilter("Режим игры", DataFilter.TypeShow.TextWithImage, new Dictionary<string, bool>{ { "Transfer", true }, { "Throwing" , false }})
            },
            {
                TypeFilter.Accessibility,
                new DataFilter("Приватный стол", DataFilter.TypeShow.Tumbler, new Dictionary<string, bool>{ { "Private", false }, { "Public" , true }})
            }
        };

        public enum TypeFilter
        {
            PlayersCount,
            CardsCount,
            GameKind,
            Accessibility,
        }
        
        /// <summary>
        /// Callbacks keyed by option string alone, not by filter type. A value registered here is
        /// called for that string whichever filter SetValue changes.
        /// </summary>
        private static readonly Dictionary<string, Action<bool>> _filtersAction = new Dictionary<string, Action<bool>>();

        public static event EventHandler FilterChanged;

        /// <summary>
        /// Each known key ends up selected only if it appears in activeValues; unknown strings are
        /// ignored. If nothing ends up selected, the constructor defaults come back. For example,
        /// Load passing "52" for CardsCount leaves 24=false, 36=false, 52=true. The cross-filter
        /// card/player rules of SetValue are not applied here, and no registered callbacks are
        /// invoked.
        /// </summary>
        public static void ResetValues(TypeFilter type, params string[] activeValues)
        {
            DataFilter filter = _filters[type];
            // Comparing the selection hash before and after means FilterChanged is only scheduled
            // when the selected set actually changed.
            int hashCode = filter.GetStateHash();

            // ToArray snapshots the keys so the dictionary can be written to while looping.
            foreach (string key in filter.Data.Keys.ToArray())
            {
                filter[key] = activeValues.Contains(key);
            }

            if (!filter.Data.Values.Any(value => value))
            {
                filter.Default();
            }

            int newHashCode = filter.GetStateHash();
            if (newHashCode != hashCode)
            {
                FilterChange();
            }
        }

        /// <summary>
        /// Returns the live DataFilter, not a copy. By default it also drops every callback
        /// registered with SetAction, so UI code must register callbacks again after calling it;
        /// Load passes false to keep them.
        /// </summary>
        public static DataFilter GetAvailableValues(TypeFilter type, bool clearActions = true)
        {
            if (clearActions)
            {
                _filtersAction.Clear();
            }

            return _filters[type];
        }

        public static RoomFilter GetFilters()
        {
            // TrimEnd takes this as a set of characters, not a suffix. It strips any trailing G,
            // a, m, e, K, i, n or d. With the current keys "Transfer" and "Throwing" nothing is
            // removed.
            char[] gameKindEnd = "GameKind".ToCharArray();

            string[] cards = _filters[TypeFilter.CardsCount].Data.Where(el => el.Value).Select(el => el.Key).ToArray();

            string[] players = _filters[TypeFilter.PlayersCount].Data.Where(el => el.Value).Select(el => el.Key).ToArray();

            string[] gameKind = _filters[TypeFilter.GameKind].Data.Where(el => el.Value).Select(el => el.Key.TrimEnd(gameKindEnd)).ToArray();

            string[] accessibility = _filters[TypeFilter.Accessibility].Data.Where(el => el.Value).Select(el => el.Key).ToArray();

            return new RoomFilter(players, cards, gameKind, accessibility);
        }

        /// <summary>
        /// Collapses a fully selected filter into the single value "ALL". For example, both game
        /// kinds selected gives { "ALL" }, and only "Transfer" gives { "Transfer" }.
        /// </summary>
        public static string[] SelectFilterValues(TypeFilter type)
        {
            return _filters[type].Data.All(el => el.Value) ?
                        new[] { "ALL" } :
                        _filters[type].Data.Where(el => el.Value).Select(el => el.Key).ToArray();
        }

        public static void SetAction(string value, Action<bool> action)
        {
            _filtersAction[value] = action;
        }

        /// <summary>
        /// The indexer reads a missing key as false, so switching an unknown value would add it as
        /// selected.
        /// </summary>
        public static void SwitchValue(TypeFilter type, string value)
        {
            SetValue(type, value, !_filters[type][value]);
        }

        /// <summary>
        /// Picks the first key, in dictionary enumeration order, that is not in the excluded list.
        /// With the current card data and "24" excluded, that is "36".
        /// </summary>
        private static string GetAnyKeyBut(TypeFilter type, string[] keysBackList)
        {
            return _filters[type].Data.First(el => !keysBackList.Contains(el.Key)).Key;
        }

        /// <summary>
        /// Central path for user changes. It applies the value, then the cross-filter rules, then
        /// the never-empty rule, then the callback, and finally schedules FilterChanged. Only
        /// param's callback runs, even when other options change as a side effect.
        /// </summary>
        private static void SetValue(TypeFilter type, string param, bool value)
        {
            _filters[type][param] = value;
            if (value)
            {
                switch (type)
                {
                    case TypeFilter.PlayersCount:
                        // Selecting 5 or 6 players removes the 24-card option. If that leaves no
                        // card count selected, another card count is picked.
                        if (param == "6" || param == "5")
                        {
                            _filters[TypeFilter.CardsCount]["24"] = false;
                            if (_filters[TypeFilter.CardsCount].Data.All(el => !el.Value))
                            {
                                _filters[TypeFilter.CardsCount][GetAnyKeyBut(TypeFilter.CardsCount, new[] { "24" })] = true;
                            }
                         }
                        break;
                    case TypeFilter.CardsCount:
                        // The mirror rule: selecting 24 cards removes 5 and 6 players, falling
                        // back to another count, "2" with the current data.
                        if (param == "24")
                        {
                            _filters[TypeFilter.PlayersCount]["5"] = false;
                            _filters[TypeFilter.PlayersCount]["6"] = false;
                            if (_filters[TypeFilter.PlayersCount].Data.All(el => !el.Value))
                            {
                                _filters[TypeFilter.PlayersCount][GetAnyKeyBut(TypeFilter.PlayersCount, new[] { "5", "6" })] = true;
                            }
                        }
                        break;
                }
            }

            // Turning off the last selected option re-selects the filter's first key through a
            // recursive call. For example, switching off "36" when it alone is selected selects
            // "24", which in turn clears 5 and 6 players. The recursion runs its own callback and
            // FilterChange.
            if (_filters[type].Data.All(el => !el.Value))
            {
                SetValue(type, _filters[type].Data.First().Key, true);
            }

            if (_filtersAction.ContainsKey(param))
            {
                // The callback gets the option's final state, which can differ from value after
                // the recursive re-selection above.
                _filtersAction[param](_filters[type][param]);
            }

            FilterChange();
        }

        /// <summary>
        /// Pending end-of-frame notification, or null when none is queued.
        /// </summary>
        private static Coroutine _coroutine = null;
        private static YieldInstruction _waitEndFrame = new WaitForEndOfFrame();
        /// <summary>
        /// Restarting the coroutine on each call makes several changes within one frame, including
        /// the nested SetValue calls, produce a single FilterChanged.
        /// </summary>
        private static void FilterChange()
        {
            if (_coroutine != null)
            {
                Dispatcher.TryStopCoroutine(_coroutine);
            }

            _coroutine = Dispatcher.TryStartCoroutine(ChangeFilterCorutine());
        }

        private static IEnumerator ChangeFilterCorutine()
        {
            // Waiting until the end of the frame lets all of this frame's filter writes finish
            // before listeners read them.
            yield return _waitEndFrame;

            EventHandler tempEvent = FilterChanged;
            if (tempEvent != null)
            {
                tempEvent(null, EventArgs.Empty);
            }
            // Clearing the handle stops the next FilterChange from trying to stop a coroutine that
            // has already finished.
            _coroutine = null;
        }
        
        /// <summary>
        /// One filter's options, display name and display style. Data is the dictionary passed to
        /// the constructor, stored as is, and later edits change it in place.
        /// </summary>
        public class DataFilter
        {
            private readonly Dictionary<string, bool> _defaultData;

            public DataFilter(string name, TypeShow typeShowItems, Dictionary<string, bool> filters)
            {
                Name = name;
                TypeShowItems = typeShowItems;
                Data = filters;

                // Copied separately so Default can still restore the initial selection after Data
                // has been edited.
                _defaultData = new Dictionary<string, bool>(filters.Count);
                foreach (var pair in filters)
                {
                    _defaultData[pair.Key] = pair.Value;
                }
            }

            public TypeShow TypeShowItems { get; private set; }

            public Dictionary<string, bool> Data { get; private set; }

            public string Name { get; private set; }

            /// <summary>
            /// XORs the hash codes of the selected keys only, so the result does not depend on
            /// enumeration order and unselected keys add nothing. With nothing selected it is 0.
            /// </summary>
            public int GetStateHash()
            {
                int hash = 0;

                foreach (var pair in Data)
                {
                    hash ^= pair.Value ? pair.Key.GetHashCode() : 0;
                }

                return hash;
            }

            /// <summary>
            /// Reading a null, empty or missing key gives false. Writing ignores null or empty keys
            /// but adds a missing key.
            /// </summary>
            public bool this[string itemName]
            {
                get
                {
                    if (!string.IsNullOrEmpty(itemName) && Data.ContainsKey(itemName))
                    {
                        return Data[itemName];
                    }

                    return false;
                }
                set
                {
                    if (!string.IsNullOrEmpty(itemName))
                    {
                        Data[itemName] = value;
                    }
                }
            }

            public enum TypeShow
            {
                Text = 0,
                TextWithImage,
                Tumbler
            }

            internal void Default()
            {
                foreach (KeyValuePair<string, bool> pair in _defaultData)
                {
                    Data[pair.Key] = pair.Value;
                }
            }
        }

        #region Save

        /// <summary>
        /// Returns without saving when ClientOnlySaver is not initialized, and also for any type
        /// without a save key.
        /// </summary>
        public static void Save(TypeFilter type)
        {
            if (!ClientOnlySaver.IsInitialized)
            {
                return;
            }

            // сохраняем только 1 выбранное значение
            string key;
            switch (type)
            {
                case TypeFilter.CardsCount:
                    key = SaveKeys.CardCount;
                    break;
                case TypeFilter.PlayersCount:
                    key = SaveKeys.PlayersCount;
                    break;
                case TypeFilter.GameKind:
                    key = SaveKeys.GameType;
                    break;
                case TypeFilter.Accessibility:
                    key = SaveKeys.Accessibility;
                    break;
                default:
                    return;
            }

            // Of the selected keys, the one that is smallest by default string comparison is
            // stored. For example, players "2" and "4" stores "2".
            string value = _filters[type].Data.Where(pair => pair.Value).Min(pair => pair.Key);
            ClientOnlySaver.Instance.SmartHashtable.SetString(key, value);
        }

        /// <summary>
        /// Each saved value falls back to the smallest currently selected key, so a missing entry
        /// keeps the current selection. Accessibility always resets to "Public" whatever was saved.
        /// </summary>
        public static void Load()
        {
            if (!ClientOnlySaver.IsInitialized)
            {
                return;
            }
            ISmartHashtable table = ClientOnlySaver.Instance.SmartHashtable;

            string card = table.GetString(SaveKeys.CardCount, GetAvailableValues(TypeFilter.CardsCount, false).Data.Where(pair => pair.Value).Min(pair => pair.Key));
            ResetValues(TypeFilter.CardsCount, new[] { card });

            string playersCount = table.GetString(SaveKeys.PlayersCount, GetAvailableValues(TypeFilter.PlayersCount, false).Data.Where(pair => pair.Value).Min(pair => pair.Key));
            ResetValues(TypeFilter.PlayersCount, new[] { playersCount });

            string gametype = table.GetString(SaveKeys.GameType, GetAvailableValues(TypeFilter.GameKind, false).Data.Where(pair => pair.Value).Min(pair => pair.Key));
            ResetValues(TypeFilter.GameKind, new [] { gametype });

            ResetValues(TypeFilter.Accessibility, new [] { "Public" });
        }

        public static class SaveKeys
        {
            public const string Bet = "Filter_Bet";

            public const string CardCount = "Filter_CardsCount";

            public const string PlayersCount = "Filter_PlayersCount";

            public const string GameType = "Filter_GameType";

            public const string Accessibility = "Filter_Accessibility";
        }
        #endregion
    }
}
