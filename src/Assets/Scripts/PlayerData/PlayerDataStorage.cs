/*
 * Process-wide static store for the local player's profile, economy counters, room state and
 * referral data, plus a second static class of flags and avatar sizes shared between scenes. The
 * static constructor creates the collection, auth info, referral and zeroed statistics objects up
 * front, so those members are non-null before any code reads them. Apart from PlayerId and
 * LastStatistics, members are plain properties with no validation.
 */
using System;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Service;
using Assets.Scripts.Collections;
using Assets.Scripts.Logs;
using gameLogic.eventArgs;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Scripts.PlayerData {
    /// <summary>
    /// Referral info for the player: Code and Master change only through their Update methods,
    /// while Slaves can be set freely.
    /// </summary>
    public class ReferalData {
        public string Code { get; private set; }
        public int Slaves { get; set; }
        public string Master { get; private set; }

        public void UpdateMaster(string master) { Master = master; }
        public void UpdateCode(string code) { Code = code; }
    }

    internal static class PlayerDataStorage {
        private static string _playerId;
        private const string AuthId = "";
        private static Statistics _lastStatistics;

        static PlayerDataStorage() {
            Collection = new ProfileCollections();
            AuthProvidersInfo = new AuthProvidersInfo();
            Referal = new ReferalData();
            _lastStatistics = new Statistics(0,0,0, 0);
        }

        public static string PlayerId {
            get
            {
                // A non-empty AuthId takes precedence over whatever was assigned; otherwise the
                // value from the setter is returned.
                if (!String.IsNullOrEmpty(AuthId)) {
                    return AuthId;
                }
                return _playerId;
            }
            set => _playerId = value;
        }

        public static string PlayerName { get; set; }
        public static long Chips { get; set; }
        public static long LadderScore { get; set; }
        public static long LadderRank { get; set; }
        public static int CurrentLeagueIndex {
            get;
            set;
        }


        public static string LastRoomId { get; set; }
        public static string ContinueGameId { get; set; }

        public static Sprite AvatarImage {
            get;
            set;
        }

        public static long FreeAdvLastChipsActivationTime { get; set; }  //get set in ChipsSignificancePopup


        public static int AdvViewsWithoutTimeout { get; set; } //get set SharedAdvViewService, BaseChipsSignificancePopup;

        public static long BunkruptChipsActivations { get; set; }

        public static bool IsDoublePurchaseUsed { get; set; }

        public static bool UseExtendedLogs { get; set; }

        public static bool IsPrizeIncreased { get; set; }

        public static long NextPrizeIncreaseActivationTime {
            get;
            set;
        }

        /// <summary>
        /// Collection and Referal have private setters, so the objects made in the static
        /// constructor stay for the life of the process and changes go through their members.
        /// </summary>
        public static ProfileCollections Collection { get; private set; }
        public static string SelectedHatId { get; set; }


        public static int CurrentDailyBonusDay { get; set; }
        public static int DailyEndDays { get; set; } //Количество дней, которое можно забрать
        public static bool IsUnopenedChests {get; set; }
        public static bool IsTutorialCompleted { get; set; }
        public static AuthProvidersInfo AuthProvidersInfo { get; set; }


        public static Statistics LastStatistics {
            get => _lastStatistics;
            // Every assignment raises OnStatisticChanged, even when the same object is assigned
            // again. The event carries no argument, so subscribers read the new value from
            // LastStatistics.
            set {
                _lastStatistics = value;
                OnStatisticChanged?.Invoke();
            }
        }

        public static event Action OnStatisticChanged;

        public static ReferalData Referal { get; private set; }

        public static Room CurrentRoom { get; set; }
        public static int RoomIndex { get; set; }
        public static TableSetupFinishedEventArgs ContinueGameData { get; set; }
        public static Room InviteRoom { get; set; } //Room to invite and join to another players. If null, we create our own room after game starts
    }

    /// <summary>
    /// Flags and fixed avatar resolution strings that persist across scene loads because they are
    /// static.
    /// </summary>
    internal static class ScenesSharedData {
        public const string LobbyAvatarResolution = "128x128";
        public const string ProfileAvatarResolution = "256x256";
        public static bool IsPlayerKicked { get; set; }
        public static bool IsDemonstrationGame { get; set; }
        public static bool IsAlreadyAuthorized { get; set; }
    }
}
