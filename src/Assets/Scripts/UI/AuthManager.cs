/*
 * Manages the client's sign-in lifecycle as a singleton. It registers handlers with
 * MultiplayerModel for server auth events, waits for MultiplayerController to connect before
 * authorizing, and reacts to each answer. Tokens and the player's name and id are stored in
 * ClientOnlySaver's SmartHashtable, and the server's player snapshot is copied into
 * PlayerDataStorage and used to start timers. Extended registration goes through a device id, VK
 * or Google, and each path ends in a MultiplayerController call whose answer comes back through
 * the subscribed callbacks. Disconnects, token expiry, a missing user and server reauthorize
 * requests each lead back into registration or authorization, and the IsAuthorized flag and stored
 * tokens decide which path runs.
 */
using System;
using System.Collections;
using System.Text;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Service;
using Assets.Scripts.Authentication;
using Assets.Scripts.Config;
using Assets.Scripts.DataAggregator;
using Assets.Scripts.LobbyUI;
using Assets.Scripts.LobbyUI.Authentication;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Social;
using Assets.Scripts.Social.SocialPlatforms;
using Assets.Scripts.Timers;
using Assets.Scripts.UI.Tutorial;
using Assets.Scripts.UI.Views;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.UIPool;
using Assets.ServerTimeService;
using Assets.VkApiForMobile.Scripts;
using Extensions.Tasks;
using Newtonsoft.Json;
using Zentenex.Architecture.BaseClasses;
using UINavigator.Core;
using Zentenex.Architecture;
using Zentenex.Helper;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using TutorialPageType = Assets.Scripts.UI.Tutorial.TutorialController.TutorialPageType;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Only the instance equal to the static _instance subscribes in Start and unsubscribes in
    /// OnDestroy. Any other copy still runs the per-frame VK status poll in Update but handles no
    /// server events.
    /// </summary>
    internal class AuthManager : InstanceBase<AuthManager>
    {
        /// <summary>
        /// Raised at the end of OnAuthorized, after IsAuthorized is set. It is raised even when
        /// copying the player data threw, because the raise sits in the finally block.
        /// </summary>
        public event Action AuthenticationCompleted;
        /// <summary>
        /// Carries the provider and whether its platform step succeeded. VK raises it from the
        /// platform sign-in callback. Google raises it after the credential load, with true only
        /// when credentials were received.
        /// </summary>
        public event Action<AuthProvider, bool> AuthProviderCallbackReceived;
        /// <summary>
        /// Raised from the Update poll each time the VK platform's IsAuthenticated differs from the
        /// last value seen. It carries the new value.
        /// </summary>
        public event Action<bool> VKAuthenticationStatusChanged;

        /// <summary>
        /// Holds a Unix time in seconds. The authentication prompt is not shown again before this
        /// time.
        /// </summary>
        public const string ShowAuthActivityTimeKey = "ShowAuthActivityTime";
        /// <summary>
        /// Counts how many times the authentication prompt has been shown.
        /// ShowAuthenticationActivity compares this count with the maximum show count.
        /// </summary>
        public const string AuthActivityShowCountKey = "AuthActivityShowCount";
        /// <summary>
        /// Keys for the stored tokens. AccessToken, AuthCoroutine, OnTokenExpiried and
        /// OnReauthorize read the access key, and only OnTokenExpiried reads the refresh key.
        /// </summary>
        public const string AccessTokenKey = "access";
        public const string RefreshTokenKey = "refresh";
        /// <summary>
        /// Fallbacks used when ConfigManager is not ready or the server configs lack
        /// SecondsBetweenAuthActivityShow or AuthActivityMaxShowCount.
        /// </summary>
        private const int DefaultSecondsBetweenAuthActivityShow = 86400;
        private const int DefaultAuthActivityMaxShowCount = 5;

        private bool _isAuthorized = false;

        /// <summary>
        /// Ensures the avatar download is requested at most once in this manager's lifetime, even
        /// across repeated authorizations.
        /// </summary>
        private bool _isAvatarLoaded;

        public bool IsAuthorized
        {
            get => _isAuthorized;
            // Setting true calls AddCallback for the server's Reauthorize event with
            // OnReauthorize, and setting false calls RemoveCallback for it. Either call happens on
            // every assignment, before the backing field changes, even when the value is
            // unchanged.
            private set
            {
                if (value == true)
                {
                    InstanceBase<MultiplayerModel>.Instance.AddCallback("Reauthorize", OnReauthorize, true);
                }
                else
                {
                    InstanceBase<MultiplayerModel>.Instance.RemoveCallback("Reauthorize", null);
                }
                _isAuthorized = value;
            }
        }

        /// <summary>
        /// Within this class only Logout assigns it, and only to true.
        /// </summary>
        public bool IsLogoutState { get; set; } = false;
        /// <summary>
        /// Set true only when the server reports AuthError.AlreadyAuthorized. Authenticate and
        /// every VK or Google attempt clear it first, so it reflects the latest attempt.
        /// </summary>
        public bool IsAlreadyAuthorized { get; private set; }

        /// <summary>
        /// Returns empty while ClientOnlySaver is not fully initialized or its SmartHashtable is
        /// null, so it is safe to read at any time. Otherwise it returns the stored access token,
        /// or empty when none is stored.
        /// </summary>
        public string AccessToken
        {
            get
            {
                if (!InstanceBase<ClientOnlySaver>.IsCompleteItilialize)
                {
                    return string.Empty;
                }
                if (InstanceBase<ClientOnlySaver>.Instance.SmartHashtable == null)
                {
                    return string.Empty;
                }
                return InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetString(AccessTokenKey, string.Empty);
            }
        }

        /// <summary>
        /// Provider from the last RegisterExtended call, including an unrecognized one.
        /// OnDisconnected repeats registration with it when no access token is stored.
        /// </summary>
        private AuthProvider _authProvider;

        /// <summary>
        /// Created on the first Authenticate call and reused for every later attempt.
        /// OnDisconnected stops it before restarting it, and OnReauthorize starts it again only
        /// when it reports IsStoped.
        /// </summary>
        private TaskCoroutineArgs<string> _authCoroutineTask = null;
        
        /// <summary>
        /// Uses the same _instance check as OnDestroy, so subscriptions and removals pair up on one
        /// object.
        /// </summary>
        private void Start()
        {
            if (_instance == this)
            {
                SubscribeOnServerEvents();
            }
        }

        /// <summary>
        /// Polls VK sign-in state every frame. Changes are found by comparing with the last value,
        /// not by an event.
        /// </summary>
        private void Update()
        {
            VKAuthStatusCheck();
        }

        private void OnDestroy()
        {
            if (_instance != this)
            {
                return;
            }
            UnsubscribeFromServerEvents();
        }

        /// <summary>
        /// Does nothing until MultiplayerController has finished initializing. IsAuthorized is
        /// cleared before ChangeServer, so OnDisconnected returns early instead of
        /// re-authenticating if ChangeServer raises Disconnected. It then drops the VK token, signs
        /// out of VK and Google, hides the no-connection view and sets IsLogoutState.
        /// </summary>
        public void Logout()
        {
            if (!InstanceBase<MultiplayerController>.IsCompleteItilialize)
            {
                return;
            }
            Debug.Log($"AuthManager::Logout   IsAuthorized = false");
            IsAuthorized = false;
            InstanceBase<MultiplayerController>.Instance.ChangeServer();
            VkToken.Clear();
            VKSignOut();
            GoogleSignOut();
            LobbyNoConnectionsController.Hide();
            IsLogoutState = true;
        }

        /// <summary>
        /// Checks every AuthProvider value except None and Local and returns at the first one
        /// marked true. A provider missing from ProviderStatuses counts as unbound because
        /// TryGetValue leaves statusFound false. For example, {Local: true, VK: false} gives false,
        /// while {Google: true} gives true.
        /// </summary>
        public bool IsAnyExternalProviderBinded()
        {
            Array providersEnum = Enum.GetValues(typeof(AuthProvider));
            foreach (var enumValue in providersEnum)
            {
                AuthProvider authProvider = (AuthProvider)enumValue;
                if (authProvider == AuthProvider.None || authProvider == AuthProvider.Local) { continue; }
                bool statusFound = false;
                PlayerDataStorage.AuthProvidersInfo.ProviderStatuses.TryGetValue(authProvider, out statusFound);
                if (statusFound)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The provider is saved before dispatching so a later disconnect can repeat this
        /// registration. An unrecognized value is still saved, and is only logged.
        /// </summary>
        public void RegisterExtended(AuthProvider authProvider)
        {
            _authProvider = authProvider;
            switch (authProvider)
            {
                case AuthProvider.Local:
                    RegisterExtendedLocal();
                    break;
                case AuthProvider.VK:
                    RegisterExtendedVK();
                    break;
                case AuthProvider.Google:
                    RegisterExtendedGoogle();
                    break;
                default:
                    FullLogs.LogError("User_register_error", $"An attempt to register with unrecognized provider {authProvider}.");
                    break;
            }
        }

        /// <summary>
        /// Clears IsAlreadyAuthorized and runs AuthCoroutine with the argument. An empty argument
        /// makes the coroutine fall back to the stored access token.
        /// </summary>
        public void Authenticate(string accessToken = "")
        {
            IsAlreadyAuthorized = false;
            _authCoroutineTask ??= new TaskCoroutineArgs<string>(AuthCoroutine);
            _authCoroutineTask.SetInvokeArg(accessToken).Start();
        }

        /// <summary>
        /// Yields one frame at a time until MultiplayerController is initialized and connected. It
        /// then sends Authorize with the token and the device Guid, and the server's answer is
        /// handled by the callbacks registered in SubscribeOnServerEvents.
        /// </summary>
        private IEnumerator AuthCoroutine(string accessToken)
        {
            while (!InstanceBase<MultiplayerController>.IsInitialized || !InstanceBase<MultiplayerController>.Instance.IsConnected)
            {
                yield return null;
            }
            // The stored token is read after the wait, so a token saved during the wait is used.
            if (string.IsNullOrEmpty(accessToken))
            {
                accessToken = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetString(AccessTokenKey, string.Empty);
            }
            InstanceBase<MultiplayerController>.Instance.Authorize(accessToken, DeviceInfo.Guid);
        }

        /// <summary>
        /// Falls back to AndroidUniqueID when Idfa is null or empty, the same way OnUpdateIDFA
        /// does.
        /// </summary>
        private void RegisterExtendedLocal()
        {
            string idfa = DeviceInfo.Idfa;
            if (string.IsNullOrEmpty(idfa))
            {
                idfa = AndroidUniqueID.GetID();
            }
            InstanceBase<MultiplayerController>.Instance.AuthenticateLocal(DeviceInfo.Guid, idfa);
        }

        /// <summary>
        /// Handles the server's Authorize answer. Steps that may throw, including a null stats from
        /// the as-cast, are inside try, and their exceptions only go to RemoteLogger. The finally
        /// block still rewires the disconnect handler, sets IsAuthorized, may schedule the auth
        /// prompt and raises AuthenticationCompleted.
        /// </summary>
        private void OnAuthorized(EventArgs obj)
        {
            var stats = obj as AuthorizeEventArgs;

            InstanceBase<MultiplayerController>.Execute(() => { InstanceBase<MultiplayerController>.Instance.UpdateLocalTime(); });

            SyrinoLogger.Log("Auth completed.");
            try
            {
                var smartHashtable = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable;
                smartHashtable.SetString("playerName", stats.Name);
                smartHashtable.SetString("playerId", stats.Id);
                // The name and id are saved to disk through the saver and also mirrored into
                // PlayerDataStorage for this session.
                smartHashtable.Save();

                PlayerDataStorage.PlayerId = stats.Id;
                PlayerDataStorage.PlayerName = stats.Name;

                PlayerDataStorage.LastRoomId = stats.RoomId;
                PlayerDataStorage.ContinueGameId = stats.GameId;
                PlayerDataStorage.IsUnopenedChests = stats.IsUnopenedChests;

                SetData(stats.AuthPlayerInfo);

                // This reads the tutorial flag that SetData has just copied from the server.
                if (!PlayerDataStorage.IsTutorialCompleted)
                {
                    Debug.Log($"AuthManager::OnAuthorized   PlayerDataStorage.IsTutorialCompleted == {PlayerDataStorage.IsTutorialCompleted}");
                    ShowTutorial();
                }
            }
            catch (Exception ex)
            {
                InstanceBase<RemoteLogger>.Instance.LogException(ex, string.Empty);
            }
            finally
            {
                // Removing before adding leaves this instance with one Disconnected subscription,
                // however many authorizations occur.
                InstanceBase<MultiplayerController>.Instance.Disconnected -= OnDisconnected;
                InstanceBase<MultiplayerController>.Instance.Disconnected += OnDisconnected;
                Debug.Log($"AuthManager::OnAuthorized   IsAuthorized = true");
                // Setting the flag here also registers OnReauthorize through the property setter.
                // ShowAuthenticationActivity then reads the provider statuses that SetData stored.
                IsAuthorized = true;
                ShowAuthenticationActivity();
                if (AuthenticationCompleted != null)
                {
                    AuthenticationCompleted.Invoke();
                }
            }
        }

        /// <summary>
        /// Handles the server's Authorization answer to extended registration by storing both
        /// tokens and the provider statuses. Unlike OnAuthorized, it never sets IsAuthorized; only
        /// a later Authorize answer does that.
        /// </summary>
        private void OnExtendedRegistrationCompleted(EventArgs obj)
        {
            var stats = (ExtendedRegistrationEventArgs)obj;

            SyrinoLogger.Log("Extended registration completed.");
            try
            {
                InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString(AccessTokenKey, stats.AccessToken);
                InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString(RefreshTokenKey, stats.RefreshToken);
                InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.Save();

                PlayerDataStorage.AuthProvidersInfo = stats.AuthProvidersInfo;

                // The tutorial Init analytics event is sent only when the server says the account
                // was not already registered.
                if (!stats.IsAlreadyRegistered)
                {
                    InstanceBase<AnalyticsManager>.Execute(
                        () => { InstanceBase<AnalyticsManager>.Instance.SendTutorialInfo("Init"); });
                }
            }
            catch (Exception ex)
            {
                InstanceBase<RemoteLogger>.Instance.LogException(ex, string.Empty);
            }
            finally
            {
                // Uses the same remove-then-add pairing as OnAuthorized, so registering and then
                // authorizing still leaves one subscription.
                InstanceBase<MultiplayerController>.Instance.Disconnected -= OnDisconnected;
                InstanceBase<MultiplayerController>.Instance.Disconnected += OnDisconnected;
            }
        }

        /// <summary>
        /// AlreadyAuthorized only sets the flag and returns. Unknown and unlisted values are
        /// logged, and the other listed errors are passed over silently. No branch retries or
        /// changes the stored tokens.
        /// </summary>
        private void OnAuthErrorReceived(EventArgs obj)
        {
            var errorData = (AuthErrorEventArgs)obj;
            switch (errorData.Error)
            {
                case AuthError.AlreadyAuthorized:
                    IsAlreadyAuthorized = true;
                    return;
                case AuthError.Unknown:
                default:
                    FullLogs.LogError("AuthErrorReceived_error", "Unknown auth error type");
                    break;
                case AuthError.NotFound:
                case AuthError.ProviderError:
                case AuthError.InvalidAuthData:
                case AuthError.UnknownProvider:
                    break;
            }
        }

        private void OnAccountSwitched(EventArgs obj)
        {
            var accountData = (SwitchAccountEventArgs)obj;
        }

        /// <summary>
        /// Replaces the whole provider status info with the server's copy after a bind.
        /// IsAnyExternalProviderBinded and the prompt check read this info.
        /// </summary>
        private void OnProviderBinded(EventArgs obj)
        {
            var data = (BindProviderEventArgs)obj;

            PlayerDataStorage.AuthProvidersInfo = data.AuthProvidersInfo;
        }

        /// <summary>
        /// Answers the server's UpdateIDFA request with the same Idfa-or-AndroidUniqueID value used
        /// for local registration.
        /// </summary>
        private void OnUpdateIDFA(EventArgs obj)
        {
            string idfa = DeviceInfo.Idfa;
            if (string.IsNullOrEmpty(idfa))
            {
                idfa = AndroidUniqueID.GetID();
            }
            InstanceBase<MultiplayerController>.Instance.SendIDFA(idfa);
        }

        /// <summary>
        /// Device data is gathered in a coroutine owned by this component, and it is sent only when
        /// the aggregator calls back with the result.
        /// </summary>
        private void OnUpdateDeviceData(EventArgs obj)
        {
            StartCoroutine(DeviceDataAggregator.Aggregate(
                (DeviceDataAggregator.DeviceData data) =>
                {
                    InstanceBase<MultiplayerController>.Instance.SendDeviceInfo(data);
                }));
        }

        /// <summary>
        /// Acts only on a drop that happens while authorized, and clears IsAuthorized first so a
        /// repeated Disconnected returns early. For example, with _authProvider VK and an empty
        /// stored token, VK registration runs again. With a stored token, the running auth
        /// coroutine is stopped and Authenticate restarts it with that token.
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e)
        {
            if (!IsAuthorized) 
                return;
            Debug.Log($"AuthManager::OnDisconnected");
            Debug.Log($"AuthManager::OnDisconnected   IsAuthorized = false");
            IsAuthorized = false;
            GameRecorder.PushEvent($"AuthManager:: ClientDisconnected");

            if (_authProvider != AuthProvider.None && string.IsNullOrEmpty(AccessToken))
            {
                RegisterExtended(_authProvider);
            }
            else
            {
                _authCoroutineTask?.Stop();
                Authenticate();
            }
        }

        /// <summary>
        /// Copies the server's player snapshot into PlayerDataStorage. IsDoublePurchaseUsed is
        /// OR-ed, so a true value held locally is not cleared by a false from the server.
        /// </summary>
        private void SetData(AuthPlayerInfo authPlayerInfo)
        {
            PlayerDataStorage.Chips = authPlayerInfo.Chips;
            PlayerDataStorage.FreeAdvLastChipsActivationTime = authPlayerInfo.LastFreeAdvChipsActivationTime;
            PlayerDataStorage.AdvViewsWithoutTimeout = authPlayerInfo.AdvViewsWithoutTimeout;
            PlayerDataStorage.BunkruptChipsActivations = authPlayerInfo.BankruptChipsActivations;
            PlayerDataStorage.IsDoublePurchaseUsed |= authPlayerInfo.IsDoublePurchaseUsed;
            PlayerDataStorage.UseExtendedLogs = authPlayerInfo.UseExtendedLogs;

            PlayerDataStorage.IsPrizeIncreased = authPlayerInfo.IsPrizeIncreased;
            PlayerDataStorage.NextPrizeIncreaseActivationTime = authPlayerInfo.NextPrizeIncreaseActivationTime;

            PlayerDataStorage.Collection.CurrentCollectionName = authPlayerInfo.CurrentCollection;

            PlayerDataStorage.CurrentDailyBonusDay = authPlayerInfo.BonusDay;

            PlayerDataStorage.DailyEndDays = authPlayerInfo.DailyEndDays;
            PlayerDataStorage.CurrentLeagueIndex = authPlayerInfo.LadderLeagueIndex;
            PlayerDataStorage.LadderRank = authPlayerInfo.LadderRank;

            PlayerDataStorage.IsTutorialCompleted = authPlayerInfo.IsTutorialCompleted;

            PlayerDataStorage.LastStatistics = authPlayerInfo.Statistics;

            PlayerDataStorage.AuthProvidersInfo = authPlayerInfo.AuthProvidersInfo;

            ReferalData refInfo = PlayerDataStorage.Referal;
            refInfo.UpdateCode(authPlayerInfo.ReferalCode);
            refInfo.UpdateMaster(authPlayerInfo.ReferalMaster);
            refInfo.Slaves = authPlayerInfo.ReferalSlaves;

            // Only the hat entry is used, and every other key is ignored.
            var selectedItems = authPlayerInfo.SelectedItems;
            foreach (var selectedItem in selectedItems)
            {
                if (selectedItem.Key == "hat")
                {
                    PlayerDataStorage.SelectedHatId = selectedItem.Value;
                }
            }

            // The flag is mirrored into the saver as 1 when true. This method never writes 0.
            if(authPlayerInfo.IsDoublePurchaseUsed)
            {
                InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt("IsDoublePurchaseUsed", 1);
            }

            if (authPlayerInfo.Avatars != null)
            {
                // Only the 256x256 entry is downloaded, and only on the first authorization that
                // supplies it.
                if (authPlayerInfo.Avatars.ContainsKey("256x256") && !_isAvatarLoaded)
                {
                    _isAvatarLoaded = true;

                    InstanceBase<LobbyManager>.Execute(() =>
                    {
                        InstanceBase<LobbyManager>.Instance.DownloadAvatar(authPlayerInfo.Avatars["256x256"]);
                    });
                }
            }

            // True asks the lobby to show the daily bonus. False leaves any earlier request
            // unchanged.
            if (authPlayerInfo.IsBonusActive)
            {
                LobbyManager.NeedToShowDailyBonus = true;
            }

            // Timers start last so they see the prize and ad timing fields assigned above.
            StartTimers(authPlayerInfo.CurrentServerTime);
        }

        /// <summary>
        /// Sends the stored access and refresh tokens, either of which may be empty.
        /// OnTokenRefreshed handles the answer.
        /// </summary>
        private void OnTokenExpiried(EventArgs e)
        {
            string accessToken = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetString(AccessTokenKey, string.Empty);
            string refreshToken = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetString(RefreshTokenKey, string.Empty);
            InstanceBase<MultiplayerController>.Instance.RefreshToken(accessToken, refreshToken);
        }

        /// <summary>
        /// Only the new access token is saved, and the stored refresh token stays as it was.
        /// Authorize is sent directly, without AuthCoroutine's wait for a connection.
        /// </summary>
        private void OnTokenRefreshed(EventArgs args)
        {
            var data = args as TokenUpdatedEventArgs;
            InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString(AccessTokenKey, data.Access);
            InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.Save();
            InstanceBase<MultiplayerController>.Instance.Authorize(data.Access, DeviceInfo.Guid);

            GameRecorder.PushEvent($"AuthManager:: OnTokenRefreshed()");
        }

        /// <summary>
        /// Clears both tokens before local registration, so AccessToken reads empty until
        /// OnExtendedRegistrationCompleted stores new ones.
        /// </summary>
        private void OnUserNotExist(EventArgs args)
        {
            InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString(AccessTokenKey, string.Empty);
            InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString(RefreshTokenKey, string.Empty);
            InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.Save();

            GameRecorder.PushEvent($"AuthManager:: OnUserNotExist()");

            RegisterExtended(AuthProvider.Local);
        }

        /// <summary>
        /// The server clock starts first because the prize check below compares against
        /// ServerTimeTimer.CurrentUnixTime. The banner cooldown comes from the first FreeAdvChips
        /// entry's time field, or 0 when that field is null.
        /// </summary>
        private void StartTimers(long currentServerTime)
        {
            StartServerTimeTimer(currentServerTime);

            var freeAdvChipsInfo = InstanceBase<ConfigManager>.Instance.ServerConfigs["FreeAdvChips"][0];
            long cooldownTime = 0;
            if (freeAdvChipsInfo["time"] != null)
            {
                cooldownTime = (long)freeAdvChipsInfo["time"];
            }
            InstanceBase<TimersManager>.Instance.LaunchTimer(TimerType.Banner, PlayerDataStorage.FreeAdvLastChipsActivationTime, cooldownTime);

            // The next-offer timer starts only when the IncreasePrize config exists, the prize is
            // not increased and the activation time is still ahead. For example, current 1000 and
            // next 1600 starts it, but next 900 does not.
            if (InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("IncreasePrize") &&
              !PlayerDataStorage.IsPrizeIncreased && ServerTimeTimer.Instance.CurrentUnixTime < PlayerDataStorage.NextPrizeIncreaseActivationTime)
            {
                InstanceBase<TimersManager>.Instance.LaunchTimer(TimerType.IncreasePrizeNextOffer, PlayerDataStorage.NextPrizeIncreaseActivationTime, 0);
            }
        }

        private void StartServerTimeTimer(long serverTime)
        {
            InstanceBase<ServerTimeTimer>.Instance.Begin(serverTime);
        }

        /// <summary>
        /// Clearing IsAuthorized also calls RemoveCallback for Reauthorize. The coroutine restarts
        /// with the stored token only when the wrapper reports IsStoped, so a running attempt is
        /// not restarted.
        /// </summary>
        private void OnReauthorize(EventArgs e)
        {
            GameRecorder.PushEvent($"AuthManager:: OnReauthorize()");
            Debug.Log($"AuthManager::OnReauthorize   IsAuthorized = false");
            IsAuthorized = false;
            if (_authCoroutineTask.IsStoped)
            {
                _authCoroutineTask.SetInvokeArg(InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetString(AccessTokenKey, string.Empty)).Start();
            }
        }

        private void ShowTutorial()
        {
            // The page is changed to Greeting only when it equals Reset. A missing key yields empty
            // and is left unchanged, but the greeting flag is still raised.
            string tutorialPage = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetString("TutorialPage", string.Empty);
            if (tutorialPage == TutorialPageType.Reset.ToString())
            {
                InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString("TutorialPage", TutorialPageType.Greeting.ToString());
            }
            LobbyManager.NeedToShowGreetingTutorial = true;
        }

        /// <summary>
        /// The prompt is scheduled only when all of these hold: the tutorial chain is finished, no
        /// provider other than None and Local is bound, the stored earliest time has passed, and
        /// the show count is below the maximum.
        /// </summary>
        private void ShowAuthenticationActivity()
        {
            InstanceBase<TutorialController>.Execute(() =>
            {
                if (!InstanceBase<TutorialController>.Instance.IsChainFinished)
                {
                    return;
                }
                foreach (var providerStatus in PlayerDataStorage.AuthProvidersInfo.ProviderStatuses)
                {
                    if (providerStatus.Key != AuthProvider.None &&
                        providerStatus.Key != AuthProvider.Local &&
                        providerStatus.Value == true)
                    {
                        return;
                    }
                }

                // A missing time key yields 0, the Unix epoch, so the time check passes. A missing
                // count key also yields 0.
                int defaultValue = 0;
                long showAuthActivityTimeItem = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetInt(ShowAuthActivityTimeKey, defaultValue);
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                // The stored UTC seconds are turned into local time so they can be compared with
                // DateTime.Now.
                dt = dt.AddSeconds(showAuthActivityTimeItem).ToLocalTime();

                long authActivityShowCount = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetInt(AuthActivityShowCountKey, defaultValue);
                int authActivityMaxShowCount = DefaultAuthActivityMaxShowCount;
                if (InstanceBase<ConfigManager>.IsInitialized && InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("AuthActivityMaxShowCount"))
                {
                    // The server value replaces the default when ConfigManager is initialized and
                    // the key is present.
                    authActivityMaxShowCount = (int)InstanceBase<ConfigManager>.Instance.ServerConfigs["AuthActivityMaxShowCount"][0];
                }

                if ((DateTime.Now >= dt) && (authActivityShowCount < authActivityMaxShowCount))
                {
                    // Readiness condition given to Task along with the action. It requires the
                    // lobby scene, SelectTableActivity as the current view, and the tutorial chain
                    // still finished.
                    Func<bool> onLobbyLoaded = () =>
                    {
                        return
                            InstanceBase<SceneSwitcher>.IsCompleteItilialize &&
                            InstanceBase<SceneSwitcher>.Instance.CurrentScene == SceneSwitcher.Scene.Lobby &&
                            NavigationController.IsInitialized &&
                            NavigationController.Instance.CurrentView != null &&
                            NavigationController.Instance.CurrentView is SelectTableActivity &&
                            InstanceBase<TutorialController>.Instance.IsChainFinished;
                    };
                    // The next time and the count are saved only here, after the prompt is shown,
                    // so a prompt that never appears uses up none of the allowed shows.
                    Action onActivityLoaded = () =>
                    {
                        AuthenticationActivity activityPrefab = UINavigatorData.GetViewByType<AuthenticationActivity>();
                        NavigationController.Instance.Show(activityPrefab);

                        int secondsToShow = DefaultSecondsBetweenAuthActivityShow;
                        if (InstanceBase<ConfigManager>.IsInitialized &&
                            InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("SecondsBetweenAuthActivityShow"))
                        {
                            secondsToShow = (int)InstanceBase<ConfigManager>.Instance.ServerConfigs["SecondsBetweenAuthActivityShow"][0];
                        }
                        // Now in UTC seconds plus the interval. For example, now 1000 with 86400
                        // gives 87400, which is cast to int when stored.
                        double newHideTimeSeconds = (TimeZoneInfo.ConvertTimeToUtc(System.DateTime.Now) - new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc) + new TimeSpan(0, 0, secondsToShow)).TotalSeconds;
                        InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt(ShowAuthActivityTimeKey, (int)newHideTimeSeconds);
                        InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt(AuthActivityShowCountKey, authActivityShowCount + 1);
                        InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.Save();
                    };

                    Task task = new Task(onActivityLoaded, onLobbyLoaded);
                    task.Start();
                }
            });
        }

        /// <summary>
        /// Returns true only when the VK platform is already signed in, so the caller acts at once.
        /// Otherwise it starts the platform sign-in and returns false, and onSuccess runs later
        /// only if sign-in succeeds. A missing platform is logged and returns false without any
        /// callback.
        /// </summary>
        public bool AuthenticateVK(Action onSuccess = null)
        {
            IsAlreadyAuthorized = false;
            ISocialPlatform vkSocialPlatform =
                InstanceBase<SocialManager>.Instance.GetPlatform("VkSocialPlatform");

            if (vkSocialPlatform == null)
            {
                FullLogs.LogError("AuthManager_AuthenticateVK_error", "VK platform is null.");
                return false;
            }

            if (vkSocialPlatform.IsAuthenticated == false)
            {
                vkSocialPlatform.localUser.Authenticate((success, error) =>
                {
                    Debug.Log($"AuthManager::AuthenticateVK() authenticate callback: success == {success}");
                    if (!string.IsNullOrEmpty(error))
                    {
                        FullLogs.LogError("AuthenticateVK_error", $"Error = {error.GetPrintableString()}.");
                    }
                    if (onSuccess != null && success) { onSuccess.Invoke(); }
                    if (AuthProviderCallbackReceived != null) { AuthProviderCallbackReceived.Invoke(AuthProvider.VK, success); }
                });

                return false;
            }
            return true;
        }

        /// <summary>
        /// While SocialManager is not fully initialized, this method resubscribes itself to
        /// OnInitialized and returns. Removing first keeps a single pending retry.
        /// </summary>
        private void RegisterExtendedVK()
        {
            IsAlreadyAuthorized = false;
            
            Debug.Log($"AuthManager::RegisterExtendedVK() call; SocialManager.IsCompleteItilialize: {InstanceBase<SocialManager>.IsCompleteItilialize}; SocialManager.IsInitialized: {InstanceBase<SocialManager>.IsInitialized}");
            if (!InstanceBase<SocialManager>.IsCompleteItilialize)
            {
                InstanceBase<SocialManager>.OnInitialized -= RegisterExtendedVK;
                InstanceBase<SocialManager>.OnInitialized += RegisterExtendedVK;
                return;
            }
            Debug.Log($"AuthManager::RegisterExtendedVK() begin");

            Action registerVKAction = () =>
            {
                InstanceBase<MultiplayerController>.Instance.AuthenticateVK(VkToken.Token, DeviceInfo.Guid);
            };

            // The VK token goes to the server either now, when already signed in, or from
            // AuthenticateVK's success callback, never both in one call.
            bool res = AuthenticateVK(registerVKAction);

            if (res) { registerVKAction.Invoke(); }
        }

        /// <summary>
        /// Defers the same way as RegisterExtendedVK until SocialManager is ready. It signs out
        /// only when the platform exists and is authenticated.
        /// </summary>
        public void VKSignOut()
        {
            if (!InstanceBase<SocialManager>.IsCompleteItilialize)
            {
                InstanceBase<SocialManager>.OnInitialized -= VKSignOut;
                InstanceBase<SocialManager>.OnInitialized += VKSignOut;
                return;
            }
            Debug.Log($"AuthManager::VKSignOut() begin");
            ISocialPlatform vkSocialPlatform = InstanceBase<SocialManager>.Instance.GetPlatform("VkSocialPlatform");

            if (vkSocialPlatform != null && vkSocialPlatform.IsAuthenticated)
            {
                vkSocialPlatform.SingOut(null);
            }
        }
        /// <summary>
        /// The platform is cached on the first frame it is found. Because the last status starts
        /// false, a platform that is already signed in raises VKAuthenticationStatusChanged with
        /// true on that first check.
        /// </summary>
        private VkSocialPlatform _vkSocialPlatform;
        private bool _isAuthenticatedVK = false;
        private void VKAuthStatusCheck()
        {
            if (!InstanceBase<SocialManager>.IsCompleteItilialize)
            {
                return;
            }
            if (_vkSocialPlatform == null)
            {
                _vkSocialPlatform = InstanceBase<SocialManager>.Instance.GetPlatform("VkSocialPlatform") as VkSocialPlatform;
                if (_vkSocialPlatform == null)
                {
                    return;
                }
            }
            if (_isAuthenticatedVK != _vkSocialPlatform.IsAuthenticated)
            {
                _isAuthenticatedVK = _vkSocialPlatform.IsAuthenticated;
                if (VKAuthenticationStatusChanged != null)
                {
                    VKAuthenticationStatusChanged.Invoke(_vkSocialPlatform.IsAuthenticated);
                }
            }
        }

        /// <summary>
        /// Requests sign-out from the native game services user without checking its state. A
        /// failure is only logged.
        /// </summary>
        public void GoogleSignOut()
        {
            Debug.Log($"AuthManager::GoogleSignOut() begin");
            NPBinding.GameServices.LocalUser.SignOut((success, error) =>
            {
                if (success)
                {
                    Debug.Log($"Local user is signed out successfully!");
                }
                else
                {
                    FullLogs.LogError("GoogleSignOut_error", $"Error = {error.GetPrintableString()}.");
                }
            });
        }

        /// <summary>
        /// Signs the native game services user in if needed, then loads the server auth code. The
        /// load runs even after a failed sign-in, and an error also writes isGooglePlayMissed as
        /// True to the saver.
        /// </summary>
        private void RegisterExtendedGoogle()
        {
            IsAlreadyAuthorized = false;

            Debug.Log($"AuthManager::RegisterExtendedGoogle() begin");

            if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                NPBinding.GameServices.LocalUser.Authenticate((success, error) =>
                {
                    Debug.Log("Local user authentication finished.");
                    if (!string.IsNullOrEmpty(error))
                    {
                        InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString("isGooglePlayMissed", "True");
                        FullLogs.LogError("AuthenticateWithGoogle_error", $"Error = {error.GetPrintableString()}.");
                    }

                    if (success)
                    {
                        Debug.LogFormat("Local user details= {0}.", NPBinding.GameServices.LocalUser);
                    }

                    LoadGoogleServerAuthCode();
                });
            }
            else
            {
                LoadGoogleServerAuthCode();
            }
        }

        /// <summary>
        /// When credentials arrive, the Android server auth code is sent with the device Guid and
        /// the Google callback reports true. Otherwise it reports false. Errors are logged but do
        /// not decide the result by themselves.
        /// </summary>
        private void LoadGoogleServerAuthCode()
        {
            IsAlreadyAuthorized = false;

            Debug.Log($"AuthManager::LoadGoogleServerAuthCode() begin");

            NPBinding.GameServices.LoadExternalAuthenticationCredentials((credentials, error) =>
            {
                bool authenticationResult = false;
                if (!string.IsNullOrEmpty(error))
                {
                    FullLogs.LogError("LoadGoogleServerAuthCode_error", $"Error = {error.GetPrintableString()}.");
                }
                if (credentials != null)
                {
                    InstanceBase<MultiplayerController>.Instance.AuthenticateGoogle(credentials.AndroidCredentials.ServerAuthCode, DeviceInfo.Guid);
                    authenticationResult = true;
                }
                if (AuthProviderCallbackReceived != null)
                {
                    AuthProviderCallbackReceived.Invoke(AuthProvider.Google, authenticationResult);
                }
            }
            );

        }

        #region Subscribers

        /// <summary>
        /// The registrations run inside MultiplayerModel.Execute, with one handler per event name,
        /// and each must be mirrored in UnsubscribeFromServerEvents. Reauthorize is not added here;
        /// the IsAuthorized setter adds it.
        /// </summary>
        private void SubscribeOnServerEvents()
        {    
            InstanceBase<MultiplayerModel>.Execute(() =>
            {
                InstanceBase<MultiplayerModel>.Instance.AddCallback("AuthError", OnAuthErrorReceived);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("BindProvider", OnProviderBinded);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("SwitchAccount", OnAccountSwitched);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("UpdateDeviceData", OnUpdateDeviceData);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("Authorization", OnExtendedRegistrationCompleted);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("Authorize", OnAuthorized);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("TokenExpiried", OnTokenExpiried);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("UserNotExists", OnUserNotExist);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("UpdateIDFA", OnUpdateIDFA);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("UpdateToken", OnTokenRefreshed);
            });
        }

        /// <summary>
        /// Removes every handler added above, the Reauthorize handler and the Disconnected handler.
        /// Each group is skipped when its singleton is not initialized.
        /// </summary>
        private void UnsubscribeFromServerEvents()
        {
            if (InstanceBase<MultiplayerModel>.IsInitialized)
            {
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("AuthError", OnAuthErrorReceived);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("BindProvider", OnProviderBinded);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("SwitchAccount", OnAccountSwitched);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("UpdateDeviceData", OnUpdateDeviceData);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("Authorization", OnExtendedRegistrationCompleted);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("Authorize", OnAuthorized);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("TokenExpiried", OnTokenExpiried);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("UserNotExists", OnUserNotExist);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("UpdateIDFA", OnUpdateIDFA);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("UpdateToken", OnTokenRefreshed);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("Reauthorize", OnReauthorize);
            }
            if (InstanceBase<MultiplayerController>.IsInitialized)
            {
                InstanceBase<MultiplayerController>.Instance.Disconnected -= OnDisconnected;
            }
        }

        #endregion
    }
}
