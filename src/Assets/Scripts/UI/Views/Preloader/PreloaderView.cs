/*
 * Runs the preloader as one coroutine started from Start. It waits for a chain of services to
 * report initialization, applies server settings, loads navigation maps, connects to the
 * multiplayer server, loads configs and gets the player authorized. It then loads the Lobby scene
 * and switches to the shared lobby UI. Progress advances by a fixed step at each stage, and the
 * label shows translated text keyed by a rising stage counter. ClientOnlySaver loads client data
 * alongside and sets the flag that the second wait loop checks. The coroutine ends early with a
 * dialog when the app version is below the configured minimum or the server-work flag is set.
 */
using Assets.Multiplayer;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.PreloaderUI;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.MinimumVersion;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.UIPool;
using Assets.Scripts.UI.Views.UIMap;
using Extensions.Tasks.Manager;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM;
using Zentenex.Helper;
using System.Collections;
using Assets.Scripts.Tasks.Implementations;
using Assets.Scripts.UI.UIScenes;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using TMPro;
using Zentenex.Modules.ResourcesSystem;
using Services.Ladder;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI;

namespace Assets.Scripts.UI.Views.Preloader
{
    class PreloaderView : View<ModelView>
    {
        /// <summary>
        /// Added to the progress bar five times (at stages 1 to 4 and after the Lobby scene loads),
        /// so a full run adds 100 percent.
        /// </summary>
        private const float ProgressStep = 20f;

        [SerializeField]
        private Progress _progress;
        [SerializeField]
        private Transform _viewsPool;
        [SerializeField]
        private UIViewsHolder _viewsHolder;
        [SerializeField]
        private TextMeshProUGUI _percentsLabel;
        [SerializeField]
        private PreloaderAuthView _authView;

        private bool _isClientDataLoaded;
        /// <summary>
        /// Set to ServerType.Prod when client data loads. The first SetupLoggerTable and
        /// UpdateSettings calls read it before the second wait loop checks _isClientDataLoaded.
        /// </summary>
        private ServerType _serverToConnect;
        private float _currentPersents;
        private AsyncOperation _loadLobby;
        private bool _isAnotherAccountDialogShowed;

        public override void Start()
        {
            base.Start();
            
            global::Zentenex.Helper.SyrinoLogger.AddLogger(Logger.Create());
            // The handler is attached before Load is called, so a load that reports back during
            // the Load call is still caught.
            global::Zentenex.Helper.ClientOnlySaver.OnLoadClientData += OnClientDataLoaded;
            ClientOnlySaver.Instance.Load();
            
            
            TaskManager.StartTask(Loading());
        }

        private void OnClientDataLoaded(ISmartHashtable smartHashtable)
        {
            // The handler removes itself, so only the first load event sets the server and the
            // flag.
            global::Zentenex.Helper.ClientOnlySaver.OnLoadClientData -= OnClientDataLoaded;
            _serverToConnect = ServerType.Prod;
            _isClientDataLoaded = true;
        }

        private IEnumerator Loading()
        {
            PlayerDataStorage.PlayerId = "temp_client_id";

            int state = 0;
            if (_percentsLabel != null)
            {
                _percentsLabel.text = string.Empty;
            }
            // First gate: resources, remote logger, config and connect settings must all be
            // initialized before settings for _serverToConnect are applied.
            while (!ResourcesService.IsCompleteItilialize || !RemoteLogger.IsInitialized || !ConfigManager.IsInitialized ||
                !ConnectSettingsManager.IsInitialized)
            {
                yield return null;
            }

            UpdateStateText(state);
            ConfigManager.Instance.SetupLoggerTable(_serverToConnect);
            yield return ConnectSettingsManager.Instance.UpdateSettings(_serverToConnect);

            UpdateStateText(++state);
            _progress.AddPersents(ProgressStep);

            // Second gate: adds the dispatcher, the resources system, the navigation controller,
            // the connection test manager and the client data flag set by OnClientDataLoaded.
            while (!Dispatcher.IsInit || !ResourcesSystem.IsInitialized || !ResourcesSystem.IsCompleteItilialize || !_isClientDataLoaded || !UINavigator.Core.NavigationController.IsInitialized || !global::Assets.Multiplayer.ConnectionTest.ConnectionTestManager.IsInitialized)
            {
                yield return null;
            }
            yield return ConfigManager.Instance.LoadNavigationMaps();
            NavigationController.Instance.NavigationMapParser = new MapParser();
            NavigationController.Instance.CoroutineExecutor = new NavigationControllerTaskExecutor();
            NavigationController.Instance.AttachNavigationMap(ConfigManager.Instance.NavigationMaps["PreloaderNavigationMap"]);
            UINavigatorData.Instance.UpdateViews(_viewsHolder.Views, _viewsPool);

            // yield break ends the coroutine here, so the preloader stays on the dialog and never
            // connects to the server.
            if (IsMinimumVesionGreater())
            {
                ShowMinimumVersionDialog();
                yield break;
            }

            if (ConfigManager.Instance.LocalConfigs.IsWorkOnServer)
            {
                ShowWorkOnServerDialog();
                yield break;
            }
            

            UpdateStateText(++state);
            _progress.AddPersents(ProgressStep);
            MultiplayerController.Instance.ConnectToServer();
            // Polls every frame with no timeout until the connection is reported.
            while (!MultiplayerController.Instance.IsConnected)
            {
                yield return null;
            }
           
            yield return new WaitForEndOfFrame();

            UpdateStateText(++state);
            _progress.AddPersents(ProgressStep);
            yield return ConfigManager.Instance.StartToLoadConfig();

            bool isDoneLoadedLobbyUI = false;
            // The lobby UI load is awaited later: the callback sets the flag, which is polled
            // before the auth panel is shown and before the Lobby scene loads.
            SharedUISceneHelper.WaitLoadingComplete("SharedLobbyUI", () => { isDoneLoadedLobbyUI = true; });

            _viewsPool.gameObject.SetActive(true);
            UpdateStateText(++state);
            _progress.AddPersents(ProgressStep);
            while (!AuthManager.IsCompleteItilialize)
            {
                yield return null;
            }
            
            // Unless the player is both already authorized and the panel is visible, a stored
            // access token triggers Authenticate. An empty token shows the auth panel once the
            // shared lobby UI has loaded.
            if (!AuthManager.Instance.IsAlreadyAuthorized || !_authView.IsVisible)
            {

                if (!string.IsNullOrEmpty(AuthManager.Instance.AccessToken))
                {
                    AuthManager.Instance.Authenticate(string.Empty);
                }
                else
                {
                    while(!isDoneLoadedLobbyUI)
                    {
                        yield return null;
                    }
                    _authView.Show();
                }
            }
            // Polls until authorized, but stops early when the panel is visible or when
            // IsAlreadyAuthorized becomes true; in that case the panel is shown first if it is
            // hidden.
            while (!AuthManager.Instance.IsAuthorized)
            {
                if (AuthManager.Instance.IsAlreadyAuthorized)
                {
                    if (!_authView.IsVisible)
                    {
                        while(!isDoneLoadedLobbyUI)
                        {
                            yield return null;
                        }
                        _authView.Show();
                    }
                    break;
                }
                if (_authView.IsVisible)
                {
                    break;
                }
                yield return null;
            }
            // Waits for the panel to finish hiding and for LadderManager to initialize. While the
            // panel is up, loading goes on only after its disappear timeline stops.
            while (_authView.IsVisible || !LadderManager.IsInitialized)
            {
                yield return null;
            }

            UpdateStateText(++state);

            while (!isDoneLoadedLobbyUI)
            {
                yield return null;
            }
            // LoadSceneAsync with only a name uses LoadSceneMode.Single, which replaces the scenes
            // that are open.
            AsyncOperation task = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Lobby");
            while (!task.isDone)
            {
                yield return null;
            }
            _progress.AddPersents(ProgressStep);
            LadderManager.Execute(LadderManager.Instance.GetLadderLeaderboard);
            SharedUISceneHelper.SwithTo("SharedLobbyUI");
        }

        /// <summary>
        /// Example: with application version 1.4.2 and minimum 1.5.0, Major is equal and Minor 4
        /// &lt; 5, so this returns true and the minimum-version dialog opens.
        /// </summary>
        private bool IsMinimumVesionGreater()
        {
            AppVersion userVersion = new AppVersion(UnityEngine.Application.version);
            AppVersion serverMinVersion = new AppVersion(ConfigManager.Instance.LocalConfigs.MinimumVersion);
            // Major, then Minor, then Maintenance are compared, so 2.1.0 counts as newer than 1.2.0.
            return userVersion.Major < serverMinVersion.Major || (userVersion.Major == serverMinVersion.Major &&
                (userVersion.Minor < serverMinVersion.Minor || (userVersion.Minor == serverMinVersion.Minor && userVersion.Maintenance < serverMinVersion.Maintenance)));
        }

        private void ShowMinimumVersionDialog()
        {
            ShowViewHandler.ShowContentDialog<MinimumVersionView>(
                "MinimumVersionDialog", "MESSAGE_WARNING_HEADER",
                (contentDialog, go) => { },
                false);
        }
        
        private void ShowWorkOnServerDialog()
        {
            ShowViewHandler.ShowContentDialog<Assets.Scripts.UI.Views.Lobby.Messages.CommonMessageView>(
                "WorksOnServerDialog", "MESSAGE_WARNING_HEADER",
                (contentDialog, go) => {
                    go.GetComponent<Assets.Scripts.UI.Views.Lobby.Messages.CommonMessageView>().SetData(
                        new System.Collections.Generic.Dictionary<string, object>() { { "Text", ResourcesService.Translate( "MESSAGE_WORK_ON_SERVER" )} , { "ShowSpinner", false } }
                    );
                },
                false);
        }

        private void UpdateStateText(int state)
        {

            if (_percentsLabel != null)
            {
                // On a full run the keys go from PRELOADER_STATE_0 to PRELOADER_STATE_5.
                _percentsLabel.text = ResourcesService.Translate("PRELOADER_STATE_" + state);
            }
        }
    }
}
