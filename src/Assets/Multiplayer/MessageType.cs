/*
 * Gives each network message kind a fixed string type name. Blank lines group related kinds:
 * account login, table setup and turn timers, reconnection, lobby rooms, room commands, in-game
 * actions, zone and element updates, chips and purchases, notifications and chests, friends and
 * chat, room invites, and login providers. Many constant names differ from their values
 * (CreateNewRoom is "NewRoom"), so when tracing a received type, search for its value rather than
 * its name.
 */
namespace Assets.Multiplayer
{
    /// <summary>
    /// Because the members are const strings, each value is compiled into the code that uses it and
    /// can be a switch case label; changing a value changes the text that is sent or matched.
    /// </summary>
    internal static class MessageType
    {
        /// <summary>
        /// Equal in value to MultiplayerCallbackType.LoadConfig, so one string serves as both
        /// message type and callback key.
        /// </summary>
        public const string LoadConfig = "LoadConfig";

        /// <summary>
        /// These three values are past-tense names such as "AuthorizationCompleted", distinct from
        /// the Register, Authorize and RefreshToken values further down.
        /// </summary>
        public const string ServerAuthorizedClient = "AuthorizationCompleted";
        public const string ServerRegisteredClient = "RegistrationCompleted";
        public const string ServerRefreshedToken = "TokenRefreshed";

        public const string ServerAddedClientToGame = "PlayerAddedToGame";
        public const string ServerFinishedTableSetup = "TableSetupFinished";

        public const string ServerResetTurnTimer = "ResetTurnTimer";
        public const string ServerStartTurnTimer = "StartTurnTimer";
        public const string ServerStopTurnTimer = "StopTurnTimer";

        public const string ServerKickedPlayer = "Kicked";

        /// <summary>
        /// NoGameToContinue, PlayerDisconnected and PlayerContinueGame have the same values as the
        /// MultiplayerCallbackType constants of the same names; ContinueGame has no callback
        /// counterpart.
        /// </summary>
        public const string ContinueGame = "ContinueGame";
        public const string NoGameToContinue = "NoGameToContinue";
        public const string PlayerDisconnected = "PlayerDisconnected";
        public const string PlayerContinueGame = "PlayerContinueGame";

        /// <summary>
        /// The created, deleted, player added and player leave values equal their
        /// MultiplayerCallbackType counterparts; the two slot kinds below have no callback
        /// constant, and the callback table also has LobbyRoomChanged.
        /// </summary>
        public const string LobbyRoomCreated = "LobbyRoomCreated";
        public const string LobbyRoomDeleted = "LobbyRoomDeleted";
        public const string LobbyRoomPlayerAdded = "LobbyRoomPlayerAdded";
        public const string LobbyRoomPlayerLeave = "LobbyRoomPlayerLeave";
        public const string LobbyRoomAllSlotsAreOccupied = "LobbyRoomAllSlotsAreOccupied";
        public const string LobbyRoomFreeSlotsAppeared = "LobbyRoomFreeSlotsAppeared";

        /// <summary>
        /// Value is "Registration", while MultiplayerCallbackType.Register is "Register"; the two
        /// strings are not interchangeable.
        /// </summary>
        public const string Register = "Registration";
        /// <summary>
        /// ExtendedRegistration below has this same value, so a received "Authorization" cannot be
        /// told apart by type alone, and the two constants cannot both be case labels in one
        /// switch.
        /// </summary>
        public const string Authorize = "Authorization";
        public const string RefreshToken = "RefreshToken";
        public const string ChangeName = "ChangeName";
        public const string DefaultAvatarSelected = "DefaultAvatarSelected";
        public const string CreateNewRoom = "NewRoom";
        public const string JoinRoom = "JoinRoom";
        public const string GetRoomInfo = "GetRoomInfo"; // argument: room id to get player count
        public const string ReturnToRoom = "ReturnToRoom";
        /// <summary>
        /// Value "ExitRoom" equals MultiplayerCallbackType.PlayerExitFromRoom, not a constant of
        /// the same name.
        /// </summary>
        public const string PlayerExitRoom = "ExitRoom";
        public const string GetRooms = "GetRooms";
        public const string RoomUpdated = "RoomUpdated";

        /// <summary>
        /// ExitGame and PlayerLeaveGame are distinct values, "ExitGame" and "LeaveGame"; neither
        /// equals FinishedPlayerLeaveGame further down.
        /// </summary>
        public const string ExitGame = "ExitGame";
        public const string PlayerLeaveGame = "LeaveGame";

        public const string ReadyToPlay = "ReadyToPlay";
        /// <summary>
        /// Name and value are reversed: CompletedAction is sent or matched as "ActionCompleted".
        /// </summary>
        public const string CompletedAction = "ActionCompleted";
        public const string SendActionMessage = "ActionMessage";

        public const string ZonesCreated = "ZonesCreated";
        public const string ZonesRemoved = "ZonesRemoved";
        /// <summary>
        /// The value spells "SubZones" with a capital Z while the constant says Subzones; ordinal
        /// string comparison is case-sensitive, so the value's spelling is what counts.
        /// </summary>
        public const string SubzonesCreated = "SubZonesCreated";
        public const string SubzonesRemoved = "SubZonesRemoved";
        public const string ElementMoved = "ElementMoved"; // не появляющиеся в поле: удаленные из него, созданные в нем
        public const string ElementReturned = "ElementReturned"; // не возвращаемые в поле: удаленные из него, созданные в нем
        public const string ElementCreated = "ElementCreated";

        public const string UpdatePlayers = "UpdatePlayers";
        public const string RoundStarted = "RoundStarted";
        public const string RoundEnded = "RoundEnded";
        public const string GameEnded = "GameEnded"; // по факту сервер выключает связь с клиентом при таком сообщ.
        public const string UpdateActions = "UpdateActions";
        public const string PlayersTime = "PlayersTime";
        public const string ChangeZoneElementsOrder = "ChangeZoneElementsOrder";
        public const string PlayerRoleChanged = "PlayerRoleChanged";
        public const string PlayerFinished = "PlayerFinished";
        /// <summary>
        /// Shares "FinishedPlayerLeave" with MultiplayerCallbackType.FinishedPlayerLeaveGame.
        /// </summary>
        public const string FinishedPlayerLeaveGame = "FinishedPlayerLeave";
        public const string IncreaseKickTimeout = "IncreaseKickTimeout";
        public const string ServerError = "ServerError";
        public const string GiveTutorialChips = "GiveTutorialChips";


        public const string CheckPurchase = "CheckPurchase";
        public const string PurchaseCompleted = "PurchaseCompleted";
        public const string GetChips = "GetChips";
        /// <summary>
        /// Value "ChipsUpdated" differs from MultiplayerCallbackType.UpdateChipsAmount, which is
        /// "UpdateChipsAmount".
        /// </summary>
        public const string ServerUpdatedChipsAmount = "ChipsUpdated";
        public const string GetStatistics = "GetStatistics"; // -means get new statistics from server
        public const string ActivateBankruptChips = "ActivateBankruptChips";
        public const string ActivateFreeAdvChips = "ActivateFreeAdvChips";
        public const string GetLeaderboard = "GetLeaderboard";
        /// <summary>
        /// Value "SendAbuse"; MultiplayerCallbackType.Abuse is plain "Abuse".
        /// </summary>
        public const string Abuse = "SendAbuse";
        public const string IsAbused = "IsAbused";
        public const string GetLadderLeaderboard = "GetLadderLeaderboard";

        public const string NoticeProcessed = "NoticeProcessed";
        public const string IncreasePrize = "IncreasePrize";
        /// <summary>
        /// Same value, "PlayerNotifications", as
        /// MultiplayerCallbackType.PlayerNotificationsReceived; GetNotifications also has one value
        /// across both tables.
        /// </summary>
        public const string PlayerNotificationsReceived = "PlayerNotifications";
        public const string GetNotifications = "GetNotifications";
        public const string RemoveNotification = "RemoveNotification";

        /// <summary>
        /// OpenChest is "OpenChest" here, while MultiplayerCallbackType.ChestOpened is
        /// "OpenChestItems".
        /// </summary>
        public const string OpenChest = "OpenChest";
        public const string AddChest = "AddChest";
        public const string AddUniqueChest = "AddUniqueChest";
        public const string GetProfileCollectionsInfo = "GetProfileCollectionsInfo";  // -= chest, hats

        /// <summary>
        /// SelectHat is sent or matched as "ChangeHat".
        /// </summary>
        public const string SelectHat = "ChangeHat";
        public const string UpdateIDFA = "UpdateIDFA";

        public const string UpdateDeviceData = "UpdateDeviceData";
        public const string ActivateDaily = "ActivateDaily";    // ежедневное вознаграждение
        public const string ReceiveChests = "ReceiveChests";

        public const string UpdateOffers = "UpdateOffers";      // персональные оферы

        // arena
        public const string SendGameRecordLog = "gamelog";

        public const string GetReferralSlavesNumber = "GetReferralSlavesNumber";
        public const string ReferralCode = "ReferralCode";

        public const string TutorialCompleted = "TutorialCompleted";

        public const string DeviceInfo = "DeviceInfo";
        /// <summary>
        /// Several social kinds come in pairs, a plain value such as SendInvite and an Evt-prefixed
        /// one such as EvtInvite; EvtAddFriendForce has no plain partner, and the batch, edit,
        /// delete, history, status and lookup kinds have no Evt partner.
        /// </summary>
        public const string SendInvite = "SendInvite";
        public const string EvtInvite = "EvtInvite";
        public const string CancelInvite = "CancelInvite";
        public const string EvtInviteCancelled = "EvtInviteCancelled";
        public const string AcceptInvite = "AcceptInvite";
        public const string EvtAcceptInvite = "EvtAcceptInvite";
        public const string DeclineInvite = "DeclineInvite";
        public const string EvtDeclineInvite = "EvtDeclineInvite";
        public const string RemoveFriend = "RemoveFriend";
        public const string EvtRemoveFriend = "EvtRemoveFriend";
        public const string GetSocialInfo = "GetSocialInfo";
        public const string AddToBlacklist = "AddToBlacklist";
        public const string EvtAddToBlacklist = "EvtAddToBlacklist";
        public const string RemoveFromBlacklist = "RemoveFromBlacklist";
        public const string EvtRemoveFromBlacklist = "EvtRemoveFromBlacklist";
        public const string AcceptInviteBatch = "AcceptInviteBatch";
        public const string DeclineInviteBatch = "DeclineInviteBatch";
        public const string SendMessage = "SendMessage";
        public const string EvtMessage = "EvtMessage";
        public const string MarkReadMessage = "MarkReadMessage";
        public const string EvtMarkReadMessage = "EvtMarkReadMessage";
        public const string EditMessage = "EditMessage";
        public const string DeleteMessage = "DeleteMessage";
        public const string ChatHistory = "ChatHistory";
        public const string DeleteChatHistory = "DeleteChatHistory";
        public const string PlayerOnline = "PlayerOnline";
        public const string PlayerOffline = "PlayerOffline";
        public const string GetPlayerInfo = "GetPlayerInfo";
        public const string GetMutationId = "GetMutationId";
        public const string FindByReferralCode = "FindByReferralCode";
        public const string EvtAddFriendForce = "EvtAddFriendForce";
        public const string PlayerStatus = "PlayerStatus";
        public const string GetKnownPlayersStatus = "GetKnownPlayersStatus";

        /// <summary>
        /// FirebaseMessageType.RoomInviteExpired is a separate lowercase "roomInviteExpired" value,
        /// not equal to RoomInviteExpired in this group.
        /// </summary>
        public const string RoomInviteResult = "RoomInviteResult";
        public const string RoomInvite = "RoomInvite";
        public const string RoomInviteCB = "RoomInviteCB";
        public const string RoomInviteAllAvailable = "RoomInviteAllAvailable";
        public const string RoomInvitesStatus = "RoomInvitesStatus";
        public const string RoomInviteTimerStart = "RoomInviteTimerStart";
        public const string RoomInviteTimeOut = "RoomInviteTimeOut";
        public const string RoomInviteExpired = "RoomInviteExpired";

        public const string FriendGroups = "FriendGroups";

        public const string MakeRoomPublic = "MakeRoomPublic";
        public const string GetPlayerProfile = "GetPlayerProfile";
        public const string UpdateLocalTime = "UpdateLocalTime";
        public const string UpdateFCMToken = "UpdateFCMToken";

        /// <summary>
        /// AuthError here is a string constant with the same name as the global AuthError enum;
        /// inside this class the simple name AuthError resolves to this constant, so the enum needs
        /// qualifying there.
        /// </summary>
        public const string AuthByProvider = "AuthByProvider";
        public const string AuthError = "AuthError";
        /// <summary>
        /// Reuses "Authorization", the value of Authorize; see the note there.
        /// </summary>
        public const string ExtendedRegistration = "Authorization";
        public const string BindProvider = "BindProvider";
        public const string SwitchAccount = "SwitchAccount";
        public const string RemoveProvider = "RemoveProvider";
        public const string NewAccount = "NewAccount";
        public const string SocialFriendAdded = "SocialFriendAdded";
        public const string AddInvitedProviderId = "AddInvitedProviderId";


    }
}
