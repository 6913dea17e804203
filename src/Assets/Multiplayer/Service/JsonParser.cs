/*
 * Turns server JSON replies into typed data and builds the JSON messages the client sends.
 * ParseResponse looks up the reply's MessageType in a static table that lists, for each message
 * type, which fields of its MessageText object to read and how to convert each one. It fills a
 * name-to-value dictionary with plain values or with objects built by the private Parse helpers,
 * and wraps that dictionary in a Response. While GameRecorder is recording, each reply is also
 * tagged with a running message number and a game number and appended to a lock-guarded history
 * list, which the History methods search and trim. The Create and Get methods do the opposite job:
 * they build compact outgoing JSON strings and arrays from client-side models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer.Exceptions;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Social;
using Assets.Scripts.Authentication;
using Assets.Scripts.Helpers;
using static Assets.Scripts.Leagues.LeagueModel;
using Assets.Scripts.Logs;
using Assets.Scripts.Models.Profile;
using Assets.Scripts.Offers;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Chests;
using Assets.Scripts.UI.Views.Lobby.ManualTableSetup;
using model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Helper;
using DeviceData = Assets.Scripts.DataAggregator.DeviceDataAggregator.DeviceData;
using Other = UI.Views.Chests;
using PlayerData = Assets.Scripts.PlayerData.PlayerDataStorage;

namespace Assets.Multiplayer.Service {
    /// <summary>
    /// Everything here is static, so the field table, the counters and the reply history are shared
    /// by every caller in the process for as long as it runs.
    /// </summary>
    internal static class JsonParser {
        /// <summary>
        /// Maps a server MessageType to the fields of its MessageText that get parsed, and maps
        /// each field name to the converter used for it. Lookups at both levels are ordinal and
        /// case-sensitive. "success" and "Success" are therefore different fields, and a field the
        /// server sends that is missing from the inner map is skipped silently.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, ResponseFieldType>> _responseMap;
        /// <summary>
        /// Guards every read and write of the history list below, so recording in ParseResponse and
        /// trimming or lookup from other callers do not interleave.
        /// </summary>
        private static readonly object _resonseJsonHistoryLock = new object();
        /// <summary>
        /// Recorded replies in arrival order. Each entry is the reply's own top-level JObject, with
        /// "Index" and "GameIndex" properties added by ParseResponse.
        /// </summary>
        private static readonly LinkedList<JObject> _resonseJsonHistory = new LinkedList<JObject>();

        /// <summary>
        /// Counts every reply passed to ParseResponse, whether or not recording is on. Its new
        /// value becomes the Response index and, while recording, the "Index" tag that GetHistory
        /// searches for.
        /// </summary>
        private static int _indexMessage = 0;
        /// <summary>
        /// Game counter written into each recorded reply as "GameIndex". It goes up by one on each
        /// GameEnded reply seen while recording, and SetGameIndex sets it back to zero.
        /// </summary>
        private static int _gameIndex = 0;

        /// <summary>
        /// Says how ParseResponse converts one MessageText field. The first four members are scalar
        /// conversions. Every other member picks a dedicated Parse helper in the switch there, and
        /// each member has a case in that switch.
        /// </summary>
        private enum ResponseFieldType {
            Bool,
            Int,
            Double,
            String,

            /// <summary>
            /// From here down, each member names a structured value: a JSON object or array that
            /// one of the private helpers turns into a model object, list, array or dictionary.
            /// </summary>
            Configs,
            Statistics,
            Room,
            RoomsArray,
            Zone,
            ZonesArray,
            Player,
            PlayersArray,
            Element,
            ActionsArray,
            FinishedPlayersInfo,
            FinishedPlayer,
            PlayersTimeArray,
            OrderedElementsArray,
            GameDataState,
            StringArray,
            StringsDictionary,
            Long,
            Notices,
            PlayersRaitingArray,
            LadderRainitgGroups,
            ServerNotifications,
            OpenedItemsPieces,
            NewChests,
            ProfileCollectionsInfo,
            ReferralData,
            SocialPlayerInfo,
            SocialFullInfo,
            SocialChatMessage,
            SocialChatHistory,
            Profile,
            Offer,
            RoomInviteArray,
            FriendsGroupsDictionary,
            PlayerStatusesArray,
            AuthProvidersInfo,
            AuthError,
            SwitchAccountInfoList

        }

        /// <summary>
        /// Fills the response table once, before the class is first used. Nothing else writes to
        /// the table, so after this runs it is only read.
        /// </summary>
        static JsonParser() {
            // Each entry pairs a MessageType with the MessageText fields worth reading. An empty
            // inner map, as for NoGameToContinue, Kicked or UpdateIDFA, still marks the type as
            // known, so the reply parses to a Response with an empty context and is not treated as
            // an error. Identical field names can carry different types in different messages; for
            // example, Chips is a Long, while AdditionalChips and the RoomInvite "chips" field are
            // Ints. To support a new server message, add an entry here and, if it needs a new
            // structured type, add an enum member and a matching switch case.
            _responseMap = new Dictionary<string, Dictionary<string, ResponseFieldType>>(128) {
                {"LoadConfig", new Dictionary<string, ResponseFieldType>{
                                {"NeedToUpdate", ResponseFieldType.Bool},
                                {"CurrentVersion", ResponseFieldType.String},
                                {"Configs" , ResponseFieldType.Configs}
                                }
                },
                 {"RegistrationCompleted", new Dictionary<string, ResponseFieldType>
                                {
                                    /// Login response
                                    {"Access" , ResponseFieldType.String},
                                    {"Refresh" , ResponseFieldType.String},
                                    {"PlayerId" , ResponseFieldType.String},
                                    {"Login" , ResponseFieldType.String},
                                    {"IsAlreadyRegistered", ResponseFieldType.Bool},
                                    {"IsTutorialCompleted", ResponseFieldType.Bool },
                                    {"Chips", ResponseFieldType.Long},
                                    {"CurrentServerTime" , ResponseFieldType.Long},
                                    {"Avatars", ResponseFieldType.StringsDictionary},
                                    {"IsDoublePurchaseUsed", ResponseFieldType.Bool},
                                    {"CurrentCollection", ResponseFieldType.String},
                                    {"IsBonusActive", ResponseFieldType.Bool },
                                    {"BonusDay" , ResponseFieldType.Int},
                                    {"DailyEndDays" , ResponseFieldType.Int},
                                    {"BunkruptChipsActivations" , ResponseFieldType.Int},
                                    {"LastFreeAdvChipsActivationTime" , ResponseFieldType.Long},
                                    {"IsPrizeIncreased" , ResponseFieldType.Bool},
                                    {"LadderLeagueIndex", ResponseFieldType.Int},
                                    {"LadderRank" , ResponseFieldType.Int},
                                    {"NextPrizeIncreaseActivationTime" , ResponseFieldType.Long},
                                    {"SelectedItems" , ResponseFieldType.StringsDictionary},
                                    {"Referral", ResponseFieldType.ReferralData},
                                    {"Statistics", ResponseFieldType.Statistics},
                                    {"AdvViewsWithoutTimeout", ResponseFieldType.Int}
                                }
                },
                  {"AuthorizationCompleted", new Dictionary<string, ResponseFieldType>{
                      /// Login response
                                    {"Id" , ResponseFieldType.String},
                                    {"Name" , ResponseFieldType.String},
                                    {"Chips", ResponseFieldType.Long},
                                    {"RoomId" , ResponseFieldType.String},
                                    {"GameId" , ResponseFieldType.String},
                                    {"IsBonusActive" , ResponseFieldType.Bool},
                                    {"BonusDay" , ResponseFieldType.Int},
                                    {"DailyEndDays" , ResponseFieldType.Int},
                                    {"CurrentServerTime" , ResponseFieldType.Long},
                                    {"Avatars" , ResponseFieldType.StringsDictionary},
                                    {"IsDoublePurchaseUsed" , ResponseFieldType.Bool},
                                    {"UseExtendedLogs", ResponseFieldType.Bool},
                                    {"BunkruptChipsActivations" , ResponseFieldType.Int},
                                    {"LastFreeAdvChipsActivationTime" , ResponseFieldType.Long},
                                    {"Notices", ResponseFieldType.Notices},
                                    {"IsPrizeIncreased" , ResponseFieldType.Bool},
                                    {"NextPrizeIncreaseActivationTime" , ResponseFieldType.Long},
                                    {"CurrentCollection", ResponseFieldType.String},
                                    {"LadderLeagueIndex", ResponseFieldType.Int},
                                    {"LadderRank" , ResponseFieldType.Int},
                                    {"SelectedItems" , ResponseFieldType.StringsDictionary},
                                    {"IsUnopenedChests" , ResponseFieldType.Bool},
                                    {"Referral" , ResponseFieldType.ReferralData},
                                    {"IsTutorialCompleted", ResponseFieldType.Bool },
                                    {"AdvViewsWithoutTimeout", ResponseFieldType.Int},
                                    {"Statistics", ResponseFieldType.Statistics},
                                    {"auth", ResponseFieldType.AuthProvidersInfo}
                  }
                  },
                {"TokenRefreshed", new Dictionary<string, ResponseFieldType>{
                      {"Access" , ResponseFieldType.String}
                    }
                },
                {"ContinueGame", new Dictionary<string, ResponseFieldType>{
                     {"State" , ResponseFieldType.GameDataState},
                     {"Time" , ResponseFieldType.Long},
                     {"Leavers" , ResponseFieldType.StringArray}
                    }
                },
                {"NoGameToContinue", new Dictionary<string, ResponseFieldType>{
                    }
                },
                {"ChipsUpdated", new Dictionary<string, ResponseFieldType>{
                    {"Chips" , ResponseFieldType.Long}
                    }
                },
                {"GetStatistics", new Dictionary<string, ResponseFieldType>{
                     {"PlayerId" , ResponseFieldType.String},
                     {"Statistics" , ResponseFieldType.Statistics}
                    }
                },
                {"GetRooms", new Dictionary<string, ResponseFieldType>
                                    {
                                        {"Rooms" , ResponseFieldType.RoomsArray}
                                    }
                },

                {"LobbyRoomCreated", new Dictionary<string, ResponseFieldType>{
                    {"Room" , ResponseFieldType.Room}
                    }
                },
                {"LobbyRoomPlayerAdded", new Dictionary<string, ResponseFieldType>{
                    {"RoomId" , ResponseFieldType.String},
                    {"Player" , ResponseFieldType.Player}
                    }
                },
                  {"LobbyRoomPlayerLeave", new Dictionary<string, ResponseFieldType>{
                    {"RoomId" , ResponseFieldType.String},
                    {"PlayerId" , ResponseFieldType.String},
                    }
                },
                  {"LobbyRoomDeleted", new Dictionary<string, ResponseFieldType>{
                    {"RoomId" , ResponseFieldType.String}
                    }
                },
                  {"LobbyRoomFreeSlotsAppeared", new Dictionary<string, ResponseFieldType>{
                    {"RoomId" , ResponseFieldType.String}
                    }
                },
                  {"LobbyRoomAllSlotsAreOccupied", new Dictionary<string, ResponseFieldType>{
                    {"RoomId" , ResponseFieldType.String}
                    }
                },
                {"PlayerAddedToGame", new Dictionary<string, ResponseFieldType>{
                    {"Player" , ResponseFieldType.Player},
                    { "Room" , ResponseFieldType.Room}
                    }
                },
                {"RoomUpdated", new Dictionary<string, ResponseFieldType>{
                    {"Room" , ResponseFieldType.Room},
                    { "ReadyPlayers" , ResponseFieldType.PlayersArray},
                    { "RoomIndex", ResponseFieldType.Int}
                    }
                },
                {"ReturnToRoom", new Dictionary<string, ResponseFieldType>{
                    {"Room" , ResponseFieldType.Room},
                    { "ReadyPlayers" , ResponseFieldType.PlayersArray},
                    { "RoomIndex", ResponseFieldType.Int},
                    { "Error", ResponseFieldType.String}
                    }
                },
                {"ExitRoom", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId" , ResponseFieldType.String}
                    }
                },
                {"Kicked", new Dictionary<string, ResponseFieldType> {

                    }
                },
                {"ReadyToPlay", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId" , ResponseFieldType.String}
                    }
                },
                {"TableSetupFinished", new Dictionary<string, ResponseFieldType> {
                    {"State" , ResponseFieldType.GameDataState}
                    }
                },
                 {"ResetTurnTimer", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId", ResponseFieldType.String}
                    }
                },
                 {"StartTurnTimer", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId" , ResponseFieldType.String}
                    }
                },
                 {"StopTurnTimer", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId" , ResponseFieldType.String}
                    }
                },
                {"ZonesCreated", new Dictionary<string, ResponseFieldType>{
                    {"Zones" , ResponseFieldType.ZonesArray}
                    }
                },
                {"ZonesRemoved", new Dictionary<string, ResponseFieldType>{
                    {"Zones" , ResponseFieldType.ZonesArray}
                    }
                },
                {"SubZonesCreated", new Dictionary<string, ResponseFieldType>{
                    {"ZoneName" , ResponseFieldType.String},
                    { "Subzones" , ResponseFieldType.ZonesArray},
                    {"Round", ResponseFieldType.Int}
                    }
                },
                {"SubZonesRemoved", new Dictionary<string, ResponseFieldType>{
                    {"ZoneName" , ResponseFieldType.String},
                    { "Subzones" , ResponseFieldType.ZonesArray},
                    {"Round", ResponseFieldType.Int}
                    }
                },
                {"ElementCreated", new Dictionary<string, ResponseFieldType>{
                    {"ZoneName" , ResponseFieldType.String},
                    { "Element" , ResponseFieldType.Element}
                    }
                },
                {"ElementMoved", new Dictionary<string, ResponseFieldType>{
                    {"ZoneFrom" , ResponseFieldType.String},
                    { "ZoneTo" , ResponseFieldType.String},
                    { "Author" , ResponseFieldType.String},
                    { "Element" , ResponseFieldType.Element},
                    {"Round" , ResponseFieldType.Int},
                    {"ZoneToData" , ResponseFieldType.Zone}
                    }
                },
                {"ElementReturned", new Dictionary<string, ResponseFieldType>{
                    {"ZoneFrom" , ResponseFieldType.String},
                    { "ZoneTo" , ResponseFieldType.String},
                    { "Author" , ResponseFieldType.String},
                    { "Element" , ResponseFieldType.Element}
                    }
                },
                {"UpdatePlayers", new Dictionary<string, ResponseFieldType>{
                    {"Players" , ResponseFieldType.PlayersArray},
                    {"Leavers" , ResponseFieldType.StringArray}
                    }
                },
                {"UpdateActions", new Dictionary<string, ResponseFieldType>{
                    {"Actions" , ResponseFieldType.ActionsArray}
                    }
                },
                {"PlayersTime", new Dictionary<string, ResponseFieldType>{
                    {"PlayersTime" , ResponseFieldType.PlayersTimeArray}
                    }
                },
                {"ChangeZoneElementsOrder", new Dictionary<string, ResponseFieldType>{
                    {"ZoneName" , ResponseFieldType.String},
                    {"Elements" , ResponseFieldType.OrderedElementsArray}
                    }
                },
                {"PlayerRoleChanged", new Dictionary<string, ResponseFieldType>{
                    {"Player" , ResponseFieldType.Player}
                    }
                },
                {"ActionMessage", new Dictionary<string, ResponseFieldType>{
                    {"ActionMessage" , ResponseFieldType.String},
                    {"Sender" , ResponseFieldType.String}
                    }
                },
                {"RoundStarted", new Dictionary<string, ResponseFieldType>{
                    {"Round" , ResponseFieldType.Int}
                    }
                },
                {"RoundEnded", new Dictionary<string, ResponseFieldType>{
                    {"Reason" , ResponseFieldType.String}
                    }
                },
                {"PlayerDisconnected", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId" , ResponseFieldType.String}
                    }
                },
                {"PlayerContinueGame", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId" , ResponseFieldType.String}
                    }
                },
                {"LeaveGame", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId" , ResponseFieldType.String},
                    {"IsSurrender" , ResponseFieldType.Bool}
                    }
                },
                {"PlayerFinished", new Dictionary<string, ResponseFieldType>{
                    {"FinishedPlayer" , ResponseFieldType.FinishedPlayer},
                    {"AdditionalChips" , ResponseFieldType.Int},
                    {"Chips", ResponseFieldType.Long}
                    }
                },
                {"FinishedPlayerLeave", new Dictionary<string, ResponseFieldType>{
                    {"PlayerId" , ResponseFieldType.String}
                    }
                },
                {"GameEnded", new Dictionary<string, ResponseFieldType>{
                   {"Reason" , ResponseFieldType.String},
                    {"FinishedPlayersInfo" , ResponseFieldType.FinishedPlayersInfo},
                    }
                },
                {"ActivateBankruptChips", new Dictionary<string, ResponseFieldType>{
                    { "Activations", ResponseFieldType.Int}
                    }
                },
                {"ActivateFreeAdvChips", new Dictionary<string, ResponseFieldType>{
                    { "LastActivationTime", ResponseFieldType.Long},
                    { "CurrentServerTime", ResponseFieldType.Long},
                    { "AdvViewsWithoutTimeout", ResponseFieldType.Int}
                    }
                },
                {"ServerError", new Dictionary<string, ResponseFieldType>{
                    {"Error" , ResponseFieldType.String},
                    {"Text" , ResponseFieldType.String}
                    }
                },
                {"GetLeaderboard", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"Bet", ResponseFieldType.Int},
                                    {"Rank", ResponseFieldType.Int},
                                    {"List" , ResponseFieldType.PlayersRaitingArray}
                                }
                },
                {"IsAbused", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"Id", ResponseFieldType.String},
                                    {"Name", ResponseFieldType.Bool},
                                    {"Avatar", ResponseFieldType.Bool}
                                }
                },
                {"SendAbuse", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"Success", ResponseFieldType.Bool}
                                }
                },
                {"GetLadderLeaderboard", new Dictionary<string, ResponseFieldType>()
                                {
                                   {"success", ResponseFieldType.Bool},
                                    {"nextTime", ResponseFieldType.Double},
                                    {"LadderLeagueIndex", ResponseFieldType.Int},
                                    {"results", ResponseFieldType.LadderRainitgGroups}
                                }
                },
                {"NoticeProcessed", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"Id", ResponseFieldType.String}
                                }
                },
                {"PlayerNotifications", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"Notifications", ResponseFieldType.ServerNotifications}
                                }
                },
                {"RemoveNotification", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"success", ResponseFieldType.Bool}
                                }
                },
                {"OpenChest", new Dictionary<string ,ResponseFieldType>()
                                {
                                    { "success", ResponseFieldType.Bool },
                                    { "error", ResponseFieldType.String },
                                    { "alias", ResponseFieldType.String },
                                    { "chestId", ResponseFieldType.String },
                                    { "currentCollection", ResponseFieldType.String },
                                    { "compensation", ResponseFieldType.Int },
                                    { "parts", ResponseFieldType.OpenedItemsPieces }
                                }
                },
                {"AddChest", new Dictionary<string ,ResponseFieldType>()
                                {
                                    { "newChests", ResponseFieldType.NewChests }
                                }
                },
                {"GetProfileCollectionsInfo", new Dictionary<string ,ResponseFieldType> {
                                    { "CollectionsInfo", ResponseFieldType.ProfileCollectionsInfo }
                                }
                },
                {"UpdateIDFA", new Dictionary<string ,ResponseFieldType> {
                                }
                },
                {"UpdateDeviceData", new Dictionary<string ,ResponseFieldType> {
                                }
                },
                {"IncreasePrize", new Dictionary<string ,ResponseFieldType> {
                                    {"nextActivationTime", ResponseFieldType.Long },
                                    {"isActivated", ResponseFieldType.Bool }
                                }
                },
                {"ChangeName", new Dictionary<string ,ResponseFieldType> {
                                    {"success", ResponseFieldType.Bool }
                                }
                },
                {"GetReferralSlavesNumber", new Dictionary<string ,ResponseFieldType>()
                                {
                                   { "slaves", ResponseFieldType.Int },
                                }
                },
                {"ReferralCode", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"success", ResponseFieldType.Bool},
                                    {"error", ResponseFieldType.String}
                                }
                },
                {"PurchaseCompleted", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"success", ResponseFieldType.Bool},
                                    {"purchaseId", ResponseFieldType.String}
                                }
                },
                {"EvtInvite", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"PlayerId", ResponseFieldType.String},
                                    {"Info", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"SendInvite", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerId", ResponseFieldType.String},
                                    {"error", ResponseFieldType.String}
                                }
                },
                {"EvtInviteCancelled", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"PlayerId", ResponseFieldType.String},
                                    {"Info", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"CancelInvite", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerId", ResponseFieldType.String},
                                    {"error", ResponseFieldType.String}
                                }
                },
                {"EvtAcceptInvite", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"PlayerId", ResponseFieldType.String},
                                    {"Info", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"AcceptInvite", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerId", ResponseFieldType.String},
                                    {"error", ResponseFieldType.String}
                                }
                },
                {"EvtDeclineInvite", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"PlayerId", ResponseFieldType.String},
                                    {"Info", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"DeclineInvite", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerId", ResponseFieldType.String},
                                    {"error", ResponseFieldType.String}
                                }
                },
                {"EvtRemoveFriend", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"PlayerId", ResponseFieldType.String},
                                    {"Info", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"RemoveFriend", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerId", ResponseFieldType.String},
                                    {"error", ResponseFieldType.String}
                                }
                },
                {"GetSocialInfo", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"error", ResponseFieldType.String},
                                    {"social", ResponseFieldType.SocialFullInfo}
                                }
                },
                {"AcceptInviteBatch", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerIds", ResponseFieldType.StringArray}
                                }
                },
                {"SocialFriendAdded", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"playerId", ResponseFieldType.String},
                                    {"socialName", ResponseFieldType.String},
                                    {"avatar", ResponseFieldType.String},
                                }
                },
                {"DeclineInviteBatch", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerIds", ResponseFieldType.StringArray}
                                }
                },
                {"SendMessage", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"friendId", ResponseFieldType.String},
                                    {"chatId", ResponseFieldType.String},
                                    {"message", ResponseFieldType.SocialChatMessage}
                                }
                },
                {"EvtMessage", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"playerId", ResponseFieldType.String},
                                    {"chatId", ResponseFieldType.String},
                                    {"message", ResponseFieldType.SocialChatMessage},
                                    {"info", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"ChatHistory", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"chatId", ResponseFieldType.String},
                                    {"chat", ResponseFieldType.SocialChatHistory},
                                    {"error", ResponseFieldType.String}
                                }
                },
                {"MarkReadMessage", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerId", ResponseFieldType.String},
                                    {"chatId", ResponseFieldType.String},
                                    {"messageId", ResponseFieldType.String}
                                }
                },
                {"EvtMarkReadMessage", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"playerId", ResponseFieldType.String},
                                    {"chatId", ResponseFieldType.String},
                                    {"messageId", ResponseFieldType.String},
                                    {"playerInfo", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"DeleteChatHistory", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"chatId", ResponseFieldType.String},
                                    {"playerIds", ResponseFieldType.StringArray}
                                }
                },
                {"PlayerOnline", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"playerId", ResponseFieldType.String}
                                }
                },
                {"PlayerOffline", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"playerId", ResponseFieldType.String}
                                }
                },
                {"GetPlayerInfo", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool},
                                    {"playerId", ResponseFieldType.String},
                                    {"info", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"GetMutationId", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"success", ResponseFieldType.Bool}
                                }
                },
                {"FindByReferralCode", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"success", ResponseFieldType.Bool},
                                    {"playerIds", ResponseFieldType.StringArray}
                                }
                },
                {"EvtAddFriendForce", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"mid", ResponseFieldType.String},
                                    {"PlayerId", ResponseFieldType.String},
                                    {"Info", ResponseFieldType.SocialPlayerInfo}
                                }
                },
                {"GetPlayerProfile", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"success", ResponseFieldType.Bool},
                                    {"profile", ResponseFieldType.Profile}
                                }
                },
                {"UpdateOffers", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"Offers", ResponseFieldType.Offer}
                                }
                },
                // Invite:
                {"PlayerStatus", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"playerId", ResponseFieldType.String},
                                    {"status", ResponseFieldType.String}
                                }
                },
                {"RoomInviteResult", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"playerId", ResponseFieldType.String},
                                    {"roomId", ResponseFieldType.String},
                                    {"result", ResponseFieldType.String}
                                }
                },
                {"RoomInvite", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"from", ResponseFieldType.String},
                                    {"room", ResponseFieldType.Room},
                                    {"status", ResponseFieldType.String},
                                    {"chips", ResponseFieldType.Int}
                                }
                },
                {"RoomInviteCB", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"success", ResponseFieldType.Bool},
                                    {"playersId", ResponseFieldType.StringArray}
                                }
                },
                {"RoomInvitesStatus", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"roomId", ResponseFieldType.String},
                                    {"invites", ResponseFieldType.RoomInviteArray}
                                }
                },
                {"RoomInviteTimerStart", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"roomId", ResponseFieldType.String},
                                    {"time", ResponseFieldType.Long}
                                }
                },
                {"RoomInviteTimeOut", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"roomId", ResponseFieldType.String}
                                }
                },
                {"RoomInviteExpired", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"playerId", ResponseFieldType.String},
                                    {"roomId", ResponseFieldType.String},
                                    {"reason", ResponseFieldType.String}
                                }
                },
                {"FriendGroups", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"roomId", ResponseFieldType.String},
                                    {"groups", ResponseFieldType.FriendsGroupsDictionary}
                                }
                },
                {"MakeRoomPublic", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"roomId", ResponseFieldType.String}
                                }
                },
                {"GetKnownPlayersStatus", new Dictionary<string,ResponseFieldType>()
                                {
                                    {"success", ResponseFieldType.Bool},
                                    {"statuses", ResponseFieldType.PlayerStatusesArray}
                                }
                },
                // Authorization
                {"AuthError", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"error", ResponseFieldType.AuthError}
                                }
                },
                {"Authorization", new Dictionary<string, ResponseFieldType>()
                                {
                                    {"access", ResponseFieldType.String},
                                    {"refresh", ResponseFieldType.String},
                                    {"auth", ResponseFieldType.AuthProvidersInfo},
                                    {"isAlreadyRegistered", ResponseFieldType.Bool}
                                }
                },
                {"BindProvider", new Dictionary<string, ResponseFieldType>
                                {
                                    {"auth", ResponseFieldType.AuthProvidersInfo}
                                }
                },
                {"SwitchAccount", new Dictionary<string, ResponseFieldType>
                                {
                                    {"accounts", ResponseFieldType.SwitchAccountInfoList}
                                }
                }
            };
        }

        #region History

        /// <summary>
        /// Drops recorded replies from the front of the history while their GameIndex is at or
        /// below the given game number. It stops at the first newer entry, which works because
        /// entries are appended in arrival order while the game counter only grows between resets.
        /// For example, with tags 0,0,1,2 and gameIndex 1, the first three entries go and the entry
        /// tagged 2 stays.
        /// </summary>
        internal static void ClearHistory(int gameIndex) {
            lock (_resonseJsonHistoryLock) {
                LinkedListNode<JObject> current = _resonseJsonHistory.First;
                LinkedListNode<JObject> next;
                while (current != null) {
                    next = current.Next;
                    var value = current.Value;
                    // Every recorded entry carries a GameIndex, because ParseResponse sets it
                    // before appending. Only entries added some other way could lack it.
                    if (value["GameIndex"].ToInt() <= gameIndex) {
                        // The node under inspection is always the current head, because earlier
                        // nodes were removed in earlier passes. Removing the first node therefore
                        // removes exactly this node.
                        _resonseJsonHistory.RemoveFirst();
                    }
                    else {
                        // Stops at the first entry from a later game, so nothing after it is
                        // checked, even if an older tag appears further on.
                        break;
                    }

                    current = next;
                }
            }
        }
        /// <summary>
        /// Empties the whole history, whatever game the entries belong to.
        /// </summary>
        internal static void ClearHistory() {
            lock (_resonseJsonHistoryLock) {
                _resonseJsonHistory.Clear();
            }
        }

        /// <summary>
        /// Returns every recorded reply still in the history, in arrival order, as one JArray. The
        /// list is not changed. With no entries, the result is an empty array.
        /// </summary>
        public static JArray GetAllNotUsedHistory() {
            if (_resonseJsonHistory.Count == 0) return new JArray();
            var result = new JArray();

            lock (_resonseJsonHistoryLock) {
                if (_resonseJsonHistory.Count > 0)
                    foreach (var entery in _resonseJsonHistory)
                        result.Add(entery);
            }
            return result;
        }

        /// <summary>
        /// Scans the history from oldest to newest for the entry whose "Index" tag equals the given
        /// message number, and returns that entry. By default the entry is removed, so a second
        /// call with the same index returns null. Pass remove as false to look without consuming
        /// it.
        /// </summary>
        public static JToken GetHistory(int index, bool remove = true) {
            lock (_resonseJsonHistoryLock) {
                LinkedListNode<JObject> current = _resonseJsonHistory.First;
                LinkedListNode<JObject> next;
                while (current != null) {
                    next = current.Next;
                    var value = current.Value;
                    // Index tags come from the message counter, so at most one recorded entry
                    // matches a given number unless the history is filled again after the counter
                    // has restarted.
                    if (value["Index"].ToInt() == index) {
                        // The list node is removed before the entry is returned. The returned
                        // JObject is the stored object itself.
                        if (remove)
                            _resonseJsonHistory.Remove(current);
                        return value;
                    }

                    current = next;
                }
            }
            // Null means no recorded reply has this index: recording was off when it arrived, it
            // was already taken, or it was cleared.
            return null;
        }

        #endregion

        /// <summary>
        /// Builds the outgoing wire format {"MessageType": type, "MessageText": {key: value, ...}}
        /// as a string, using FastJsonConstructor instead of building a JObject tree. Parameters
        /// are written in the order given, and every value is written as a string, so numeric or
        /// boolean parameters must be formatted by the caller.
        /// </summary>
        public static string CreateMessage(string messageType, params KeyValuePair<string, string>[] messageParameters) {
            var message = FastJsonConstructor.Instance(true)
                   .Open(FastJsonConstructor.CloseOpen.Object)
                        .WriteProperty("MessageType", messageType)
                        .BeginProperty("MessageText")
                            .Open(FastJsonConstructor.CloseOpen.Object);
            // With no parameters, MessageText is written as an empty object, not left out.
            for (int i = 0; i < messageParameters.Length; i++) {
                var param = messageParameters[i];
                message.WriteProperty(param.Key, param.Value);
            }
            // The two Close calls match the two Open calls above: the first ends MessageText and
            // the second ends the outer object. Dropping one would leave the JSON unbalanced.
            var msg = message
                            .Close()
                        .Close()
                    .ToString();
            return msg;
        }

        /// <summary>
        /// Builds the same envelope shape as CreateMessage, but as a JObject, for callers that want
        /// to change it before sending. All parameter values are added as JSON strings.
        /// </summary>
        public static JObject CreateJObjectMessage(string messageType, params KeyValuePair<string, string>[] messageParameters) {
            var result = new JObject {
                {"MessageType", messageType}
            };

            var messageText = new JObject();
            foreach (var param in messageParameters) {
                // JObject.Add throws on a property name that is already present, so the same key
                // passed twice makes this method throw, whereas CreateMessage would write both.
                messageText.Add(param.Key, param.Value);
            }

            result.Add("MessageText", messageText);

            return result;
        }

        /// <summary>
        /// Serialises one move as compact JSON with the same property names that ParseActions reads
        /// back: ActionType, ZoneFrom, ZoneTo, ElementToMove, PlayerId and Round. The element goes
        /// through ElementExtensions.ToJson.
        /// </summary>
        public static string GetActionJson(ActionDescription action) {
            return new JObject
                        {
                            {"ActionType", action.ActionType},
                            {"ZoneFrom", action.ZoneFrom},
                            {"ZoneTo", action.ZoneTo},
                            {"ElementToMove", logic.ElementExtensions.ToJson(action.ElementToMove)},
                            {"PlayerId", action.PlayerId},
                            {"Round", action.Round}
                        }
            .ToString(Formatting.None);
        }

        /// <summary>
        /// Wraps a list of ids as a JSON array of strings, in list order.
        /// </summary>
        public static JArray GetIdsJArray(List<string> ids) {
            return GetJArray<string>(ids);
        }

        /// <summary>
        /// Converts a string sequence into a JSON array of string values.
        /// </summary>
        public static JArray GetJArray(IEnumerable<string> array) {
            return GetJArray<string>(array);
        }

        /// <summary>
        /// Converts an int sequence into a JSON array of numbers.
        /// </summary>
        public static JArray GetJArray(IEnumerable<int> array) {
            return GetJArray<int>(array);
        }

        /// <summary>
        /// Unlike the other overloads, each element is stored as the string its ToString returns,
        /// not as a nested object. The result is an array of strings.
        /// </summary>
        public static JArray GetJArray(IEnumerable<Element> elements) {
            var result = new JArray();
            foreach (var element in elements) {
                result.Add(element.ToString());
            }
            return result;
        }

        /// <summary>
        /// Shared loop for the typed overloads. Each item is passed to JArray.Add, which wraps it
        /// as a JSON value.
        /// </summary>
        private static JArray GetJArray<T>(IEnumerable<T> array) {
            var result = new JArray();
            foreach (var item in array) {
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Wraps chat text in a compact {"text": ...} object. This matches the "text" field that
        /// ParseChatMessage reads from a message body.
        /// </summary>
        public static string GetChatMessageJson(string messageText) {
            return new JObject {
                {"text" , messageText}
            }.ToString(Formatting.None);
        }

        /// <summary>
        /// Serialises a room filter as compact JSON. Each of the three collections becomes an array
        /// of its items in their existing order, and empty collections produce empty arrays.
        /// </summary>
        public static string GetFiltersJson(RoomFilter filter) {
            var playersCount = new JArray();
            foreach (var playerCount in filter.PlayersCount) {
                playersCount.Add(playerCount);
            }
            var cardsCount = new JArray();
            foreach (var cardCount in filter.CardsCount) {
                cardsCount.Add(cardCount);
            }
            var gameKinds = new JArray();
            foreach (var gameKind in filter.GameKinds) {
                gameKinds.Add(gameKind);
            }

            // The two league values are passed through unchanged next to the three arrays; the
            // server gets exactly these five properties.
            var result = new JObject {
                {"PlayersCount" , playersCount },
                {"CardsCount" ,  cardsCount},
                {"GameKinds" , gameKinds},
                {"PreviousLeague", filter.PreviousLeague},
                {"CurrentLeague", filter.CurrentLeague }
            }.ToString(Formatting.None);

            return result;
        }

        /// <summary>
        /// Serialises room settings for a create request. Only the player ids are sent, not the
        /// full player objects, and a room whose Players list is null simply sends an empty
        /// PlayersId array.
        /// </summary>
        public static string GetRoomJson(Room roomParameters, string league, bool isPrivate) {
            var playersId = new JArray();
            if (roomParameters.Players != null)
                foreach (var player in roomParameters.Players)
                    playersId.Add(player.Id);

            // Bet is sent as a string, while PlayersCount and CardsCount go as numbers. The league
            // and the privacy flag come from the arguments, not from the Room.
            return new JObject {
                {"PlayersCount", roomParameters.PlayersExpected},
                {"CardsCount", roomParameters.CardsCount},
                {"GameKind", roomParameters.GameKind},
                {"Bet", roomParameters.Bet.ToString()},
                {"PlayersId", playersId},
                {"League", league},
                {"IsPrivate", isPrivate}
            }.ToString(Formatting.None);
        }

        /// <summary>
        /// Serialises a hand-arranged deal as compact JSON. The per-player cards and roles become
        /// string arrays in their existing order, which keeps each entry lined up with its position
        /// on the server side.
        /// </summary>
        public static string GetManualSetupJson(ManualSetupData data) {
            var playersCards = new JArray();
            foreach (string playersCard in data.PlayersCards) {
                playersCards.Add(playersCard);
            }
            var playersRoles = new JArray();
            foreach (string role in data.PlayersRoles) {
                playersRoles.Add(role);
            }

            return new JObject {
                {"DeckCards", data.DeckCards},
                {"TrumpCard", data.TrumpCard},
                {"PlayersCards", playersCards},
                {"PlayersRoles", playersRoles}
            }.ToString(Formatting.None);
        }

        /// <summary>
        /// Serialises device details as compact JSON. The property names mix camelCase and
        /// PascalCase, so each key must stay exactly as written for the receiving side to find it.
        /// </summary>
        public static string GetDeviceDataJson(DeviceData data) {
            return new JObject {
                {"deviceModel", data.DeviceModel},
                {"localIp", data.LocalIp},
                {"longitude", data.Longitude},
                {"latitude", data.Latitude},
                {"screenHeight", data.ScreenHeight},
                {"screenWidth", data.ScreenWidth},
                {"OSVerison", data.OSVerison},
                {"AppVersion", data.AppVersion},
                {"UpdatedTime", data.UpdatedTime}
            }.ToString(Formatting.None);
        }

        /// <summary>
        /// Makes a log-ready copy of a message in which every property named access or refresh, at
        /// any depth and in any letter case, has its value replaced by "***". A null message gives
        /// an empty string.
        /// </summary>
        private static string ToLogString(JToken message) {
            if (message == null)
                return string.Empty;
            // The masking is done on a deep clone, so the live message that goes on to parsing and
            // into the Response keeps its real tokens.
            var copy = message.DeepClone();
            // The properties are collected into a list first, because assigning a new value
            // changes the tree that Descendants is walking. A value that is not a container, such
            // as a bare JValue, has no properties and is logged as it is.
            foreach (var property in (copy as JContainer)?.Descendants().OfType<JProperty>().ToList() ?? new List<JProperty>()) {
                if (string.Equals(property.Name, "access", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(property.Name, "refresh", StringComparison.OrdinalIgnoreCase))
                    property.Value = "***";
            }
            return copy.ToString();
        }

        /// <summary>
        /// Converts one server reply into a Response and returns null if it cannot. It records the
        /// reply if a game recording is active, looks up the MessageType in the response table, and
        /// converts each known non-null field into the context dictionary. Any failure in that
        /// step, or an unknown MessageType, is logged, reported to GameRecorder.CriticalError, and
        /// turned into null. Callers must therefore check the result for null.
        /// </summary>
        public static Response ParseResponse(JToken message) {
            // With extended logs on, every incoming reply is sent to the remote logger with its
            // tokens masked, before any parsing.
            if (PlayerData.UseExtendedLogs) {
                RemoteLogger.Instance.LogMessage("extended_client_log", ToLogString(message));
            }

            // These steps run before the try block. A message that is not a JObject fails this
            // cast and the exception reaches the caller, without the logging and CriticalError
            // handling below.
            var obj = (JObject)message;

            var MessageType = obj["MessageType"].ToFastString();
            // The counter is bumped for every reply, recorded or not, so the recorded Index values
            // can have gaps. For example, if replies 1 to 3 arrive before recording starts, the
            // first recorded entry has Index 4.
            int index = _indexMessage = _indexMessage + 1;
            // Replies go into the history only when the current session is being recorded or the
            // next game is set to be recorded.
            if ((GameRecorder.IsRecordSession || GameRecorder.RecordNextGame)) {
                // The counter is raised before this reply is tagged, so a GameEnded reply carries
                // the new game number. For example, starting at 0, that game's replies are tagged
                // 0 while its GameEnded reply is tagged 1, along with what follows it.
                if (MessageType == "GameEnded") {
                    _gameIndex++;
                }
                // The tags are written onto the reply's top-level object, next to MessageType, so
                // they never show up among the MessageText fields parsed below.
                obj["Index"] = index;
                obj["GameIndex"] = _gameIndex;
                lock (_resonseJsonHistoryLock) {
                    _resonseJsonHistory.AddLast(obj);
                }
            }

            // From here on, any exception is caught, logged with the masked message, and ends in
            // CriticalError and a null result.
            try {
                // An unknown MessageType skips the field loop and falls through to the error log
                // below, so it is handled like a parse failure.
                if (_responseMap.ContainsKey(MessageType)) {
                    var msgMap = _responseMap[MessageType];
                    // The context holds at most one entry per mapped field, so the map size is
                    // used as its starting capacity.
                    var msgContext = new Dictionary<string, object>(msgMap.Count);

                    // MessageText must be an object. Each child is cast to a property, and a
                    // non-object MessageText throws into the generic handler.
                    foreach (var field in (IEnumerable<JToken>)obj["MessageText"]) {
                        var prop = (JProperty)field;
                        var name = prop.Name;

                        // Fields that are not in the map for this message type are ignored, so the
                        // server can add fields without breaking older clients.
                        if (!msgMap.ContainsKey(name)) {
                            continue;
                        }
                        // A field that is null or has no value is logged locally, and remotely
                        // when the remote logger is ready, and then left out of the context.
                        // Consumers must therefore handle a missing key, not a key with a null
                        // value.
                        if (!prop.HasValues || prop.Value.Type == JTokenType.Null) {
                            var error = string.Format("Message: \"{0}\" have null property: \"{1}\"", MessageType, prop.Path);
                            if (RemoteLogger.IsInitialized)
                                RemoteLogger.Instance.LogMessage("json_parse_warning", error);
                            UnityEngine.Debug.LogError(error);
                            continue;
                        }

                        // Converts the raw value by the declared field type. Each case adds
                        // exactly one context entry under the field's own name.
                        switch (msgMap[name]) {
                            case ResponseFieldType.Bool:
                                msgContext.Add(name, prop.Value.ToBool());
                                break;
                            case ResponseFieldType.Int:
                                msgContext.Add(name, prop.Value.ToInt());
                                break;
                            case ResponseFieldType.Long:
                                msgContext.Add(name, prop.Value.ToLong());
                                break;
                            case ResponseFieldType.Double:
                                msgContext.Add(name, prop.Value.ToDouble());
                                break;
                            case ResponseFieldType.String:
                                msgContext.Add(name, prop.Value.SelfToString());
                                break;
                            case ResponseFieldType.Configs:
                                msgContext.Add(name, ParseConfig(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.Statistics:
                                msgContext.Add(name, ParseStatistics(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.Room:
                                // ParseRoom returns null for a room it rejects, so a Room entry
                                // can exist in the context with a null value.
                                msgContext.Add(name, ParseRoom(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.RoomsArray:
                                msgContext.Add(name, ParseRooms(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.Zone:
                                msgContext.Add(name, ParseZone(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.ZonesArray:
                                msgContext.Add(name, ParseZones(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.Player:
                                msgContext.Add(name, ParsePlayer(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.PlayersArray:
                                msgContext.Add(name, ParsePlayers(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.Element:
                                msgContext.Add(name, ParseElement(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.ActionsArray:
                                msgContext.Add(name, ParseActions(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.FinishedPlayer:
                                msgContext.Add(name, ParseFinishedPlayerInfo(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.FinishedPlayersInfo:
                                msgContext.Add(name, ParseFinishedPlayersInfo(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.PlayersTimeArray:
                                msgContext.Add(name, ParsePlayersTime(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.OrderedElementsArray:
                                msgContext.Add(name, ParseOrderedElements(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.GameDataState:
                                msgContext.Add(name, ParseGameDataState(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.StringArray:
                                // A StringArray field becomes a string array in the original
                                // element order.
                                msgContext.Add(name, prop.Value.CastTo<JArray>().ToArrayString());
                                break;
                            case ResponseFieldType.StringsDictionary:
                                msgContext.Add(name, ParseStringsDictionary(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.PlayersRaitingArray:
                                msgContext.Add(name, ParsePlayersRaiting(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.LadderRainitgGroups:
                                msgContext.Add(name, ParseLadderState(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.Notices:
                                msgContext.Add(name, ParseNotices(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.ServerNotifications:
                                msgContext.Add(name, ParseNotifications(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.OpenedItemsPieces:
                                msgContext.Add(name, ParseOpenParts(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.ProfileCollectionsInfo:
                                // Unlike its neighbours, this case passes the raw token;
                                // ParseProfileCollectionsInfo does its own type checks.
                                msgContext.Add(name, ParseProfileCollectionsInfo(prop.Value));
                                break;
                            case ResponseFieldType.NewChests:
                                msgContext.Add(name, ParsNewChests(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.ReferralData:
                                msgContext.Add(name, ParseReferralData(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.SocialPlayerInfo:
                                msgContext.Add(name, ParsSocialPlayerInfo(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.SocialFullInfo:
                                msgContext.Add(name, ParsSocialFullInfo(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.SocialChatMessage:
                                msgContext.Add(name, ParseChatMessage(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.SocialChatHistory:
                                msgContext.Add(name, ParseChatHistory(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.Profile:
                                msgContext.Add(name, ParseProfilePlayer(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.Offer:
                                msgContext.Add(name, ParseOffers(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.RoomInviteArray:
                                msgContext.Add(name, ParseRoomInvites(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.FriendsGroupsDictionary:
                                msgContext.Add(name, ParseFriendsGroupsDictionary(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.PlayerStatusesArray:
                                msgContext.Add(name, ParsePlayerStatusesArray(prop.Value.CastTo<JArray>()));
                                break;
                            case ResponseFieldType.AuthProvidersInfo:
                                msgContext.Add(name, ParseAuthProvidersInfo(prop.Value.CastTo<JObject>()));
                                break;
                            case ResponseFieldType.AuthError:
                                // The auth error comes as a bare string code and is mapped to the
                                // enum by ParseAuthError.
                                msgContext.Add(name, ParseAuthError(prop.Value.ToFastString()));
                                break;
                            case ResponseFieldType.SwitchAccountInfoList:
                                msgContext.Add(name, ParseSwitchAccountInfoList(prop.Value.CastTo<JArray>()));
                                break;
                            // Reached only for a value that is not a member of ResponseFieldType,
                            // because every member has a case above.
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    // The Response keeps the running index, the type, the parsed fields and the
                    // original token, which carries the recording tags if they were added.
                    return new Response(index, MessageType, msgContext, message);
                }
                // Logs an unknown message type with its masked body, and then falls through to the
                // same CriticalError and null return as a failed parse.
                SyrinoLogger.LogError("No response map for " + MessageType + "; message: " + ToLogString(message));
            }
            catch (ParsePlayerException e) {
                // The handlers are listed from most to least specific, so player and room failures
                // reach the remote log under their own event names and everything else uses the
                // generic one.
                SyrinoLogger.LogError(e.ToString());
                RemoteLogger.Instance.LogMessage("parse_player_error", e.Message + "; " + ToLogString(message));
            }
            catch (ParseRoomException e) {
                SyrinoLogger.LogError(e.ToString());
                RemoteLogger.Instance.LogMessage("parse_room_error", e.Message + "; " + ToLogString(message));
            }
            catch (Exception e) {
                SyrinoLogger.LogError(e.ToString());
                RemoteLogger.Instance.LogMessage("response_parse_message_error", e.Message + "; " + ToLogString(message));
            }
            // Every path that gets here, whether an unknown type or a caught exception, notifies
            // the recorder and returns null.
            GameRecorder.CriticalError("Json parser error");
            return null;
        }

        /// <summary>
        /// Builds a player's profile card. Id and referral code fall back to empty strings and VIP
        /// to false. The ladder object and its league, score and rank are read without fallbacks,
        /// so a profile with no "ladder" fails, and that failure ends the whole reply in
        /// ParseResponse.
        /// </summary>
        private static ProfileUserInfo ParseProfilePlayer(JObject profile) {
            var id = profile["id"].ToFastString(string.Empty);
            // The fallback name here is a fixed literal, whereas the other player parsers use the
            // translated DEFAULT_PLAYER_NAME resource.
            var name = profile["name"].ToFastString("Игрок");
            var referral = profile["refcode"].ToFastString(string.Empty);
            var vip = profile["vip"].ToBool(false);
            var avatars = ParseStringsDictionary(profile["avatars"].CastTo<JObject>());
            var selectedItems = ParseStringsDictionary(profile["selectedItems"].CastTo<JObject>());
            // Ladder data is read from a nested object, in contrast to the flat LadderLeagueIndex
            // and LadderRank fields used elsewhere.
            var ladder = profile["ladder"];
            var league = ladder["league"].ToFastString();
            var score = ladder["score"].ToLong();
            var rank = ladder["rank"].ToInt();
            var stat = ParseStatistics(profile["statistics"].CastTo<JObject>());

            return new ProfileUserInfo(
                id,
                vip,
                name,
                referral,
                league,
                score,
                rank,
                avatars,
                selectedItems,
                stat);
        }

        /// <summary>
        /// Copies only the referral keys that are present, converting "slaves" to int and "code"
        /// and "master" to strings. A consumer must test for each key; an empty JSON object gives
        /// an empty dictionary.
        /// </summary>
        private static object ParseReferralData(JObject data) {
            var result = new Dictionary<string, object>();
            var slaves = data["slaves"];
            if (slaves != null)
                result["slaves"] = slaves.ToInt();
            var referralCode = data["code"];
            if (referralCode != null)
                result["code"] = referralCode.SelfToString();
            var master = data["master"];
            if (master != null)
                result["master"] = master.SelfToString();
            return result;
        }

        /// <summary>
        /// Builds notification objects in array order, with the "data" token passed through
        /// unparsed for each notification type to read. A null array gives null, and an empty one
        /// gives an empty array.
        /// </summary>
        private static Services.ServerNotifications.ServerNotification[] ParseNotifications(JArray notifications) {
            if (notifications == null)
                return null;
            if (notifications.Count == 0)
                return new Services.ServerNotifications.ServerNotification[0];

            var result = new Services.ServerNotifications.ServerNotification[notifications.Count];
            for (int i = 0; i < notifications.Count; i++) {
                var jnotification = notifications[i];
                result[i] = new Services.ServerNotifications.ServerNotification(
                    jnotification["noteId"].ToFastString(),
                    jnotification["type"].ToFastString(),
                    jnotification["created"].ToLong(),
                    jnotification["data"]
                    );
            }
            return result;
        }

        /// <summary>
        /// Builds one ladder group per array entry, in order. Each group's reward is built straight
        /// from its "reward" object and its players from ParseLadderRaitingPlayers.
        /// </summary>
        private static Services.Ladder.UsersGroup[] ParseLadderState(JArray parse) {
            var rgs = new Services.Ladder.UsersGroup[parse.Count];
            for (int i = 0; i < parse.Count; i++) {
                var jrg = parse[i];
                try {
                    // groupType is converted with SelfToString, and the counts and percentage are
                    // converted to ints.
                    rgs[i] = new Services.Ladder.UsersGroup(
                        jrg["groupType"].SelfToString(),
                        jrg["playersNumber"].ToInt(),
                        jrg["playersPercent"].ToInt(),
                        new Services.Rewards.RewardObject(jrg["reward"].CastTo<JObject>()),
                        ParseLadderRaitingPlayers(jrg["players"].CastTo<JArray>())
                        );
                }
                catch {
                    throw;
                }
            }
            return rgs;
        }

        /// <summary>
        /// Builds the ranked players of one ladder group, in array order. Names fall back through
        /// GetName; score is a long and rank an int.
        /// </summary>
        private static Services.Ladder.RaitingPlayer[] ParseLadderRaitingPlayers(JArray players) {
            var rps = new Services.Ladder.RaitingPlayer[players.Count];
            for (int i = 0; i < players.Count; i++) {
                var jplayer = players[i];
                // Each player's avatar object is copied into a plain string dictionary, keyed the
                // same way. The "avatars" object is read without a null check.
                var javatars = jplayer["avatars"].CastTo<JObject>();
                var avacol = new Dictionary<string, string>(javatars.Count);
                foreach (var item in javatars) {
                    avacol[item.Key] = item.Value.ToFastString();
                }
                rps[i] = new Services.Ladder.RaitingPlayer(
                    jplayer["id"].ToFastString(),
                    GetName(jplayer["name"]),
                    jplayer["score"].ToLong(),
                    jplayer["rank"].ToInt(),
                    avacol
                    );
            }
            return rps;
        }

        /// <summary>
        /// Turns the notice array into a list of strings in the same order, sized to the array.
        /// </summary>
        private static List<string> ParseNotices(JArray noticesJArray) {
            var notices = new List<string>(noticesJArray.Count);
            foreach (var notice in noticesJArray) {
                notices.Add(notice.ToFastString());
            }
            return notices;
        }

        /// <summary>
        /// Builds leaderboard users in array order. Score is kept as a string, unlike the ladder
        /// parser, which reads it as a long.
        /// </summary>
        private static User[] ParsePlayersRaiting(JArray parse) {
            var result = new User[parse.Count];
            for (int i = 0; i < result.Length; i++) {
                var user = parse[i];
                string avatar = null;
                // Only the 256x256 avatar is taken. If Avatars or that size is missing, the user
                // gets a null avatar.
                if (user["Avatars"] != null)
                    if (user["Avatars"]["256x256"] != null)
                        avatar = user["Avatars"]["256x256"].ToFastString();
                result[i] = new User(
                    user["Id"].ToFastString(),
                    GetName(user["Name"]),
                    avatar,
                    user["Rank"].ToInt(),
                    user["Score"].ToFastString()
                    );
            }
            return result;
        }

        /// <summary>
        /// Uses the translated default name only when the property is absent. An explicit JSON null
        /// is a token, not a C# null, so it goes on to ToFastString.
        /// </summary>
        private static string GetName(JToken token) {
            return token == null ? ResourcesService.Translate("DEFAULT_PLAYER_NAME") : token.ToFastString();
        }

        /// <summary>
        /// Keeps each config section as its raw JSON array, keyed by section name. Every value must
        /// convert to an array, or the section key is logged and the exception is rethrown, so one
        /// bad section fails the whole LoadConfig reply.
        /// </summary>
        private static Dictionary<string, JArray> ParseConfig(JObject configJson) {
            var configDict = new Dictionary<string, JArray>();

            foreach (var member in configJson) {
                try {
                    var json = member.Value.CastTo<JArray>();
                    configDict.Add(member.Key, json);
                }
                catch (Exception) {
                    // Rethrowing after logging lets ParseResponse's generic handler report the
                    // failure and return null, instead of returning a partial config.
                    RemoteLogger.Instance.LogMessage("config_parse_exception", "Error while parse key: " + member.Key);
                    throw;
                }
            }
            return configDict;
        }

        /// <summary>
        /// Reads game statistics that may use either PascalCase or camelCase keys. The presence of
        /// Games or games picks which set is read; if neither is present, all four counts are zero.
        /// </summary>
        private static Statistics ParseStatistics(JObject json) {
            var result = new Statistics(0, 0, 0, 0);
            if (json["Games"] != null)
                result = new Statistics(json["Games"].ToInt(), json["Wins"].ToInt(), json["Loses"].ToInt(), json["MoneyWin"].ToLong());
            // This check runs second, so when both spellings are present the camelCase values
            // replace the PascalCase ones.
            if (json["games"] != null)
                result = new Statistics(json["games"].ToInt(), json["wins"].ToInt(), json["loses"].ToInt(), json["moneyWin"].ToLong());
            UnityEngine.Debug.LogFormat("JsonParser::ParseStatistics; JObject: {0}; Parsed object: {1}", json.ToString(), result.ToString());
            return result;
        }

        /// <summary>
        /// Parses each room in turn and drops the ones ParseRoom rejects, so the list can be
        /// shorter than the array.
        /// </summary>
        private static List<Room> ParseRooms(JArray roomsJArray) {
            var result = new List<Room>();
            foreach (var roomJToken in roomsJArray) {
                var room = ParseRoom(roomJToken.CastTo<JObject>());
                if (room != null) {
                    result.Add(room);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a room or returns null, and never throws: bad player data or any other exception
        /// is logged locally and turned into null. Callers such as ParseRooms rely on the null to
        /// skip the room.
        /// </summary>
        private static Room ParseRoom(JToken roomJObject) {
            try {
                // PlayersExpected, CardsCount and Bet are required. Without them the raw room is
                // sent to the remote logger and rejected. Id and GameKind are read without such a
                // check.
                if (roomJObject["PlayersExpected"] == null || roomJObject["CardsCount"] == null || roomJObject["Bet"] == null) {
                    RemoteLogger.Instance.LogMessage("room_json_error", "Invalid room: " + roomJObject.ToString(Formatting.None));
                    return null;
                }
                var result = new Room(roomJObject["Id"].ToFastString()) {
                    PlayersExpected = roomJObject["PlayersExpected"].ToInt(),
                    CardsCount = roomJObject["CardsCount"].ToInt(),
                    GameKind = roomJObject["GameKind"].ToFastString(),
                    Bet = roomJObject["Bet"].ToInt(),
                    Players = new List<Player>()
                };

                if (roomJObject["Players"] != null) {
                    var playersJObject = roomJObject["Players"].CastTo<JArray>();
                    foreach (var player in playersJObject) {
                        var playerJObject = player.CastTo<JObject>();
                        // An empty or non-object player entry throws here, and the handler below
                        // turns that into a null for the whole room, so one bad player discards
                        // its room.
                        if (playerJObject == null || !playerJObject.HasValues) throw new Exception("Player with empty data.");
                        var newPlayer = ParsePlayer(playerJObject);
                        if (newPlayer != null) {
                            result.Players.Add(newPlayer);
                        }
                    }
                }

                // Both flags default to false when the property is absent.
                result.IsHiddenByServer = roomJObject["IsHidden"] != null && roomJObject["IsHidden"].ToBool();
                result.IsPrivate = roomJObject["IsPrivate"] != null && roomJObject["IsPrivate"].ToBool();

                return result;
            }
            catch (ParsePlayerException) {
                // ParsePlayer reports failures as ParsePlayerException; inside this method they
                // are only logged locally, not rethrown.
                SyrinoLogger.LogError("Parse player error");
            }
            catch (Exception) {
                SyrinoLogger.LogError("Parse room error");
            }

            // Reached only from the two handlers above.
            return null;
        }

        /// <summary>
        /// Parses each player in order into the game's own list type. Any player failure throws
        /// ParsePlayerException out of this method to the caller.
        /// </summary>
        private static logic.List<Player> ParsePlayers(JArray playersJson) {
            var result = new logic.List<Player>();
            foreach (var playerJson in playersJson) {
                var player = ParsePlayer(playerJson.CastTo<JObject>());
                if (player != null) {
                    result.Add(player);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a player from its JSON. Only Id is read without a presence check; every other
        /// field is optional and is applied only when present. Roles, zones, avatars and selected
        /// items are added to collections already on the new Player. Any exception is rethrown as
        /// ParsePlayerException carrying only the original message.
        /// </summary>
        private static Player ParsePlayer(JObject playerJObject) {
            try {
                // Without a Name, the player gets the translated default name.
                var name = ResourcesService.Translate("DEFAULT_PLAYER_NAME");
                if (playerJObject["Name"] != null) {
                    name = playerJObject["Name"].ToFastString();
                }

                var result = new Player(playerJObject["Id"].ToFastString(), name);

                if (playerJObject["GameId"] != null) {
                    result.GameId = playerJObject["GameId"].ToFastString();
                }

                if (playerJObject["State"] != null) {
                    result.State = playerJObject["State"].ToFastString();
                }

                // Roles keep their array order; a missing Roles array adds none.
                var roles = playerJObject["Roles"].CastTo<JArray>();
                if (roles != null) {
                    foreach (var role in roles) {
                        result.Roles.Add(role.ToFastString());
                    }
                }

                // The zone map keeps the server's keys and stores each value as a string.
                var zones = playerJObject["Zones"].CastTo<JObject>();
                if (zones != null) {
                    foreach (var zone in zones) {
                        result.Zones.Add(zone.Key, zone.Value.ToFastString());
                    }
                }
                var avatars = playerJObject["Avatars"].CastTo<JObject>();
                if (avatars != null) {
                    var avatarDictionary = ParseStringsDictionary(avatars);
                    foreach (var avatar in avatarDictionary) {
                        result.Avatars.Add(avatar.Key, avatar.Value);
                    }
                }
                if (playerJObject["RoomIndex"] != null) {
                    result.RoomIndex = playerJObject["RoomIndex"].ToInt();
                }

                if (playerJObject["TimeLeft"] != null) {
                    var time = playerJObject["TimeLeft"].ToDouble();
                    // The remaining seconds are rounded down: 12.7 becomes 12, and -0.5 becomes
                    // -1.
                    result.TimeLeft = Math.Floor(time);
                }

                if (playerJObject["LadderLeagueIndex"] != null) {
                    result.LadderLeagueIndex = playerJObject["LadderLeagueIndex"].ToInt();
                }

                if (playerJObject["LadderRank"] != null) {
                    result.LadderRank = playerJObject["LadderRank"].ToInt();
                }

                if (playerJObject["Level"] != null) {
                    result.Level = playerJObject["Level"].ToInt();
                }

                var selectedItems = playerJObject["SelectedItems"].CastTo<JObject>();
                if (selectedItems != null) {
                    var selected = ParseStringsDictionary(selectedItems);
                    foreach (var selectedItem in selected) {
                        result.SelectedItems.Add(selectedItem.Key, selectedItem.Value);
                    }
                }

                return result;
            }
            catch (Exception ex) {
                // Only the message text is kept, not the original exception, so a stack trace from
                // the log points here.
                throw new ParsePlayerException(ex.Message);
            }
        }

        /// <summary>
        /// Parses every zone, in order. Each zone starts with no elements; ParseGameDataState fills
        /// them in later.
        /// </summary>
        private static logic.List<Zone> ParseZones(JArray zonesJson) {
            var result = new logic.List<Zone>();
            foreach (var zoneJToken in zonesJson) {
                result.Add(ParseZone(zoneJToken.CastTo<JObject>()));
            }
            return result;
        }

        /// <summary>
        /// A zone takes just its name, element type and visibility setting, each stored as a
        /// string.
        /// </summary>
        private static Zone ParseZone(JObject zoneJObject) {
            var result = new Zone {
                Name = zoneJObject["Name"].ToFastString(),
                ElementType = zoneJObject["ElementType"].ToFastString(),
                ElementsVisibility = zoneJObject["ElementsVisibility"].ToFastString()
            };
            return result;
        }

        /// <summary>
        /// Parses a zone's element array, in order.
        /// </summary>
        private static List<Element> ParseElements(JArray elementsJson) {
            var result = new List<Element>();
            foreach (var elementJToken in elementsJson) {
                result.Add(ParseElement(elementJToken.CastTo<JObject>()));
            }
            return result;
        }

        /// <summary>
        /// Copies every property of the element object into a string-to-string parameter map. A
        /// null object gives an element with no parameters, which ParseActions reads as "no
        /// element".
        /// </summary>
        private static Element ParseElement(JObject elementJson) {
            var parameters = new logic.Dictionary<string, string>();
            if (elementJson != null) {
                foreach (var value in elementJson) {
                    parameters.Add(value.Key, value.Value.ToFastString());
                }
            }
            return new Element(parameters);
        }

        /// <summary>
        /// Rebuilds a move list in order. Round defaults to 0 when missing.
        /// </summary>
        private static logic.List<ActionDescription> ParseActions(JArray actionsJArray) {
            var result = new logic.List<ActionDescription>();
            foreach (var actionJToken in actionsJArray) {
                var element = ParseElement(actionJToken["ElementToMove"].CastTo<JObject>());
                var round = 0;
                if (actionJToken["Round"] != null) {
                    round = actionJToken["Round"].ToInt();
                }
                // An element with no parameters, from a missing or empty ElementToMove, selects
                // the form without an element, and ZoneFrom and ZoneTo are then ignored. Otherwise
                // both zones are read.
                var action = element.Parameters.Count == 0 ?
                    ActionDescription.InstanceWithoutElement(
                        actionJToken["ActionType"].SelfToString(),
                        actionJToken["PlayerId"].SelfToString(),
                        round)
                    :
                    ActionDescription.InstanceWithElement(
                        actionJToken["ActionType"].SelfToString(),
                        element,
                        actionJToken["ZoneFrom"].SelfToString(),
                        actionJToken["ZoneTo"].SelfToString(),
                        actionJToken["PlayerId"].SelfToString(),
                        round);
                result.Add(action);
            }
            return result;
        }

        /// <summary>
        /// Parses every finishing-player entry, in array order.
        /// </summary>
        private static logic.List<FinishedPlayerInfo> ParseFinishedPlayersInfo(JArray playersInfoJArray) {
            var result = new logic.List<FinishedPlayerInfo>();
            foreach (var playerJToken in playersInfoJArray) {
                result.Add(ParseFinishedPlayerInfo(playerJToken.CastTo<JObject>()));
            }
            return result;
        }

        /// <summary>
        /// Builds one player's final result. Avatars and Name are optional, with the name falling
        /// back to the translated default; Position, Id, Prize and all the ladder fields are read
        /// directly.
        /// </summary>
        private static FinishedPlayerInfo ParseFinishedPlayerInfo(JObject playerJObject) {
            var avatars = new logic.Dictionary<string, string>();
            var avatarsJson = playerJObject["Avatars"].CastTo<JObject>();
            if (avatarsJson != null) {
                var avatarsList = ParseStringsDictionary(avatarsJson);
                foreach (var avatar in avatarsList) {
                    avatars.Add(avatar.Key, avatar.Value);
                }
            }
            var playerName = ResourcesService.Translate("DEFAULT_PLAYER_NAME");
            if (playerJObject["Name"] != null) {
                playerName = playerJObject["Name"].SelfToString();
            }
            // Prize stays a string. The ladder scores and ranks are ints, and LadderProcess and
            // LadderSuccess are booleans.
            var result = new FinishedPlayerInfo(playerJObject["Position"].ToInt(), playerName, playerJObject["Id"].SelfToString(), avatars) {
                Prize = playerJObject["Prize"].SelfToString(),
                LadderScore = playerJObject["LadderScore"].ToInt(),
                LadderDelta = playerJObject["LadderDelta"].ToInt(),
                LadderPrevRank = playerJObject["LadderPrevRank"].ToInt(),
                LadderRank = playerJObject["LadderRank"].ToInt(),
                LadderProcess = playerJObject["LadderProcess"].ToBool(),
                LadderSuccess = playerJObject["LadderSuccess"].ToBool()
            };
            return result;
        }

        /// <summary>
        /// Pairs each player id with an integer time, in array order.
        /// </summary>
        private static List<PlayerTime> ParsePlayersTime(JArray playersTimeJArray) {
            var result = new List<PlayerTime>();
            foreach (var playerTimeJToken in playersTimeJArray) {
                result.Add(new PlayerTime(playerTimeJToken["PlayerId"].ToFastString(), playerTimeJToken["Time"].ToInt()));
            }
            return result;
        }

        /// <summary>
        /// Places each element at the position given by its Index, inserting into a list that grows
        /// as it goes. An index must be at most the number of elements already placed, or Insert
        /// throws. For example, indices 0, 1, 0 give the order third, first, second.
        /// </summary>
        private static List<Element> ParseOrderedElements(JArray elementsJArray) {
            var result = new List<Element>();
            foreach (var elementJToken in elementsJArray) {
                var element = ParseElement(elementJToken["Element"].CastTo<JObject>());
                var index = elementJToken["Index"].ToInt();
                result.Insert(index, element);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds a full game snapshot. Scalar fields, zones, subzones and players come first.
        /// Then the actions, the elements grouped per zone, and the per-player timeout and
        /// last-action maps are added. The zone, subzone, player and NeedToStartTimeout arrays are
        /// read without fallbacks; Actions, Elements and LastPlayersAction may be missing.
        /// </summary>
        private static GameDataState ParseGameDataState(JObject stateJson) {
            var result = new GameDataState(stateJson["GameId"].SelfToString()) {
                Trump = stateJson["Trump"].ToFastString(),
                GameKind = stateJson["GameKind"].ToFastString(),
                CurrentRound = stateJson["Round"].ToInt(),
                Bet = stateJson["Bet"].ToInt(),
                Zones = ParseZones(stateJson["Zones"].CastTo<JArray>()),
                Players = ParsePlayers(stateJson["Players"].CastTo<JArray>()),
                TurnTimerTimeLeft = stateJson["TimeLeft"].ToInt(),
                TurnTimeout = stateJson["TurnTimeout"].ToInt(),
                TableSubzones = ParseZones(stateJson["TableSubzones"].CastTo<JArray>()),
                NeedToStartTimeout = new logic.Dictionary<string, bool>(),
                LastPlayersAction = new logic.Dictionary<string, string>(),
                CardsCount = stateJson["CardsCount"].ToInt(),
                PlayersCount = stateJson["PlayersCount"].ToInt()
            };
            // A missing Actions array is treated as empty, so the state always has an action list.
            var actions = stateJson["Actions"].CastTo<JArray>() ?? new JArray();
            result.Actions = ParseActions(actions);
            SyrinoLogger.Log("Actions count: " + result.Actions.Count);
            var elements = stateJson["Elements"].CastTo<JArray>() ?? new JArray();
            var zonesElements = new Dictionary<string, List<Element>>();
            // Elements arrive grouped as {ZoneName, Elements}. Each group is keyed by zone name,
            // and a repeated ZoneName throws on Add.
            if (elements.Count > 0) {
                foreach (var itemJToken in elements) {
                    var item = itemJToken.CastTo<JObject>();
                    zonesElements.Add(item["ZoneName"].ToFastString(), ParseElements(item["Elements"].CastTo<JArray>()));
                }
            }
            // Elements are matched to zones and subzones by name. A zone with no group stays
            // empty, and a group whose name matches neither is dropped.
            foreach (var zone in result.Zones) {
                if (zonesElements.ContainsKey(zone.Name))
                    zone.Elements.AddRange(zonesElements[zone.Name]);
            }
            foreach (var subzone in result.TableSubzones) {
                if (zonesElements.ContainsKey(subzone.Name))
                    subzone.Elements.AddRange(zonesElements[subzone.Name]);
            }

            // Each entry maps a player id to whether their turn timer should start.
            var needToStart = stateJson["NeedToStartTimeout"].CastTo<JArray>();
            foreach (var obj in needToStart) {
                var timeout = obj.CastTo<JObject>();
                result.NeedToStartTimeout.Add(timeout["PlayerId"].ToFastString(), timeout["NeedToStart"].ToBool());
            }

            // Last actions are optional; when present, each player id maps to a string action.
            var lastActions = stateJson["LastPlayersAction"].CastTo<JArray>();
            if (lastActions != null)
                foreach (var last in lastActions) {
                    var action = last.CastTo<JObject>();
                    result.LastPlayersAction.Add(action["PlayerId"].ToFastString(), action["LastAction"].ToFastString());
                }

            return result;
        }

        /// <summary>
        /// Copies a flat JSON object into a string dictionary, converting each value to a string. A
        /// null object gives an empty dictionary, so callers never get null.
        /// </summary>
        private static Dictionary<string, string> ParseStringsDictionary(JObject rawJson) {
            if (rawJson != null) {
                var dictionary = new Dictionary<string, string>(rawJson.Count);
                foreach (var pair in rawJson) {
                    dictionary.Add(pair.Key, pair.Value.ToFastString());
                }
                return dictionary;
            }
            return new Dictionary<string, string>(0);
        }

        /// <summary>
        /// Builds one ItemPart per array entry, in order, passing each raw token to the ItemPart
        /// constructor.
        /// </summary>
        private static Other.ItemPart[] ParseOpenParts(JArray json) {
            var result = new Other.ItemPart[json.Count];
            for (int i = 0; i < result.Length; i++) {
                var jpart = json[i];
                result[i] = new Other.ItemPart(jpart);
            }
            return result;
        }

        /// <summary>
        /// Reads a collection's items, keyed by item name, each with its list of part numbers and a
        /// complete flag. A null object gives an empty map; a present item must have a "parts"
        /// array.
        /// </summary>
        private static Dictionary<string, ProfileCollectionItem> ItemsPieces(JObject itemsJObject) {
            var dict = new Dictionary<string, ProfileCollectionItem>();
            if (itemsJObject == null)
                return dict;
            foreach (var item in itemsJObject) {
                var jparts = item.Value["parts"].CastTo<JArray>();
                var complete = item.Value["complete"].ToBool();
                var parts = new int[jparts.Count];
                for (int i = 0; i < parts.Length; i++) {
                    parts[i] = jparts[i].ToInt();
                }
                dict.Add(item.Key, new ProfileCollectionItem(item.Key, parts, complete));
            }
            return dict;
        }

        /// <summary>
        /// Builds the player's collection overview: the current collection name and one entry per
        /// collection, in the order of the JSON object.
        /// </summary>
        private static ProfileCollectionsInfo ParseProfileCollectionsInfo(JToken collectionsInfoJObject) {
            var current = collectionsInfoJObject["current"];
            // A missing or non-object collections value yields an empty array, not an error.
            var collections = collectionsInfoJObject["collections"] as JObject;
            var result = collections == null
                ? new Collections.ProfileCollection[0]
                : new Collections.ProfileCollection[collections.Count];

            if (collections != null) {
                var i = 0;
                foreach (var collection in collections) {
                    var cval = collection.Value;

                    // Each flag is false unless present and true.
                    var complete = cval["complete"] != null && cval["complete"].ToBool();
                    var active = cval["active"] != null && cval["active"].ToBool();
                    var locked = cval["locked"] != null && cval["locked"].ToBool();

                    result[i++] = new Collections.ProfileCollection(
                        collection.Key,
                        complete,
                        active,
                        locked,
                        ItemsPieces(cval["items"].CastTo<JObject>())
                        );
                }
            }

            // An absent "current" becomes an empty string.
            var cur = current == null
                ? string.Empty
                : current.ToFastString();

            return new ProfileCollectionsInfo(cur, result);
        }

        /// <summary>
        /// Turns each new chest entry into an id and alias pair, in array order.
        /// </summary>
        private static NewChest[] ParsNewChests(JArray newChestsJArray) {
            var list = new List<NewChest>(newChestsJArray.Count);
            foreach (var chestJToken in newChestsJArray) {
                list.Add(new NewChest(chestJToken["id"].ToFastString(), chestJToken["alias"].ToFastString()));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Sets the game counter back to zero. Recorded replies then count games again from 0, so
        /// the history may no longer be ordered by GameIndex, which ClearHistory(int) depends on.
        /// </summary>
        public static void SetGameIndex(int index) {
            _gameIndex = 0;
        }

        /// <summary>
        /// Builds a friend or contact card. Avatars and selected items default to empty
        /// dictionaries when absent. Id, time, message count, VIP flag, name and league are read
        /// directly.
        /// </summary>
        private static SocialPlayerInfo ParsSocialPlayerInfo(JObject playerInfo) {
            Dictionary<string, string> avatars;
            if (playerInfo["avatars"] != null) {
                avatars = ParseStringsDictionary(playerInfo["avatars"].CastTo<JObject>());
            }
            else {
                avatars = new Dictionary<string, string>();
            }

            Dictionary<string, string> selectedItems;
            if (playerInfo["selectedItems"] != null) {
                selectedItems = ParseStringsDictionary(playerInfo["selectedItems"].CastTo<JObject>());
            }
            else {
                selectedItems = new Dictionary<string, string>();
            }

            // The one status string gives two flags: online unless it is "offline", and in game
            // only when it is "game". For example, "game" gives true and true, "online" gives true
            // and false, and "offline" gives false and false.
            return new SocialPlayerInfo(
                playerInfo["id"].ToFastString(),
                playerInfo["time"].ToLong(),
                playerInfo["messages"].ToInt(),
                playerInfo["status"].ToFastString() != "offline",
                playerInfo["status"].ToFastString() == "game",
                playerInfo["vip"].ToBool(),
                playerInfo["name"].ToFastString(),
                avatars,
                selectedItems,
                playerInfo["league"].ToFastString());
        }

        /// <summary>
        /// Builds the full social state. Friends, incoming invites, outgoing invites and the
        /// blacklist are each read from an array. If one is not an array, it is logged remotely and
        /// left empty. The "invites" object and "chats" are required.
        /// </summary>
        private static SocialFullInfo ParsSocialFullInfo(JObject socialFullInfo) {
            JArray friends = socialFullInfo["friends"].CastTo<JArray>();
            List<SocialPlayerInfo> friendsInfo = new List<SocialPlayerInfo>();
            if (friends != null) {
                foreach (var friend in friends) {
                    var friendInfo = friend.CastTo<JObject>();
                    var socialInfo = ParsSocialPlayerInfo(friendInfo);
                    friendsInfo.Add(socialInfo);
                }
            }
            else {
                RemoteLogger.Instance.LogMessage("parse_social_info_error", "attempt to cast \"friends\" to JArray failed");
            }

            // Incoming invites are wrapped with the Received state, while outgoing invites below
            // are kept as plain player cards.
            JArray inviteIn = socialFullInfo["invites"]["in"].CastTo<JArray>();
            List<SocialInviteInfo> inviteInInfo = new List<SocialInviteInfo>();
            if (inviteIn != null) {
                foreach (var invite in inviteIn) {
                    var inviteInfo = invite.CastTo<JObject>();
                    var socialInfo = ParsSocialPlayerInfo(inviteInfo);
                    SocialInviteInfo invInfo = new SocialInviteInfo(socialInfo, SocialInviteInfo.InviteState.Received);
                    inviteInInfo.Add(invInfo);
                }
            }
            else {
                RemoteLogger.Instance.LogMessage("parse_social_info_error", "attempt to cast [\"invites\"][\"in\"] to JArray failed");
            }

            // Outgoing invites come from the same "invites" object as the incoming ones, so that
            // object must exist.
            JArray inviteOut = socialFullInfo["invites"]["out"].CastTo<JArray>();
            List<SocialPlayerInfo> inviteOutInfo = new List<SocialPlayerInfo>();
            if (inviteOut != null) {
                foreach (var invite in inviteOut) {
                    var inviteInfo = invite.CastTo<JObject>();
                    var socialInfo = ParsSocialPlayerInfo(inviteInfo);
                    inviteOutInfo.Add(socialInfo);
                }
            }
            else {
                RemoteLogger.Instance.LogMessage("parse_social_info_error", "attempt to cast [\"invites\"][\"out\"] to JArray failed");
            }

            JArray blacklist = socialFullInfo["blacklist"].CastTo<JArray>();
            List<SocialPlayerInfo> blacklistInfo = new List<SocialPlayerInfo>();
            if (blacklist != null) {
                foreach (var blacklistPlayer in blacklist) {
                    var blackInfo = blacklistPlayer.CastTo<JObject>();
                    var socialInfo = ParsSocialPlayerInfo(blackInfo);
                    blacklistInfo.Add(socialInfo);
                }
            }
            else {
                RemoteLogger.Instance.LogMessage("parse_social_info_error", "attempt to cast [\"blacklist\"] to JArray failed");
            }

            // Builds one chat summary per key of "chats", passing the key along. A lastMessage
            // without an id gives a null message.
            JObject chats = socialFullInfo["chats"].CastTo<JObject>();
            List<ChatBaseInfo> chatsInfo = new List<ChatBaseInfo>();
            foreach (var chat in chats) {
                var chatInfo = chat.Value.CastTo<JObject>();
                var chatMessage = chatInfo["lastMessage"].CastTo<JObject>();
                var message = ParseChatMessage(chatMessage);
                var chatBaseInfo = new ChatBaseInfo(
                    chatInfo["id"].ToFastString(),
                    chatInfo["messages"].ToInt(),
                    chatInfo["unread"].ToInt(),
                    chatInfo["isBlocked"].ToBool(),
                    chatInfo["hidden"].ToBool(),
                    message,
                    chat.Key);
                chatsInfo.Add(chatBaseInfo);
            }

            return new SocialFullInfo(friendsInfo, inviteInInfo, inviteOutInfo, blacklistInfo, chatsInfo);
        }

        /// <summary>
        /// Returns null when the message has no id, so callers can skip placeholder entries.
        /// Otherwise the body must contain text.
        /// </summary>
        private static ChatMessage ParseChatMessage(JObject messageJObj) {
            if (messageJObj["id"] == null)
                return null;
            var body = messageJObj["body"].CastTo<JObject>();
            // Enum.Parse is case-sensitive here and throws on an unknown status name, which aborts
            // the whole reply in ParseResponse.
            var result = new ChatMessage(
                    messageJObj["id"].ToFastString(),
                    messageJObj["from"].ToFastString(),
                    messageJObj["time"].ToLong(),
                    (ChatMessage.Status)Enum.Parse(typeof(ChatMessage.Status), messageJObj["status"].ToFastString()),
                    new ChatMessage.Body(body["text"].ToFastString()));
            return result;
        }

        /// <summary>
        /// Builds one page of chat history. Users and messages each fall back to empty lists with a
        /// remote log when they are not arrays, and messages without an id are skipped.
        /// </summary>
        private static SocialChatHistory ParseChatHistory(JObject chatJObject) {
            int totalMessages = chatJObject["totalMessages"].ToInt();
            JArray users = chatJObject["users"].CastTo<JArray>();
            List<string> usersId = new List<string>();
            if (users != null) {
                foreach (var userToken in users) {
                    var user = userToken.ToFastString();
                    usersId.Add(user);
                }
            }
            else {
                RemoteLogger.Instance.LogMessage("parse_chat_history_error", "attempt to cast [\"users\"] to JArray failed");
            }

            JArray messages = chatJObject["messages"].CastTo<JArray>();
            List<ChatMessage> messagesList = new List<ChatMessage>();
            if (messages != null) {
                foreach (var message in messages) {
                    JObject messageInfo = message.CastTo<JObject>();
                    var chatMessage = ParseChatMessage(messageInfo);
                    if (chatMessage != null)
                        messagesList.Add(chatMessage);
                }
            }
            else {
                RemoteLogger.Instance.LogMessage("parse_chat_history_error", "attempt to cast [\"messages\"] to JArray failed");
            }

            // The page number and page count are passed through as given; this method does not
            // check them against the message count.
            int page = chatJObject["page"].ToInt();
            int pages = chatJObject["pages"].ToInt();

            SocialChatHistory history = new SocialChatHistory(totalMessages, usersId, messagesList, page, pages);
            return history;
        }

        /// <summary>
        /// Builds store offers. A null array is logged and gives an empty list. An offer whose type
        /// is missing or not recognised is logged and skipped, so the result can be shorter than
        /// the input.
        /// </summary>
        private static List<Offer> ParseOffers(JArray offersJArray) {
            var paredOffers = new List<Offer>();
            if (offersJArray == null) {
                RemoteLogger.Instance.LogMessage("parse_offer_error", "attempt to cast [\"Offers\"] to JArray failed");
                return paredOffers;
            }
            foreach (var offerToken in offersJArray) {
                var offer = offerToken.CastTo<JObject>();
                var goods = new List<OfferGood>();
                // Each offer holds exactly one good, built from the chip amount under value.chips.
                goods.Add(new OfferGood(offer["value"]["chips"].ToLong()));
                var type = offer["type"].ToFastString();
                Offer parsedOffer;
                if (string.IsNullOrEmpty(type)) {
                    RemoteLogger.Instance.LogMessage("parse_offer_error", "incorrect offer type");
                    continue;
                }
                // An immediate offer uses its server lifetime and a default ShowTime.
                if (type == "immediate") {
                    parsedOffer = new ImmediateOffer(
                        offer["created"].ToLong(),
                        offer["storeId"].ToFastString(),
                        goods,
                        offer["lifetime"].ToLong(),
                        new ShowTime());
                } else if (type == "regular" || type == "onetime") {
                    // Regular and one-time offers use a start and end window from showTime, with
                    // lifetime fixed at 0L.
                    ShowTime showTime = new ShowTime(start: offer["showTime"]["start"].ToLong(), end: offer["showTime"]["end"].ToLong());
                    parsedOffer = new RegularOffer(
                        offer["created"].ToLong(),
                        offer["storeId"].ToFastString(),
                        goods,
                        0L,
                        showTime);
                } else {
                    RemoteLogger.Instance.LogMessage("parse_offer_error", "incorrect offer type");
                    continue;
                }
                paredOffers.Add(parsedOffer);
            }

            return paredOffers;
        }

        /// <summary>
        /// Builds one invite record per entry, holding the player id, the status converted to the
        /// enum, and the time.
        /// </summary>
        private static List<RoomInviteInfo> ParseRoomInvites(JArray roomInvitesJArray) {
            var result = new List<RoomInviteInfo>();
            foreach (var invite in roomInvitesJArray) {
                var inviteInfo = new RoomInviteInfo(invite["playerId"].ToFastString(), ParseRoomInviteStatus(invite["status"].ToString()), invite["time"].ToLong());
                result.Add(inviteInfo);
            }
            return result;
        }
        /// <summary>
        /// Finds the enum member whose name equals the status exactly, letter case included. With
        /// no match, it logs both remotely and locally and returns InviteStatusServerValue.no.
        /// </summary>
        private static InviteStatusServerValue ParseRoomInviteStatus(string status) {
            var values = Enum.GetValues(typeof(InviteStatusServerValue));
            foreach (var value in values) {
                InviteStatusServerValue castedValue = (InviteStatusServerValue)value;
                if (castedValue.ToString() == status)
                    return castedValue;
            }
            RemoteLogger.Instance.LogMessage("parse_room_invite_status_error", "Can't cast status string to enum value.");
            UnityEngine.Debug.LogError("Can't cast status string to enum value.");
            return InviteStatusServerValue.no;
        }

        /// <summary>
        /// Returns each group's integer list with the numbers in the local player's own group
        /// removed. The local player's entry is found first by PlayerData.PlayerId. For example,
        /// own [1,2] and "b": [2,3] give "b": [3], and the player's own entry becomes empty. If the
        /// player's id is missing, every list is kept in full; a null object gives an empty
        /// dictionary.
        /// </summary>
        private static Dictionary<string, List<int>> ParseFriendsGroupsDictionary(JObject jObject) {
            Dictionary<string, List<int>> result;
            if (jObject == null)
                result = new Dictionary<string, List<int>>(0);
            else {
                result = new Dictionary<string, List<int>>(jObject.Count);
                List<int> playerSelfGroup = null;
                foreach (KeyValuePair<string, JToken> pair in jObject) {
                    // Only the first entry whose key matches the local player id is used.
                    if (pair.Key == PlayerData.PlayerId) {
                        var playerGroup = pair.Value.CastTo<JArray>();
                        playerSelfGroup = new List<int>();
                        if (playerGroup != null) {
                            foreach (var item in playerGroup)
                                playerSelfGroup.Add((int)item);
                        }
                        break;
                    }
                }
                // Every key, including the local player's, gets a filtered list. A value that is
                // not an array gives an empty list.
                foreach (var pair in jObject) {
                    var friendsGroup = pair.Value.CastTo<JArray>();
                    var filteredPlayerGroup = new List<int>();
                    if (friendsGroup != null) {
                        foreach (var playerFriend in friendsGroup) {
                            if (playerSelfGroup == null || !playerSelfGroup.Contains((int)playerFriend))
                                filteredPlayerGroup.Add((int)playerFriend);
                        }
                    }
                    result.Add(pair.Key, filteredPlayerGroup);
                }

            }
            return result;
        }

        /// <summary>
        /// Maps each player id to online and in-game flags, using the same status rule as
        /// ParsSocialPlayerInfo. A repeated id throws on Add, and a null array gives an empty
        /// dictionary.
        /// </summary>
        private static Dictionary<string, PlayerStatusInfo> ParsePlayerStatusesArray(JArray statusesJArray) {
            var result = new Dictionary<string, PlayerStatusInfo>();
            if (statusesJArray != null) {
                foreach (var status in statusesJArray) {
                    string playerId = status["id"].ToFastString();
                    string playerStatus = status["status"].ToFastString();
                    result.Add(playerId, new PlayerStatusInfo(playerStatus != "offline", playerStatus == "game"));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the three provider-binding flags from the keys local, gpga and vk. Exactly these
        /// three providers appear in the result.
        /// </summary>
        private static AuthProvidersInfo ParseAuthProvidersInfo(JObject jObject) {
            var providers = new Dictionary<AuthProvider, bool> {
                {AuthProvider.Local, jObject["local"].ToBool()},
                {AuthProvider.Google, jObject["gpga"].ToBool()},
                {AuthProvider.VK, jObject["vk"].ToBool()}
            };

            return new AuthProvidersInfo(providers);
        }

        /// <summary>
        /// Maps a server error code to AuthError. Any code not listed, including an empty one,
        /// becomes AuthError.Unknown.
        /// </summary>
        private static AuthError ParseAuthError(string error) {
            switch (error) {
                case "already_authorized":
                    return AuthError.AlreadyAuthorized;
                case "not_found":
                    return AuthError.NotFound;
                case "provider_error":
                    return AuthError.ProviderError;
                case "invalid_auth_data":
                    return AuthError.InvalidAuthData;
                case "unknown_provider":
                    return AuthError.UnknownProvider;
                default:
                    return AuthError.Unknown;
            }
        }

        /// <summary>
        /// Builds one switchable account per entry. Avatars are optional. The nested authData
        /// object, with its tokens, registration flag and provider flags, is required for each
        /// account. A null array is logged remotely and gives an empty list.
        /// </summary>
        private static List<SwitchAccountInfo> ParseSwitchAccountInfoList(JArray accountsJArray) {
            var result = new List<SwitchAccountInfo>();
            if (accountsJArray != null) {
                foreach (var account in accountsJArray) {
                    var avatars = account["avatars"].CastTo<JObject>();
                    Dictionary<string, string> avatarsString = new Dictionary<string, string>();
                    if (avatars != null) {
                        var avatarsDictionary = ParseStringsDictionary(avatars);
                        foreach (var avatar in avatarsDictionary) {
                            avatarsString.Add(avatar.Key, avatar.Value);
                        }
                    }

                    // chips and totalGames are read as ints here. The access and refresh tokens
                    // are passed on as they are, and "current" marks the account that is signed
                    // in.
                    SwitchAccountInfo accountInfo = new SwitchAccountInfo(
                        account["playerId"].ToFastString(),
                        account["refcode"].ToFastString(),
                        account["name"].ToFastString(),
                        avatarsString,
                        account["totalGames"].ToInt(),
                        account["chips"].ToInt(),
                        account["league"].ToFastString(),
                        account["authData"]["access"].ToFastString(),
                        account["authData"]["refresh"].ToFastString(),
                        account["authData"]["isAlreadyRegistered"].ToBool(),
                        ParseAuthProvidersInfo(account["authData"]["auth"].CastTo<JObject>()),
                        account["current"].ToBool());

                    result.Add(accountInfo);
                }
            }
            else {
                RemoteLogger.Instance.LogMessage("parse_switch_account_info_jarray_error", "attempt to cast [\"accounts\"] to JArray failed");
            }
            return result;
        }
    }
}
