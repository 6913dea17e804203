/*
 * String keys named as callback types for multiplayer events, kept apart from the message type
 * names in MessageType. Some values equal a MessageType value, such as LoadConfig, GetRooms and
 * RoomUpdated, while others differ in wording or case, so a constant from one table can't stand in
 * for one from the other.
 */
namespace Assets.Multiplayer {
    internal static class MultiplayerCallbackType {
        public const string LoadConfig = "LoadConfig";

        public const string GetRooms = "GetRooms";
        public const string RoomOutdated = "RoomOutdated";

        public const string Register = "Register";
        public const string Authorize = "Authorize";
        public const string Reauthorize = "Reauthorize";
        public const string UpdateToken = "UpdateToken";
        /// <summary>
        /// TokenExpiried is spelled this way in both name and value; references must use it as
        /// written.
        /// </summary>
        public const string TokenExpiried = "TokenExpiried";
        public const string UserNotExists = "UserNotExists";
        public const string NoticeProcessed = "NoticeProcessed";

        public const string UpdateChipsAmount = "UpdateChipsAmount";

        public const string NewPlayerAddedToRoom = "NewPlayerAddedToRoom";
        public const string RoomUpdated = "RoomUpdated";
        public const string ReturnToRoom = "ReturnToRoom";
        public const string PlayerExitFromRoom = "ExitRoom";
        /// <summary>
        /// Value "PlayerReady" does not equal MessageType.ReadyToPlay, which is "ReadyToPlay".
        /// </summary>
        public const string PlayerIsReady = "PlayerReady";
        /// <summary>
        /// UpdateStatistics is "StatisticsUpdated", not MessageType.GetStatistics's
        /// "GetStatistics".
        /// </summary>
        public const string UpdateStatistics = "StatisticsUpdated";
        /// <summary>
        /// Value "KickedFromGame" is not MessageType.ServerKickedPlayer's "Kicked".
        /// </summary>
        public const string KickedFromGame = "KickedFromGame";
        public const string PlayerTimerStarted = "PlayerTimerStarted";
        public const string FreeAdvChipsActivated = "FreeAdvChipsActivated";
        public const string BankruptChipsActivated = "BankruptChipsActivated";


        /// <summary>
        /// No MessageType constant has this value.
        /// </summary>
        public const string LobbyRoomChanged = "LobbyRoomChanged";
        public const string LobbyRoomCreated = "LobbyRoomCreated";
        public const string LobbyRoomDeleted = "LobbyRoomDeleted";
        public const string LobbyRoomPlayerAdded = "LobbyRoomPlayerAdded";
        public const string LobbyRoomPlayerLeave = "LobbyRoomPlayerLeave";

        public const string PlayerDisconnected = "PlayerDisconnected";
        public const string PlayerContinueGame = "PlayerContinueGame";
        public const string NoGameToContinue = "NoGameToContinue";
        public const string GameStateChanged = "GameStateChanged";
        public const string AttachToRoomFailed = "AttachToRoomFailed";

        public const string GetLeaderboard = "GetLeaderboard";
        public const string IsAbused = "IsAbused";
        public const string Abuse = "Abuse";
        public const string FinishedPlayerLeaveGame = "FinishedPlayerLeave";
        public const string GetLadderLeaderboard = "GetLadderLeaderboard";

        public const string TableSetupBegin = "TableSetupBegin";

        public const string PlayerNotificationsReceived = "PlayerNotifications";
        public const string GetNotifications = "GetNotifications";

        public const string AdError = "AdError";
        public const string ChestOpened = "OpenChestItems";

        public const string ChestsAdded = "ChestsAdded";

        public const string GetProfileCollectionsInfo = "GetProfileCollectionsInfo"; // -= chest, hats

        public const string UpdateIDFA = "UpdateIDFA";
        public const string IncreasePrize = "IncreasePrize";
        public const string ChangeName = "ChangeName";
        public const string GetReferralSlavesNumber = "GetReferralSlavesNumber";
        public const string ReferralCode = "ReferralCode";
        public const string NotEnoughChips = "NotEnoughChips"; // -do not have enough amount of chips
        public const string WorksOnServer = "WorksOnServer";

        /// <summary>
        /// Value "Relog" differs in case from ErrorType.Relog, "relog"; ordinal comparison treats
        /// them as different strings.
        /// </summary>
        public const string Relog = "Relog";    //Ошибка нет комнаты
        public const string RoomError = "RoomError";
        public const string ReloadTable = "ReloadTable";
        /// <summary>
        /// The value ends with an underscore, so it never equals MessageType.GetPlayerProfile,
        /// "GetPlayerProfile".
        /// </summary>
        public const string GetPlayerProfile = "GetPlayerProfile_";
    }
}
