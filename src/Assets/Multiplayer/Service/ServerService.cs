/*
 * Keeps one socket client alive for the game and turns each game request into a named message for
 * the server. Connect picks a client prefab by the inspector's connection type, clones it under
 * this object and gives it to the notice manager. It then subscribes to the client's events and
 * starts it, and only enables it once client-only saved data has loaded. Most request methods
 * build a message with JsonParser.CreateMessage and send it straight over the client. A few build
 * a JObject and queue it with the notice manager instead. Incoming messages are parsed into
 * responses and raised again through MessageReceived, while avatar upload and game-record logs go
 * over HTTP in coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Notices;
using Assets.Multiplayer.Rooms;
using Assets.Scripts.Config;
using Assets.Scripts.Logs;
using Assets.Scripts.UI.Views.Lobby.ManualTableSetup;
using Extensions.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.Networking;
using Application = UnityEngine.Application;

namespace Assets.Multiplayer.Service
{
    public class ServerService : MonoBehaviour
    {
        /// <summary>
        /// These are prefab templates and are never used directly: GetClient clones the GameObject
        /// of the one matching _connectionType and uses the clone's component.
        /// </summary>
        [SerializeField] private TcpClient _tcpSocketClientBase;
        [SerializeField] private SocketIOClient _socketIOClientBase;

        /// <summary>
        /// Read only inside Connect, and only when no client exists yet. A change made after
        /// connecting takes effect only after Disconnect clears the client and Connect runs again.
        /// </summary>
        [SerializeField] private ConnectionType _connectionType;

        /// <summary>
        /// The live client is null before Connect and after Disconnect. The send methods and the
        /// three timestamp properties use it without a null check, so calling them with no client
        /// throws NullReferenceException.
        /// </summary>
        private IClient _socketClient;

        /// <summary>
        /// Set only in OnClientDataLoaded. SendImage reads the access token from it, so an avatar
        /// upload started before the client data has loaded fails on a null reference.
        /// </summary>
        private ISmartHashtable _smartHashtable;
        /// <summary>
        /// Created on the first SendAvatar and reused afterwards; each later call only swaps the
        /// texture argument before starting it again.
        /// </summary>
        private TaskCoroutineArgs<Texture2D> _sendImageTask;

        public event EventHandler Connected;
        public event EventHandler<DisconnectedEventArgs> Disconnected;
        public event EventHandler<ResponseEventArgs> MessageReceived;

        public enum ConnectionType
        {
            Tcp,
            SocketIO
        }
        
        /// <summary>
        /// The three timestamp properties read straight through to whichever client is current, so
        /// they reset whenever Disconnect and Connect build a new client.
        /// </summary>
        public DateTime LastResponse => _socketClient.LastResponse;
        

        public DateTime LastPing => _socketClient.LastPing;

        public DateTime LastPong => _socketClient.LastPong;

        /// <summary>
        /// Detaches the three handlers before destroying the client so the client can no longer
        /// call back into a component that is going away. When Connect was never called there is
        /// nothing to release.
        /// </summary>
        public void OnDestroy()
        {
            if (_socketClient == null)
            {
                return;
            }

            _socketClient.MessageReceived -= OnSocketClientMessageReceived;
            _socketClient.Connected -= OnClientConnected;
            _socketClient.Disconnected -= OnClientDisconnected;
            _socketClient.Destroy();
        }

        /// <summary>
        /// Returns at once if a client already exists, so repeated Connect calls neither create a
        /// second client nor subscribe the handlers twice.
        /// </summary>
        public void Connect()
        {
            if (_socketClient != null)
            {
                return;
            }

            _socketClient = GetClient(_connectionType);

            // The notice manager gets this same client, so the queued notices from methods such as
            // CheckPurchase go out on this connection.
            InstanceBase<NoticeManager>.Instance.SetSocketClient(_socketClient);

            // Handlers are attached before StartClient, so a Connected or MessageReceived event
            // raised during start-up still reaches this service.
            _socketClient.MessageReceived += OnSocketClientMessageReceived;
            _socketClient.Connected += OnClientConnected;
            _socketClient.Disconnected += OnClientDisconnected;

            // Starting alone doesn't finish the setup: SetEnable(true) comes later, in
            // OnClientDataLoaded, after the saved client data is available.
            _socketClient.StartClient();

            // The handler is subscribed before the load is requested, so a load that completes
            // synchronously still reaches OnClientDataLoaded.
            ClientOnlySaver.OnLoadClientData += OnClientDataLoaded;
            InstanceBase<ClientOnlySaver>.Execute(() => InstanceBase<ClientOnlySaver>.Instance.Load());
        }

        /// <summary>
        /// Destroys the client and, when it is a MonoBehaviour, the GameObject that GetClient
        /// cloned for it. Clearing the field afterwards is what lets a later Connect build a fresh
        /// client.
        /// </summary>
        public void Disconnect()
        {
            if (_socketClient != null)
            {
                _socketClient.Destroy();
                // Only a client that is a MonoBehaviour has a GameObject to remove. The null check
                // covers both a client of another kind and a Unity object that is already
                // destroyed.
                var mb = _socketClient as MonoBehaviour;
                if (mb != null)
                {
                    Destroy(mb.gameObject);
                }

                _socketClient = null;
            }
        }

        /// <summary>
        /// Unsubscribes itself first, so any later load does not run this again. It then stores the
        /// loaded data for SendImage and enables the client, which is the last step of the start-up
        /// that Connect began.
        /// </summary>
        private void OnClientDataLoaded(ISmartHashtable smartHashtable)
        {
            ClientOnlySaver.OnLoadClientData -= OnClientDataLoaded;
            _smartHashtable = smartHashtable;
            _socketClient.SetEnable(true);
        }

        /// <summary>
        /// Clones the chosen prefab's whole GameObject as a child of this transform;
        /// worldPositionStays false keeps the prefab's local position, rotation and scale. Any enum
        /// value other than Tcp or SocketIO throws ArgumentOutOfRangeException.
        /// </summary>
        private IClient GetClient(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Tcp:
                    var tcpClient = Instantiate(
                        _tcpSocketClientBase.gameObject,
                        transform,
                        false);
                    return tcpClient.GetComponent<TcpClient>();

                case ConnectionType.SocketIO:
                    var socketClient = Instantiate(
                        _socketIOClientBase.gameObject,
                        transform,
                        false);
                    return socketClient.GetComponent<SocketIOClient>();

                default:
                    throw new ArgumentOutOfRangeException(
                        nameof(connectionType),
                        connectionType,
                        null);
            }
        }

        /// <summary>
        /// Raised again with this service as sender and empty arguments, so listeners never get a
        /// reference to the underlying client.
        /// </summary>
        private void OnClientConnected(object sender, EventArgs eventArgs)
        {
            Connected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The disconnect arguments are passed on unchanged; only the sender becomes this service.
        /// </summary>
        private void OnClientDisconnected(object sender, DisconnectedEventArgs eventArgs)
        {
            Disconnected?.Invoke(this, eventArgs);
        }

        public void LoadConfig()
        {
            // Messages with no parameters carry just their type name.
            var message = JsonParser.CreateMessage("LoadConfig");
            _socketClient.Send(message);
        }

        /// <summary>
        /// The player name travels under the key "Login", not under "Name" as in ChangeName.
        /// </summary>
        public void Register(string fingerprint, string advertisingId, string playerName)
        {
            var message = JsonParser.CreateMessage(
                "Registration",
                new KeyValuePair<string, string>("Fingerprint", fingerprint),
                new KeyValuePair<string, string>("AdvertisingId", advertisingId),
                new KeyValuePair<string, string>("Login", playerName));

            _socketClient.Send(message);
        }

        /// <summary>
        /// Key names are case-sensitive strings sent exactly as written; this message mixes
        /// capitalised "Access" with lowercase "fingerprint".
        /// </summary>
        public void Authorize(string access, string fingerprint)
        {
            var message = JsonParser.CreateMessage(
                "Authorization",
                new KeyValuePair<string, string>("Access", access),
                new KeyValuePair<string, string>("fingerprint", fingerprint));

            _socketClient.Send(message);
        }

        public void RefreshToken(string access, string refresh)
        {
            var message = JsonParser.CreateMessage(
                "RefreshToken",
                new KeyValuePair<string, string>("Access", access),
                new KeyValuePair<string, string>("Refresh", refresh));

            _socketClient.Send(message);
        }

        public void GiveTutorialChips()
        {
            var message = JsonParser.CreateMessage("GiveTutorialChips");
            _socketClient.Send(message);
        }

        /// <summary>
        /// Unlike the direct sends, this is built as a JObject and handed to the notice manager
        /// flagged important and not replaceable. From then on, when and how it goes out follows
        /// the notice manager's rules over the client it was given in Connect.
        /// </summary>
        public void CheckPurchase(string provider, string receipt, string key, string data)
        {
            var message = JsonParser.CreateJObjectMessage(
                "CheckPurchase",
                new KeyValuePair<string, string>("provider", provider),
                new KeyValuePair<string, string>("receipt", receipt),
                new KeyValuePair<string, string>("key", key),
                new KeyValuePair<string, string>("data", data));

            InstanceBase<NoticeManager>.Instance.AddNotice(
                message,
                isImportant: true,
                isReplaceable: false);
        }

        public void GetChips()
        {
            var message = JsonParser.CreateMessage("GetChips");
            _socketClient.Send(message);
        }

        public void ChangeName(string playerName)
        {
            var message = JsonParser.CreateMessage(
                "ChangeName",
                new KeyValuePair<string, string>("Name", playerName));

            _socketClient.Send(message);
        }

        /// <summary>
        /// The only queued notice here flagged as replaceable and not important; the other queued
        /// notices are important and not replaceable.
        /// </summary>
        public void DefaultAvatarSelected(string id)
        {
            var message = JsonParser.CreateJObjectMessage(
                "DefaultAvatarSelected",
                new KeyValuePair<string, string>("DefaultAvatarId", id));

            InstanceBase<NoticeManager>.Instance.AddNotice(
                message,
                isImportant: false,
                isReplaceable: true);
        }

        public void ContinueGame(string gameId)
        {
            var message = JsonParser.CreateMessage(
                "ContinueGame",
                new KeyValuePair<string, string>("GameId", gameId));

            _socketClient.Send(message);
        }

        /// <summary>
        /// The filter is first turned into a JSON string and sent as the string value of a single
        /// key, so the server receives nested JSON inside a string field.
        /// </summary>
        public void GetRooms(RoomFilter filter)
        {
            var message = JsonParser.CreateMessage(
                "GetRooms",
                new KeyValuePair<string, string>("Filter", JsonParser.GetFiltersJson(filter)));

            _socketClient.Send(message);
        }

        public void CreateRoom(Room filter, string league, bool isPrivate)
        {
            var message = JsonParser.CreateMessage(
                "NewRoom",
                new KeyValuePair<string, string>("RoomParameters", JsonParser.GetRoomJson(filter, league, isPrivate)));

            _socketClient.Send(message);
        }
        
        /// <summary>
        /// A manual-setup room is always created with isPrivate false. It carries the setup as a
        /// second JSON string field next to the room parameters.
        /// </summary>
        public void CreateRoom(Room filter, string league, ManualSetupData data)
        {
            var message = JsonParser.CreateMessage(
                "NewRoom",
                new KeyValuePair<string, string>("RoomParameters", JsonParser.GetRoomJson(filter, league, false)),
                new KeyValuePair<string, string>("ManualSetupData", JsonParser.GetManualSetupJson(data)));

            _socketClient.Send(message);
        }

        public void AttachToRoom(string roomId)
        {
            var message = JsonParser.CreateMessage(
                "JoinRoom",
                new KeyValuePair<string, string>("RoomId", roomId));

            _socketClient.Send(message);
        }

        public void GetRoomInfo(string roomId)
        {
            var message = JsonParser.CreateMessage(
                "GetRoomInfo",
                new KeyValuePair<string, string>("RoomId", roomId));

            _socketClient.Send(message);
        }

        public void ReturnToRoom(string roomId)
        {
            var message = JsonParser.CreateMessage(
                "ReturnToRoom",
                new KeyValuePair<string, string>("RoomId", roomId));

            _socketClient.Send(message);
        }

        public void SetReadyToPlay()
        {
            var message = JsonParser.CreateMessage("ReadyToPlay");
            _socketClient.Send(message);
        }

        /// <summary>
        /// The action description is turned into JSON by JsonParser and sent as a string under
        /// "Action".
        /// </summary>
        public void CompleteAction(model.ActionDescription action)
        {
            var message = JsonParser.CreateMessage(
                "ActionCompleted", 
                new KeyValuePair<string, string>("Action", JsonParser.GetActionJson(action)));    

            _socketClient.Send(message);
        }

        public void SendActionMessage(string actionMessage)
        {
            var message = JsonParser.CreateMessage(
                "ActionMessage", 
                new KeyValuePair<string, string>("ActionMessage", actionMessage));

            _socketClient.Send(message);
        }

        /// <summary>
        /// bool.ToString yields "True" or "False" with a capital letter, and that exact text is
        /// sent. SendReferalCode formats its flag with ToStringBool instead.
        /// </summary>
        public void ExitFromGame(bool isSurrender)
        {
            var message = JsonParser.CreateMessage(
                "ExitGame",
                new KeyValuePair<string, string>("IsSurrender", isSurrender.ToString()));

            _socketClient.Send(message);
        }

        public void GetStatistics(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "GetStatistics",
                new KeyValuePair<string, string>("PlayerId", playerId));

            _socketClient.Send(message);
        }

        public void ActivateBankruptChips()
        {
            var message = JsonParser.CreateJObjectMessage("ActivateBankruptChips");

            InstanceBase<NoticeManager>.Instance.AddNotice(
                message,
                isImportant: true,
                isReplaceable: false);
        }

        public void ActivateFreeAdvChips()
        {
            var message = JsonParser.CreateJObjectMessage("ActivateFreeAdvChips");

            InstanceBase<NoticeManager>.Instance.AddNotice(
                message,
                isImportant: true,
                isReplaceable: false);
        }

        /// <summary>
        /// Sent as "GetLeaderboard"; bet and period pass through as given, with no check here.
        /// </summary>
        public void GetRaiting(string bet, string period)
        {
            var message = JsonParser.CreateMessage(
                "GetLeaderboard",
                new KeyValuePair<string, string>("Bet", bet),
                new KeyValuePair<string, string>("Period", period));

            _socketClient.Send(message);
        }

        internal void IncreasePrize()
        {
            var message = JsonParser.CreateJObjectMessage("IncreasePrize");

            InstanceBase<NoticeManager>.Instance.AddNotice(
                message,
                isImportant: true,
                isReplaceable: false);
        }

        /// <summary>
        /// The "Name" key carries badNickname and "Avatar" carries badAvatar, in a different order
        /// from the parameters. Called with only a user id, both flags are sent as "False".
        /// </summary>
        public void SendTiketAbuse(string userId, bool badAvatar = false, bool badNickname = false)
        {
            var message = JsonParser.CreateMessage(
                "SendAbuse",
                new KeyValuePair<string, string>("Id", userId),
                new KeyValuePair<string, string>("Name", badNickname.ToString()),
                new KeyValuePair<string, string>("Avatar", badAvatar.ToString()));

            _socketClient.Send(message);
        }

        public void GetTiketAbuse(string userId)
        {
            var message = JsonParser.CreateMessage(
                "IsAbused",
                new KeyValuePair<string, string>("Id", userId));

            _socketClient.Send(message);
        }

        /// <summary>
        /// sprite.texture is the whole texture the sprite uses, so for an atlas-packed sprite the
        /// entire atlas is uploaded, not just the sprite's area.
        /// </summary>
        public void SendAvatar(Sprite sprite)
        {
            if (_sendImageTask == null)
            {
                _sendImageTask = new TaskCoroutineArgs<Texture2D>(SendImage);
            }

            _sendImageTask.SetInvokeArg(sprite.texture).Start();
        }

        /// <summary>
        /// Uploads the texture as a PNG in a multipart form over HTTP, authorised with a JWT
        /// header. Attempts run in rounds of up to three, with TaskHelper.WaitTime(5) between
        /// rounds. The only exit is a successful request, so uploads that keep failing go on
        /// retrying for as long as the coroutine runs.
        /// </summary>
        private IEnumerator SendImage(Texture2D texture)
        {
            // Encoding happens once, before the loops, and every attempt posts the same bytes.
            var bytes = texture.EncodeToPNG();
            // Falls back to an empty string when no access token is stored.
            var access = _smartHashtable.GetString("access", string.Empty);

            var body = new List<IMultipartFormSection>
                           {
                               new MultipartFormFileSection("file", bytes, "avatar.png", "image/png")
                           };

            while (true)
            {
                // tryCount is reset at the start of every round. Three failures lead to one wait,
                // then three fresh attempts, and so on.
                var tryCount = 0;
                while (tryCount < 3)
                {
                    // A new request is built on each attempt because a UnityWebRequest cannot be
                    // sent a second time. The URL is read from ConfigManager each time.
                    var request = UnityWebRequest.Post(
                        InstanceBase<ConfigManager>.Instance.LocalConfigs.ImageServerUrl,
                        body);

                    request.SetRequestHeader("Authorization", "JWT " + access);
                    request.SendWebRequest();

                    // Polls once per frame and also stops early as soon as an HTTP or network
                    // error flag is set.
                    while (!request.isDone && !request.isHttpError &&
                           !request.isNetworkError)
                    {
                        yield return null;
                    }

                    // Success is judged only by whether request.error is empty. It is read before
                    // Dispose, since the request must not be used after disposal.
                    var hasError = !string.IsNullOrEmpty(request.error);
                    SyrinoLogger.Log(hasError ? request.error : "Finished Uploading Avatar");

                    // Any exception from Dispose is swallowed so it cannot end the retry
                    // coroutine.
                    try
                    {
                        request?.Dispose();
                    }
                    catch
                    {
                        // ignored
                    }

                    if (hasError)
                    {
                        tryCount++;
                    }
                    else
                    {
                        yield break;
                    }
                }

                yield return TaskHelper.WaitTime(5);
            }
        }

        /// <summary>
        /// The day number is sent as a decimal string under the lowercase key "day".
        /// </summary>
        internal void ActivateDaily(int day)
        {
            var message = JsonParser.CreateMessage(
                "ActivateDaily",
                new KeyValuePair<string, string>("day", day.ToString()));

            _socketClient.Send(message);
        }

        internal void ReceiveChests()
        {
            var message = JsonParser.CreateMessage("ReceiveChests");
            _socketClient.Send(message);
        }

        public void GetLadderLeaderboard()
        {
            var message = JsonParser.CreateMessage("GetLadderLeaderboard");
            _socketClient.Send(message);
        }

        public void NotificationCompleted(string id)
        {
            var message = JsonParser.CreateMessage(
                "RemoveNotification",
                new KeyValuePair<string, string>("Id", id));

            _socketClient.Send(message);
        }
        
        public void GetNotifications()
        {
            var message = JsonParser.CreateMessage("GetNotifications");
            _socketClient.Send(message);
        }

        public void OpenChest(string chestId)
        {
            var message = JsonParser.CreateJObjectMessage(
                "OpenChest",
                new KeyValuePair<string, string>("chestId", chestId));

            InstanceBase<NoticeManager>.Instance.AddNotice(
                message,
                isImportant: true,
                isReplaceable: false);
        }

        public void GetProfileCollectionsInfo()
        {
            var message = JsonParser.CreateMessage("GetProfileCollectionsInfo");
            _socketClient.Send(message);
        }

        public void SelectHat(string collectionId, string itemId)
        {
            var message = JsonParser.CreateMessage(
                "ChangeHat",
                new KeyValuePair<string, string>("collectionId", collectionId),
                new KeyValuePair<string, string>("itemId", itemId));

            _socketClient.Send(message);
        }

        /// <summary>
        /// Отправляет серверу рекламный идентификатор (IDFA) iOS девайса
        /// </summary>
        public void SendIDFA(string idfa)
        {
            var message = JsonParser.CreateMessage(
                "UpdateIDFA",
                new KeyValuePair<string, string>("idfa", idfa));

            _socketClient.Send(message);
        }

        /// <summary>
        /// When ConfigManager isn't initialised the log is dropped, not queued, because the request
        /// needs GameRecordUri from its local configs.
        /// </summary>
        public void SendGameRecordLog(JObject log, bool hasError, bool isCodeTriggered)
        {
            if (!InstanceBase<ConfigManager>.IsInitialized)
                return;

            new TaskCoroutine(() => SendGameRecordLogRequest(log, hasError, isCodeTriggered)).Start();
        }

        /// <summary>
        /// Static, so it touches no instance state and does not depend on the socket client. It
        /// first waits one frame at a time until the player id is neither empty nor the literal
        /// "temp_client_id", and waits without limit if one never arrives.
        /// </summary>
        private static IEnumerator SendGameRecordLogRequest(JObject log, bool hasError, bool isCodeTriggered)
        {
            while (string.IsNullOrEmpty(Scripts.PlayerData.PlayerDataStorage.PlayerId) ||
                   Scripts.PlayerData.PlayerDataStorage.PlayerId == "temp_client_id")
            {
                yield return null;
            }

            // Every build reports the fixed build type "prod_build".
            var buildType = "prod_build";

            // The log is stored as a compact JSON string inside the body rather than as a nested
            // object, so it arrives JSON-encoded twice. The two flags stay real JSON booleans.
            var body = new JObject
            {
                {"playerId", Scripts.PlayerData.PlayerDataStorage.PlayerId},
                {"logString", log.ToString(Formatting.None)},
                {"clientBuild", buildType},
                {"os", DeviceInfo.GetOS()},
                {"version", Application.version},
                {"hasError", hasError},
                {"codeTriggered", isCodeTriggered}
            };

            // The body is sent as UTF-8 bytes of compact JSON.
            var bodyBytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));

            // The legacy WWW class becomes a POST because post bytes are given, and it sends the
            // JSON content type header.
            var request = new WWW(
                InstanceBase<ConfigManager>.Instance.LocalConfigs.GameRecordUri,
                bodyBytes,
                new Dictionary<string, string> {{"Content-Type", "application/json"}});

            while (!request.isDone)
            {
                yield return null;
            }

            // Transport failures go to the remote logger as they are. Otherwise the response body
            // is parsed, and a "success" value that doesn't read as true logs the "error" text
            // both to the console and remotely.
            if (!string.IsNullOrEmpty(request.error))
            {
                InstanceBase<RemoteLogger>.Execute(
                    () =>
                        InstanceBase<RemoteLogger>.Instance.LogMessage("SendGameRecordError", request.error));
            }
            else
            {
                try
                {
                    // JObject.Parse throws on a body that isn't a JSON object, for example plain
                    // text. That case falls into the catch below and is logged the same way.
                    var token = JObject.Parse(request.text);

                    if (!token["success"].ToBool())
                    {
                        var message = token["error"].ToFastString();

                        Debug.LogError(message);
                        InstanceBase<RemoteLogger>.Execute(
                            () =>
                                InstanceBase<RemoteLogger>.Instance.LogMessage("SendGameRecordError", message));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    InstanceBase<RemoteLogger>.Execute(
                        () =>
                            InstanceBase<RemoteLogger>.Instance.LogMessage("SendGameRecordError", e.Message));
                }
            }
        }

        /// <summary>
        /// Uses the already parsed JMessage when the client supplies one and parses the raw Message
        /// text only otherwise. A null result from ParseResponse is dropped without raising the
        /// event.
        /// </summary>
        private void OnSocketClientMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // The try also covers the MessageReceived subscribers. An exception thrown while a
            // listener handles a response is logged locally and remotely here instead of spreading
            // into the socket client.
            try
            {   
                var response = JsonParser.ParseResponse(e.JMessage ?? JToken.Parse(e.Message));
                if (response != null)
                {
                    MessageReceived?.Invoke(this, new ResponseEventArgs(response));
                }
            }
            catch (Exception ex)
            {
                SyrinoLogger.LogError(ex.ToString());
                InstanceBase<Scripts.Logs.RemoteLogger>.Instance.LogException(ex);
            }
        }

        public void SendReferalCode(string code, bool addFriend)
        {
            // The flag goes through ToStringBool rather than bool.ToString, so its text can differ
            // from the "True" or "False" sent by ExitFromGame and SendTiketAbuse.
            var message = JsonParser.CreateMessage(
                "ReferralCode",
                new KeyValuePair<string, string>("code", code),
                new KeyValuePair<string, string>("addToFriends", addFriend.ToStringBool()));

            _socketClient.Send(message);
        }

        public void CompleteTutorial()
        {
            var message = JsonParser.CreateMessage("TutorialCompleted");
            _socketClient.Send(message);
        }

        public void SendDeviceInfo(string data)
        {
            var message = JsonParser.CreateMessage(
                "DeviceInfo",
                new KeyValuePair<string, string>("deviceData", data));
            _socketClient.Send(message);
        }

        public void SendInvite(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "SendInvite",
                new KeyValuePair<string, string>("To", playerId));

            _socketClient.Send(message);
        }

        public void CancelInvite(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "CancelInvite",
                new KeyValuePair<string, string>("To", playerId));

            _socketClient.Send(message);
        }

        /// <summary>
        /// The invite methods name the other player "To" when this player starts or cancels an
        /// invite, and "From" when answering one.
        /// </summary>
        public void AcceptInvite(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "AcceptInvite",
                new KeyValuePair<string, string>("From", playerId));

            _socketClient.Send(message);
        }

        public void DeclineInvite(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "DeclineInvite",
                new KeyValuePair<string, string>("From", playerId));

            _socketClient.Send(message);
        }

        public void RemoveFriend(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "RemoveFriend",
                new KeyValuePair<string, string>("FriendId", playerId));

            _socketClient.Send(message);
        }

        public void GetSocialInfo()
        {
            var message = JsonParser.CreateMessage("GetSocialInfo");
            _socketClient.Send(message);
        }

        /// <summary>
        /// The blacklist messages reuse the key "FriendId" for any player id.
        /// </summary>
        public void AddToBlackList(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "AddToBlacklist",
                new KeyValuePair<string, string>("FriendId", playerId));

            _socketClient.Send(message);
        }

        public void RemoveFromBlackList(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "RemoveFromBlacklist",
                new KeyValuePair<string, string>("FriendId", playerId));

            _socketClient.Send(message);
        }

        /// <summary>
        /// The ids are packed into a compact JSON array string and sent as one field. For a list of
        /// two ids the value is a string holding a two-element array.
        /// </summary>
        public void AcceptInviteBatch(List<string> playerIds)
        {
            var message = JsonParser.CreateMessage(
                "AcceptInviteBatch",
                new KeyValuePair<string, string>(
                    "FromIds", 
                    JsonParser.GetIdsJArray(playerIds).ToString(Formatting.None)));

            _socketClient.Send(message);
        }

        public void DeclineInviteBatch(List<string> playerIds)
        {
            var message = JsonParser.CreateMessage(
                "DeclineInviteBatch",
                new KeyValuePair<string, string>(
                    "FromIds",
                    JsonParser.GetIdsJArray(playerIds).ToString(Formatting.None)));

            _socketClient.Send(message);
        }

        public void SendChatMessage(string playerId, string chatId, string messageText)
        {
            // The chat text is wrapped by GetChatMessageJson rather than sent raw; EditMessage
            // wraps its text the same way.
            var message = JsonParser.CreateMessage(
                "SendMessage",
                new KeyValuePair<string, string>("FriendId", playerId),
                new KeyValuePair<string, string>("ChatId", chatId),
                new KeyValuePair<string, string>("Message", JsonParser.GetChatMessageJson(messageText)));
       
            _socketClient.Send(message);
        }

        public void MarkReadMessage(string chatId, string messageId)
        {
            var message = JsonParser.CreateMessage(
                "MarkReadMessage",
                new KeyValuePair<string, string>("ChatId", chatId),
                new KeyValuePair<string, string>("MessageId", messageId));

            _socketClient.Send(message);
        }

        public void EditMessage(string chatId, string messageId, string messageText)
        {
            var message = JsonParser.CreateMessage(
                "EditMessage",
                new KeyValuePair<string, string>("ChatId", chatId),
                new KeyValuePair<string, string>("MessageId", messageId),
                new KeyValuePair<string, string>("Message", JsonParser.GetChatMessageJson(messageText)));

            _socketClient.Send(message);
        }
        
        public void DeleteMessage(string chatId, string messageId)
        {
            var message = JsonParser.CreateMessage(
                "DeleteMessage",
                new KeyValuePair<string, string>("ChatId", chatId),
                new KeyValuePair<string, string>("MessageId", messageId));

            _socketClient.Send(message);
        }

        public void GetChatHistory(string chatId, int page)
        {
            // The page number is sent as a decimal string.
            var message = JsonParser.CreateMessage(
                "ChatHistory",
                new KeyValuePair<string, string>("ChatId", chatId),
                new KeyValuePair<string, string>("Page", page.ToString()));

            _socketClient.Send(message);
        }

        public void DeleteChatHistory(string chatId)
        {
            var message = JsonParser.CreateMessage(
                "DeleteChatHistory",
                new KeyValuePair<string, string>("ChatId", chatId));

            _socketClient.Send(message);
        }

        public void GetPlayerInfo(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "GetPlayerInfo",
                new KeyValuePair<string, string>("PlayerId", playerId));

            _socketClient.Send(message);
        }
        
        public void GetMutationId()
        {
            var message = JsonParser.CreateMessage("GetMutationId");
            _socketClient.Send(message);
        }

        public void FindByReferralCode(string referralCode)
        {
            var message = JsonParser.CreateMessage(
                "FindByReferralCode",
                new KeyValuePair<string, string>("code", referralCode));
            
            _socketClient.Send(message);
        }

        public void GetProfileInfo(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "GetPlayerProfile",
                new KeyValuePair<string, string>("PlayerId", playerId));
            
            _socketClient.Send(message);
        }
        
        /// <summary>
        /// The time must already be formatted by the caller, because the string is sent as given
        /// with no check.
        /// </summary>
        public void UpdateLocalTime(string dateTimeISO8601)
        {
            var message = JsonParser.CreateMessage(
                "UpdateLocalTime",
                new KeyValuePair<string, string>("DateTime", dateTimeISO8601));
            
            _socketClient.Send(message);
        }

        public void UpdateFCMToken(string token)
        {
            var message = JsonParser.CreateMessage(
                "UpdateFCMToken",
                new KeyValuePair<string, string>("Token", token));
            
            _socketClient.Send(message);
        }

        public void RoomInviteResult(string playerId, string roomId, string result)
        {
            var message = JsonParser.CreateMessage(
                "RoomInviteResult",
                new KeyValuePair<string, string>("playerId", playerId),
                new KeyValuePair<string, string>("roomId", roomId),
                new KeyValuePair<string, string>("result", result));
            
            _socketClient.Send(message);
        }

        public void SendInviteToRoom(string playerId)
        {
            var message = JsonParser.CreateMessage(
                "RoomInvite",
                new KeyValuePair<string, string>("PlayerId", playerId));
            
            _socketClient.Send(message);
        }

        public void SendInviteToRoomForAll()
        {
            var message = JsonParser.CreateMessage("RoomInviteAllAvailable");
            _socketClient.Send(message);
        }

        public void GetRoomInvitesStatus(string roomId)
        {
            var message = JsonParser.CreateMessage(
                "RoomInvitesStatus",
                new KeyValuePair<string, string>("roomId", roomId));
            
            _socketClient.Send(message);
        }

        public void MakeRoomPublic(string roomId)
        {
            var message = JsonParser.CreateMessage(
                "MakeRoomPublic",
                new KeyValuePair<string, string>("roomId", roomId));
            
            _socketClient.Send(message);
        }

        public void GetKnownPlayersStatus()
        {
            var message = JsonParser.CreateMessage("GetKnownPlayersStatus");
            
            _socketClient.Send(message);
        }

        /// <summary>
        /// The three AuthByProvider methods share one message type and differ only in the provider
        /// name and the fields inside "data", which travels as a compact JSON string. Google sends
        /// its code under "authCode", while VK sends its value under "token".
        /// </summary>
        public void AuthenticateGoogle(string serverAuthCode, string fingerprint)
        {
            var data = new JObject
            {
                {"authCode", serverAuthCode},
                {"fingerprint", fingerprint}
            };

            var message = JsonParser.CreateMessage("AuthByProvider",
                new KeyValuePair<string, string>("provider", "gpga"),
                new KeyValuePair<string, string>("data",  data.ToString(Formatting.None))
                );

            _socketClient.Send(message);
        }
        
        public void AuthenticateVK(string serverAuthCode, string fingerprint)
        {
            var data = new JObject
            {
                {"token", serverAuthCode},
                {"fingerprint", fingerprint}
            };

            var message = JsonParser.CreateMessage("AuthByProvider",
                new KeyValuePair<string, string>("provider", "vk"),
                new KeyValuePair<string, string>("data",  data.ToString(Formatting.None))
            );

            _socketClient.Send(message);
        }

        /// <summary>
        /// The local provider sends the advertising id under "advertisingId", the same key that
        /// Register uses for AdvertisingId with different casing.
        /// </summary>
        public void AuthenticateLocal(string fingerprint, string idfa)
        {
            var data = new JObject
            {
                {"fingerprint", fingerprint},
                {"advertisingId", idfa}
            };

            var message = JsonParser.CreateMessage("AuthByProvider",
                new KeyValuePair<string, string>("provider", "local"),
                new KeyValuePair<string, string>("data",  data.ToString(Formatting.None))
            );

            _socketClient.Send(message);
        }

        public void RemoveProvider(string provider)
        {
            var message = JsonParser.CreateMessage("RemoveProvider",
                new KeyValuePair<string, string>("provider", provider));

            _socketClient.Send(message);
        }

        /// <summary>
        /// "force" stays a real JSON boolean inside the data object, unlike the flags elsewhere in
        /// this class that are sent as strings.
        /// </summary>
        public void CreateNewAccount(string fingerprint, string idfa, bool isForce)
        {
            var data = new JObject
            {
                {"fingerprint", fingerprint},
                {"advertisingId", idfa},
                {"force", isForce}
            };

            var message = JsonParser.CreateMessage("NewAccount",
                new KeyValuePair<string, string>("data",  data.ToString(Formatting.None))
            );

            _socketClient.Send(message);
        }

        /// <summary>
        /// The provider name and the id are sent as given, under the lowercase keys "provider" and
        /// "id".
        /// </summary>
        public void AddInvitedProviderId(string provideName, string userId)
        {
            var message = JsonParser.CreateMessage(
                "AddInvitedProviderId",
                new KeyValuePair<string, string>("provider", provideName),
                new KeyValuePair<string, string>("id", userId));

            _socketClient.Send(message);
        }
    }
}
