/*
 * Turns the loosely typed dictionary from authorization into a read-only player snapshot. Each
 * missing key gets a fixed default, and present values are unboxed or cast directly.
 * AuthProvidersInfo holds per-provider flags and never exposes a null dictionary.
 */
using Assets.Converters;
using System;
using System.Collections.Generic;

namespace Assets.Multiplayer.Service
{
    /// <summary>
    /// Информация о игроке в результате авторизации
    /// </summary>
    internal struct AuthPlayerInfo
    {
        /// <summary>
        /// Each field is readonly and set once in the constructor.
        /// </summary>
        public readonly bool IsBonusActive;
        public readonly long Chips;
        public readonly long CurrentServerTime;
        public readonly int BonusDay;
        public readonly long LastFreeAdvChipsActivationTime;
        public readonly int BankruptChipsActivations;
        public readonly Dictionary<string, string> Avatars;
        public readonly bool IsDoublePurchaseUsed;
        public readonly bool IsPrizeIncreased;
        public readonly long NextPrizeIncreaseActivationTime;
        public readonly string CurrentCollection;
        public readonly int LadderLeagueIndex;
        public readonly int LadderRank;
        public readonly Dictionary<string, string> SelectedItems;
        public readonly bool UseExtendedLogs;
        public readonly List<string> Notices;
        public readonly int DailyEndDays;
        public readonly bool IsTutorialCompleted;
        public readonly AuthProvidersInfo AuthProvidersInfo;
        public readonly int AdvViewsWithoutTimeout;
        public readonly string ReferalCode;
        public readonly string ReferalMaster;
        public readonly int ReferalSlaves;
        public readonly Statistics Statistics;

        /// <summary>
        /// Casts such as (long) and (int) unbox, so a present value must be boxed as exactly that
        /// type. An int stored under "Chips", for example, throws InvalidCastException.
        /// </summary>
        public AuthPlayerInfo(Dictionary<string, object> data)
        {
            // The && means a missing flag reads as false, and the cast only runs when the key
            // exists.
            IsBonusActive = data.ContainsKey("IsBonusActive") && (bool)data["IsBonusActive"];
            Chips = data.ContainsKey("Chips") ? (long)data["Chips"] : 0;
            // Without a server time, the local clock's milliseconds from DateConverter are used
            // instead.
            CurrentServerTime = data.ContainsKey("CurrentServerTime") ? (long)data["CurrentServerTime"] : DateConverter.ToUnixTimeMilliseconds(DateTime.Now);
            BonusDay = data.ContainsKey("BonusDay") ? (int)data["BonusDay"] : 0;
            LastFreeAdvChipsActivationTime = data.ContainsKey("LastFreeAdvChipsActivationTime") ? (long)data["LastFreeAdvChipsActivationTime"] : 0;
            BankruptChipsActivations = data.ContainsKey("BunkruptChipsActivations") ? (int)data["BunkruptChipsActivations"] : 0;
            // Unlike the other fields, this uses as, so a value of another type gives null instead
            // of throwing.
            Avatars = data.ContainsKey("Avatars") ? data["Avatars"] as Dictionary<string, string> : new Dictionary<string, string>();
            IsDoublePurchaseUsed = data.ContainsKey("IsDoublePurchaseUsed") && (bool)data["IsDoublePurchaseUsed"];
            IsPrizeIncreased = data.ContainsKey("IsPrizeIncreased") && (bool)data["IsPrizeIncreased"];
            NextPrizeIncreaseActivationTime = data.ContainsKey("NextPrizeIncreaseActivationTime") ? (long)data["NextPrizeIncreaseActivationTime"] : 0;
            CurrentCollection = data.ContainsKey("CurrentCollection") ? data["CurrentCollection"].ToString() : string.Empty;
            LadderLeagueIndex = data.ContainsKey("LadderLeagueIndex") ? (int)data["LadderLeagueIndex"] : 0;
            // Missing rank defaults to 100, not 0.
            LadderRank = data.ContainsKey("LadderRank") ? (int)data["LadderRank"] : 100;
            SelectedItems = data.ContainsKey("SelectedItems") ? (Dictionary<string, string>)data["SelectedItems"] : new Dictionary<string, string>();
            UseExtendedLogs = data.ContainsKey("UseExtendedLogs") && (bool)data["UseExtendedLogs"];
            Notices = data.ContainsKey("Notices") ? (List<string>)data["Notices"] : new List<string>();
            // Inverted pattern: a missing key counts as completed, so only an explicit false marks
            // the tutorial as unfinished.
            IsTutorialCompleted = !data.ContainsKey("IsTutorialCompleted") || (bool)data["IsTutorialCompleted"];
            Statistics = data.ContainsKey("Statistics") ? (Statistics)data["Statistics"] : new Statistics(0, 0, 0, 0);
            AuthProvidersInfo = data.ContainsKey("auth") ? (AuthProvidersInfo)data["auth"] : new AuthProvidersInfo();
            // Defaults to 1 rather than 0 when absent.
            AdvViewsWithoutTimeout = data.ContainsKey("AdvViewsWithoutTimeout") ? (int)data["AdvViewsWithoutTimeout"] : 1;

            if (data.ContainsKey("DailyEndDays"))
            {
                DailyEndDays = (int)data["DailyEndDays"];
            }
            else
            {
                // Fallback is the days left in the current local month. For example, the 10th of a
                // 31-day month gives 21, and the last day gives 0.
                DailyEndDays = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) - DateTime.Now.Day;
            }

            if (data.ContainsKey("Referral"))
            {
                // The referral block is a nested dictionary, and each of its keys is optional on
                // its own.
                var referralInfo = (Dictionary<string, object>)data["Referral"];
                ReferalCode = referralInfo.ContainsKey("code") ? referralInfo["code"].ToString() : null;
                ReferalSlaves = referralInfo.ContainsKey("slaves") ? (int)referralInfo["slaves"] : 0;
                ReferalMaster = referralInfo.ContainsKey("master") ? referralInfo["master"].ToString() : null;
            }
            else
            {
                // A struct constructor must assign every field, so these defaults are needed even
                // though they match the zero values.
                ReferalCode = null;
                ReferalMaster = null;
                ReferalSlaves = 0;
            }
        }
    }

    internal class AuthProvidersInfo
    {
        public AuthProvidersInfo(Dictionary<AuthProvider, bool> providerStatuses)
        {
            // A null argument becomes an empty dictionary, so ProviderStatuses can be read without
            // a null check.
            ProviderStatuses = providerStatuses != null ? providerStatuses : new Dictionary<AuthProvider, bool>();
        }

        public AuthProvidersInfo()
        {
            ProviderStatuses = new Dictionary<AuthProvider, bool>();
        }

        public Dictionary<AuthProvider, bool> ProviderStatuses { get; private set; }
    }
}
