/*
 * Passes the client's requests to serverService, tracks connection state from its events, and
 * hands each incoming response to both the multiplayer model and the social model. Init must run
 * before anything else, because it subscribes to the service and sets _model and _skippedMessages,
 * which the response handler and the room and game calls read. Several room and game requests also
 * set the model's State before they send. Responses whose type is on the skip list are dropped
 * only while SkipMessages is true.
 */
using System;
using System.Linq;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Social;
using Assets.Scripts;
using Assets.Scripts.Leagues;
using Assets.Scripts.Logs;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views.Lobby.ManualTableSetup;
using Assets.Multiplayer.Service;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using logic;
using EventArgs = System.EventArgs;
using model;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Multiplayer
{
    public class MultiplayerController : InstanceBase<MultiplayerController>, GameMode.IController
    {
        /// <summary>
        /// "fff" adds milliseconds and "zzz" adds the offset with a colon, so a local time of
        /// 14:05:09.123 at offset +03:00 gives a time part of T14:05:09.123+03:00.
        /// </summary>
        private const string DateTimeFormatISO8601 = @"yyyy-MM-ddTHH\:mm\:ss.fffzzz";
        /// <summary>
        /// Every outgoing request goes through this service, and Init subscribes to its Connected,
        /// Disconnected and MessageReceived events, so it must be assigned before Init runs.
        /// </summary>
        public ServerService serverService;
        [SerializeField]
        private SocialModel _socialModel;

        /// <summary>
        /// Set back to false each time SetReadyToPlay sends its request.
        /// </summary>
        private bool _isGameStartedByServer;
        private MultiplayerModel _model;

        /// <summary>
        /// Response message types to drop. Init creates it empty and UpdateSkippedMessages replaces
        /// it, so it is never null after Init.
        /// </summary>
        private List<string> _skippedMessages;

        /// <summary>
        /// Turns the skip filter on; when false, every response reaches the models whatever the
        /// list holds.
        /// </summary>
        public bool SkipMessages { get; set; }
 
        /// <summary>
        /// These three timestamps are read straight from the service and are not stored here.
        /// </summary>
        public DateTime LastResponse => serverService.LastResponse;

        public DateTime LastPing => serverService.LastPing;

        public DateTime LastPong => serverService.LastPong;

        /// <summary>
        /// Set from the service's connect and disconnect events, not from the Connect or Disconnect
        /// calls themselves.
        /// </summary>
        public bool IsConnected { get; private set; }

        public event EventHandler Connected;
        /// <summary>
        /// Not raised while GameRecorder is playing back a recorded game; see OnClientDisconnected.
        /// </summary>
        public event EventHandler<DisconnectedEventArgs> Disconnected;

        /// <summary>
        /// The handlers are attached before _model is set, and the response handler uses _model, so
        /// Init should run before the service can deliver anything.
        /// </summary>
        public override void Init()
        {
            serverService.Connected += OnClientConnected;
            serverService.Disconnected += OnClientDisconnected;
            serverService.MessageReceived += OnMessageReceived;
            _model = MultiplayerModel.Instance;

            _skippedMessages = new List<string>();
        }

        public void ConnectToServer()
        {
            // Returns at once; the result arrives later through the service's Connected or
            // Disconnected event.
            serverService.Connect();            
        }

        public void DisconnectFromServer()
        {
        }
        
        private void OnClientConnected(object sender, EventArgs eventArgs)
        {
            // Set before listeners are told, so a Connected handler reads IsConnected as true.
            IsConnected = true;
            Connected?.Invoke(this, eventArgs);             
        }

        private void OnClientDisconnected(object sender, DisconnectedEventArgs eventArgs)
        {
            IsConnected = false;
            // IsConnected is cleared in every case, but listeners are told only when no recorded
            // game is replaying.
            if (Disconnected != null && !GameRecorder.IsPlayingRecordedGame ) Disconnected.Invoke(this, eventArgs);
        }
        
        public void OnDestroy()
        {
            // Detaches the message handler, so responses stop reaching both models.
            serverService.MessageReceived -= OnMessageReceived;
        }

        public void ChangeServer()
        {
            // Disconnect runs first so that the new connection is not the one torn down.
            serverService.Disconnect();
            serverService.Connect();
        }

        public void UpdateSkippedMessages(List<string> messages)
        {
            // A null list becomes an empty one, so the Any call in OnMessageReceived never runs on
            // null.
            if (messages == null)
            {
                _skippedMessages = new List<string>();
                return;
            }
             
            // The caller's list is kept by reference, so later edits to it change what gets
            // filtered.
            _skippedMessages = messages;
        }

        public void LoadConfig()
        {
            SyrinoLogger.Log("MC->LoadConfig");
            serverService.LoadConfig();
        }

        public void GetDayRaiting(string bet)
        {
            SyrinoLogger.Log("MC->GetLeaderboard (Day)");
            // Asks the service for the ranking of the given bet over the "day" period.
            serverService.GetRaiting(bet, "day");
        }

        public void Register(string fingerprint, string advertisingId, string playerName)
        {
            SyrinoLogger.Log("MC->Register");
            serverService.Register(fingerprint, advertisingId, playerName);
        }

        public void Authorize(string access, string fingerprint)
        {
            // The request is written to the game recorder before it is sent, as it is in
            // ContinueGame, SetReadyToPlay, ActionCompleted and ExitFromGame.
            GameRecorder.PushRequest("MC->Authorize");
            SyrinoLogger.Log("MC->Authorize");
            serverService.Authorize(access, fingerprint);
        }

        public void RefreshToken(string access, string refresh)
        {
            SyrinoLogger.Log("MC->RefreshToken");
            serverService.RefreshToken(access, refresh);
        }

        public void SendGameRecordLog(JObject log, bool hasError, bool isCodeTriggered)
        {
            SyrinoLogger.Log("MC->SendGameRecordLog");

            // A null log is reported locally and through RemoteLogger, and no request is sent.
            if (log == null)
            {
                string messageError = "MultiplayerController:: SendGameRecordLogError: log is null";
                SyrinoLogger.LogError(messageError);

                RemoteLogger.Execute(() =>
                {
                    RemoteLogger.Instance.LogMessage("GameRecordError", messageError, null);
                });
                return;
            }

            serverService.SendGameRecordLog(log, hasError, isCodeTriggered);
        }

        /// <summary>
        /// Gets the recorder's current log and sends it only if sendExceptionLog is set, the log
        /// holds an exception, or the call is code-triggered. For example, false, no exception and
        /// false returns early, while any one of them true sends.
        /// </summary>
        public void SendGameRecordLog(bool sendExceptionLog, bool isCodeTriggered)
        {
            bool hasError;
            bool hasException;
            JObject log = GameRecorder.GetCurrentLog(out hasError, out hasException);

            if (!sendExceptionLog && !hasException && !isCodeTriggered)
                return;

            // A deep copy is sent, so the service gets a snapshot and not the recorder's own
            // JObject.
            SendGameRecordLog(log.DeepClone() as JObject, hasError, isCodeTriggered);

            JObject prevLog = GameRecorder.GetPrevLog();
            // The previous log, if the recorder has one, goes too, with hasError always passed as
            // false.
            if (prevLog != null)
            {
                SendGameRecordLog(prevLog, false, isCodeTriggered);
            }
        }

        public void GiveTutorialChips()
        {
            SyrinoLogger.Log("MC->AddChips");
            serverService.GiveTutorialChips();
        }

        public void SendTiketBadAvatar(string userId)
        {
            SyrinoLogger.Log("MC->SendAbuse (BadAvatar)");
            // The two flags pick the abuse kind: first true for avatar here, second true for
            // nickname in SendTiketBadNickname.
            serverService.SendTiketAbuse(userId, true, false);
        }

        public void SendTiketBadNickname(string userId)
        {
            SyrinoLogger.Log("MC->SendAbuse (BadNickname)");
            serverService.SendTiketAbuse(userId, false, true);
        }

        public void CheckPurchase(string provider, string receipt, string key, string data)
        {
            SyrinoLogger.Log("MC->CheckPurchase");
            serverService.CheckPurchase(provider, receipt, key, data);
            // The remote log entry is written after the request is handed to the service, not
            // after the server answers.
            RemoteLogger.Instance.LogMessage("purchase", "CheckPurchase request sent", null);
        }

        public void GetChips()
        {
            SyrinoLogger.Log("MC->GetChips");
            serverService.GetChips();
        }

        public void ChangeName(string playerName)
        {
            SyrinoLogger.Log("MC->ChangeName");
            serverService.ChangeName(playerName);
        }

        public void DefaultAvatarSelected(string id)
        {
            SyrinoLogger.Log("MC->DefaultAvatarSelected");
            serverService.DefaultAvatarSelected(id);
        }

        public void ContinueGame(string gameId)
        {
            GameRecorder.PushRequest("MC->ContinueGame");
            SyrinoLogger.Log("MC->ContinueGame");

            // The state changes to GameStarted before the request, so the model already shows a
            // running game while the server replies.
            _model.State = MultiplayerModel.MultiplayerGameState.GameStarted;

            serverService.ContinueGame(gameId);
        }

        public void GetRooms(RoomFilter roomFilter)
        {
            SyrinoLogger.Log("MC->GetRooms");
            serverService.GetRooms(roomFilter);
        }

        public void CreateRoom(Room roomParameters, string league, bool isPrivate)
        {
            SyrinoLogger.Log("MC->CreateRoom");

            // FillingRoom is set before the request here, and likewise in
            // CreateRoomWithManualSetup, AttachToRoom and ReturnToRoom.
            _model.State = MultiplayerModel.MultiplayerGameState.FillingRoom;
            serverService.CreateRoom(roomParameters, league, isPrivate);
        }

        public void CreateRecordPlayGame()
        {
            SyrinoLogger.Log("MC->CreateRecordPlayGame");
        }

        public void CreateRoomWithManualSetup(Room roomParameters, ManualSetupData data)
        {
            SyrinoLogger.Log("MC->CreateRoomWithManualSetup");

            _model.State = MultiplayerModel.MultiplayerGameState.FillingRoom;
            // The league comes from LeaguesManager's current league and not from a parameter, and
            // the manual setup data goes with it.
            serverService.CreateRoom(roomParameters, LeaguesManager.Instance.CurrentLeague.Name, data);
        }

        public void AttachToRoom(Room room)
        {
            SyrinoLogger.Log("MC->AttachToRoom");

            _model.State = MultiplayerModel.MultiplayerGameState.FillingRoom;
            // Only the room's Id is sent, so the other Room fields make no difference here.
            serverService.AttachToRoom(room.Id);
        }

        public void GetRoomInfo(string roomId)
        {
            SyrinoLogger.Log("MC->GetRoomInfo");
            serverService.GetRoomInfo(roomId);
        }

        public void ReturnToRoom(string roomId)
        {
            SyrinoLogger.Log("MC->ReturnToRoom");

            _model.State = MultiplayerModel.MultiplayerGameState.FillingRoom;
            serverService.ReturnToRoom(roomId);
        }

        public void RepeatGame(System.Collections.Generic.List<Player> players)
        {
            SyrinoLogger.Log("MC->RepeatGame");
            // No server request is made; only the model is reset for the given players.
            _model.ReinitializeOnRepeatGame(players);
        }

        public void Clear()
        {
            _model.ClearData();
        }

        public void SetReadyToPlay()
        {
            GameRecorder.PushRequest("MC->SetReadyToPlay");
            SyrinoLogger.Log("MC->SetReadyToPlay");

            // The flag is cleared before the request goes out.
            _isGameStartedByServer = false;
            serverService.SetReadyToPlay();
        }

        public void ActionCompleted(ActionDescription action)
        {
            SyrinoLogger.Log($"MC->ActionCompleted: {action.ActionId}");
            GameRecorder.PushRequest($"MC->ActionCompleted; {action.ActionId}");
            serverService.CompleteAction(action);
        }

        /// <summary>
        /// Turns the model's data-receiving state on; EndRoundPreparationsFinished turns it off
        /// again.
        /// </summary>
        public void EndRound(string reason)
        {
            _model.ChangeDataReceivingState(true);
        }

        public void EndRoundPreparationsFinished()
        {
            // Once the game has Ended, the data-receiving state is left on.
            if (_model.State != MultiplayerModel.MultiplayerGameState.Ended)
            {
                _model.ChangeDataReceivingState(false);
            }
        }

        public void SetCreateActionsAvailability(bool canCreate) { }

        public void SendMessageToServer(string message, Player player)
        {
            SyrinoLogger.Log($"MC->SendMessage {message}");
            // The message is sent only when AuthManager reports an authorized session; otherwise
            // it is logged and dropped.
            if (AuthManager.Instance.IsAuthorized)
                serverService.SendActionMessage(message);
        }

        public void ExitFromGame(bool isSurrender = false)
        {
            GameRecorder.PushRequest("MC->ExitFromGame; isSurrender: " + isSurrender);
            SyrinoLogger.Log("MC->ExitFromGame");

            // The exit request is always sent, but model data is cleared only on a plain exit; a
            // surrender keeps it.
            serverService.ExitFromGame(isSurrender);
            if (!isSurrender)
            {
                ClearData();
            }
        }

        public void GetStatistics(string playerId)
        {
            SyrinoLogger.Log("MC->GetStatistics");
            serverService.GetStatistics(playerId);
        }

        public void ActivateBankruptChips()
        {
            SyrinoLogger.Log("MC->ActivateBankruptChips");
            serverService.ActivateBankruptChips();
        }

        public void ActivateFreeAdvChips()
        {
            SyrinoLogger.Log("MC->ActivateFreeAdvChips");
            serverService.ActivateFreeAdvChips();
        }

        public void SendAvatar(Sprite sprite)
        {
            SyrinoLogger.Log("MC->SendAvatar");
            serverService.SendAvatar(sprite);
        }

        public void IncreasePrize()
        {
            SyrinoLogger.Log("MC->IncreasePrize");
            serverService.IncreasePrize();
        }        

        /// <summary>
        /// Does the same as the public Clear; used by ExitFromGame.
        /// </summary>
        private void ClearData()
        {
            _model.ClearData();
        }

        public void FinishTableCreation(GameDataState state, long turnTimeoutCorrection)
        {
           // Passes the table state and the turn timeout correction on to the model without a
           // server request.
           _model.FinishTableCreation(state, turnTimeoutCorrection);
        }

        public void GetLadderLeaderboard()
        {
            SyrinoLogger.Log("MC->GetLadderLeaderboard");
            serverService.GetLadderLeaderboard();
        }

        public void NotificationCompleted(string id)
        {
            serverService.NotificationCompleted(id);
        }

        public void GetNotifications()
        {
            serverService.GetNotifications();
        }

        public void OpenChest(string chestId)
        {
            serverService.OpenChest(chestId);
        }

        public void GetProfileCollectionsInfo()
        {
            serverService.GetProfileCollectionsInfo();
        }

        public void SelectHat(string collectionId, string itemId)
        {
            serverService.SelectHat(collectionId, itemId);
        }

        public void ActivateDaily(int day)
        {
            serverService.ActivateDaily(day);
        }

        public void SendIDFA(string idfa)
        {
            serverService.SendIDFA(idfa);
        }

        public void SendReferalCode(string code, bool addFriend)
        {
            serverService.SendReferalCode(code, addFriend);
        }

        public void ReceiveChests()
        {
            serverService.ReceiveChests();
        }

        public void CompleteTutorial()
        {
            serverService.CompleteTutorial();
        }

        public void SendDeviceInfo(Assets.Scripts.DataAggregator.DeviceDataAggregator.DeviceData data)
        {
            // The device data is turned into JSON by JsonParser before it goes to the service.
            serverService.SendDeviceInfo(JsonParser.GetDeviceDataJson(data));
        }

        /// <summary>
        /// Runs on each MessageReceived event from the service. For example, with the list ["x"]
        /// and SkipMessages true, a response of type "x" is dropped before either model sees it;
        /// with SkipMessages false it is delivered.
        /// </summary>
        private void OnMessageReceived(object sender, ResponseEventArgs e)
        {
            if (SkipMessages &&_skippedMessages.Any(m => m == e.Response.MessageType))
            {                 
                return;
            }

            // Two separate callbacks are queued, the multiplayer model's first and the social
            // model's second, and both get the same Response object.
            Dispatcher.InvokeAsync(() =>
            {
                _model.CompleteResponse(e.Response);
            });

            Dispatcher.InvokeAsync(() =>
            {
                _socialModel.CompleteResponse(e.Response);
            });
         
        }
        public void SendInvite(string playerId)
        {
            serverService.SendInvite(playerId);
        }

        public void CancelInvite(string playerId)
        {
            serverService.CancelInvite(playerId);
        }

        public void AcceptInvite(string playerId)
        {
            serverService.AcceptInvite(playerId);
        }

        public void DeclineInvite(string playerId)
        {
            serverService.DeclineInvite(playerId);
        }

        public void RemoveFriend(string playerId)
        {
            serverService.RemoveFriend(playerId);
        }

        public void GetSocialInfo()
        { 
            SyrinoLogger.Log("MC->GetSocialInfo");
            serverService.GetSocialInfo();
        }

        public void GetChatHistory(string chatId, int page)
        {
            SyrinoLogger.Log("MC->GetChatHistory");
            serverService.GetChatHistory(chatId, page);
        }

        public void AcceptAllInvites()
        {
            // Collects the player id of every incoming invite in the social model and sends them
            // in one batch request; with no invites an empty list is still sent.
            serverService.AcceptInviteBatch(_socialModel.InvitesIn.Select(a => a.PlayerInfo.PlayerId).ToList());
        }

        public void DeclineAllInvites()
        {
            // Same collection as AcceptAllInvites, sent as one batch decline.
            serverService.DeclineInviteBatch(_socialModel.InvitesIn.Select(a => a.PlayerInfo.PlayerId).ToList());
        }

        public void SendMessage(string playerId, string chatId, string messageText)
        {
            SyrinoLogger.Log("MC->SendMessage");
            serverService.SendChatMessage(playerId, chatId, messageText);
        }

        public void MarkReadMessage(string chatId, string messageId)
        {
            SyrinoLogger.Log("MC->MarkReadMessage");
            serverService.MarkReadMessage(chatId, messageId);
        }

        public void EditMessage(string chatId, string messageId, string messageText)
        {
            SyrinoLogger.Log("MC->EditMessage");
            serverService.EditMessage(chatId, messageId, messageText);
        }

        public void DeleteMessage(string chatId, string messageId)
        {
            serverService.DeleteMessage(chatId, messageId);
        }

        public void DeleteChatHistory(string chatId)
        {
            serverService.DeleteChatHistory(chatId);
        }

        public void GetPlayerInfo(string playerId)
        {
            SyrinoLogger.Log("MC->GetPlayerInfo");
            serverService.GetPlayerInfo(playerId);
        }

        public void GetMutationId()
        {
            serverService.GetMutationId();
        }

        public void FindByReferralCode(string referralCode)
        {
            serverService.FindByReferralCode(referralCode);
        }

        public void GetProfileInfo(string playerId)
        {
            SyrinoLogger.Log("MC->GetProfileInfo");
            serverService.GetProfileInfo(playerId);
        }

        public void UpdateLocalTime()
        {
            // Uses the device's local clock with its offset, in the format defined by
            // DateTimeFormatISO8601.
            var date = DateTime.Now.ToString(DateTimeFormatISO8601);
            serverService.UpdateLocalTime(date);
        }

        public void UpdateFCMToken(string token)
        {
            serverService.UpdateFCMToken(token);
        }

        public void SendInviteToRoomAnswer(string playerId, string roomId, string result)
        {
            serverService.RoomInviteResult(playerId, roomId, result);
        }

        public void SendInviteToRoom(string playerId)
        {
            serverService.SendInviteToRoom(playerId);
        }

        public void SendInviteToRoomForAll()
        {
            serverService.SendInviteToRoomForAll();
        }
        public void GetRoomInvitesStatus(string roomId)
        {
            serverService.GetRoomInvitesStatus(roomId);
        }

        public void MakeRoomPublic(string roomId)
        {
            serverService.MakeRoomPublic(roomId);
        }

        public void GetKnownPlayersStatus()
        {
            serverService.GetKnownPlayersStatus();
        }

        public void AuthenticateLocal(string fingerprint, string idfa)
        {
            serverService.AuthenticateLocal(fingerprint, idfa);
        }

        public void AuthenticateGoogle(string serverAuthCode, string fingerprint)
        {
            serverService.AuthenticateGoogle(serverAuthCode, fingerprint);
        }

        public void AuthenticateVK(string serverAuthCode, string fingerprint)
        {
            serverService.AuthenticateVK(serverAuthCode, fingerprint);
        }

		public void RemoveProvider(AuthProvider provider)
		{
			// Turns the AuthProvider value into the provider key the service expects. Any other
			// value is logged as an error and nothing is sent.
			switch (provider)
			{
				case AuthProvider.Google:
					serverService.RemoveProvider("gpga");
					break;
				case AuthProvider.VK:
					serverService.RemoveProvider("vk");
					break;
				default:
					FullLogs.LogError("MultiplayerController_RemoveProvider_error", $"An attempt to remove incorrect provider {provider}.");
					break;
			}
		}

        public void NewAccount(string fingerprint, string idfa, bool isForce = false)
        {
            serverService.CreateNewAccount(fingerprint, idfa, isForce);
        }

        public void AddInvitedProviderId(AuthProvider provider, string userId)
        {
            string providerName;
            // Only VK has a key here. Any other provider throws ArgumentOutOfRangeException before
            // a request is made.
            switch (provider)
            {
                case AuthProvider.VK:
                    providerName = "vk";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(provider), provider, null);
            }

            serverService.AddInvitedProviderId(providerName, userId);
        }
    }
}
