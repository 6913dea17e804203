/*
 * Queues HTTP calls to one game server, polls them on each FixedUpdate and routes every response
 * to the callbacks registered for its request ID. It also signs in through a social web view or a
 * device id, and saves and loads the tokens. Each public request method builds a URL from
 * ZentenexUrl and passes it to CallRequest, which reuses the queued Request of an ID already in
 * flight and adds the new caller's callbacks to that ID's RequestDataEvents. FixedUpdate picks up
 * finished WWW objects: bodies without an "error" key fire success and are removed, server errors
 * go through RequestGetDataError, which may refresh or clear the token and rebuild the request,
 * and stale requests are reset or flushed by a timeout sweep. _requestCreated, _requestEvents and
 * _requests are static and shared. SetAuthDefault must set the server path before FixedUpdate does
 * any work, and Init must create AuthService before a request or Load uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.Interfaces;
using Zentenex.Helper;
using static Zentenex.Server.AuthService;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using ISaveLoad = Zentenex.Architecture.Interfaces.ISaveLoad;


namespace Zentenex.Server
{
    /// <summary>
    /// Singleton through InstanceBase; the same instance also takes part in saving and loading and
    /// in the tree loader through Loading and GetGroup.
    /// </summary>
    public class SyrinoAuth :Zentenex.Architecture.BaseClasses.InstanceBase<SyrinoAuth>,ISaveLoad,Zentenex.Architecture.UnityTreeLoader.ITreeLoaderReceiver{

        /// <summary>
        /// Receives every response body that parses as JSON, including bodies that carry an "error"
        /// key; it is not raised for transport failures or bodies that fail to parse.
        /// </summary>
        public static event Action<JObject> EventAllMessageReceiver;
        /// <summary>
        /// When true, new requests, callback registrations and social logins fail at once, and
        /// FixedUpdate stops polling the queue; it is only read once the singleton is initialized,
        /// and Init sets it back to false.
        /// </summary>
        public bool DisableInternet;
        
        #region Server Path

        /// <summary>
        /// Path pieces appended to FullPathToApi; SyncGet and SyncPost are the same path and differ
        /// only by the HTTP method the caller passes.
        /// </summary>
        public static class ZentenexUrl
        {
            public const string prefix = "https://";
            public const string ApiPath = "/api/";

            public const string AuthKey = "auth/";
            public const string FacebookAuth = "facebook";
            public const string GoogleAuth = "google";
            
            public const string UserData = "user/";
            public const string Refresh = "auth/refresh/";
            public const string Udid = "auth/idfaudid/";
            public const string Leaderboard = "leaderboard/";
            public const string SyncGet = "sync/";
            public const string SyncPost = "sync/";
            public const string Flush = "user/flush";
            public const string Migrate = "user/migrate";
            public const string TornamentTime = "tourtime/";
            public const string Purchase = "purchase/";
            public const string IapAnalitics = "user/iap/";
            public const string Bundles = "bundles/";
            public const string ConfigInfo = "configs/info";
            public const string ConfigRaw = "configs/raw";
            public const string PurchaseEnd = "google";

            public static string ServerPath { get; private set; }
            public static string FullPathToApi { get; private set; }

            public static void Init(string serverPath)
            {
                ServerPath = serverPath;
                FullPathToApi = prefix + ServerPath + ApiPath;
                
                InternetControler.FullPathToApi = FullPathToApi;
            }
        }
        
        #endregion

        #region Request

        /// <summary>
        /// Each value is one slot with its own in-flight flag and callback list; social logins and
        /// queued HTTP requests share these slots.
        /// </summary>
        public enum ID_Requsts
        {
            AuthFacebook,
            AuthUdid,
            AuthGoogle,
            GetUserData,
            GetUserDataByUdid,
            PostSync,
            GetSync,
            GetTimer,
            GetLeaderboard,
            Refresh,
            Flush,
            ChangeNickName,
            Validate,
            Migrate,
            GetBundles,
            GetConfigInfo,
            GetConfigRaw,
            IapAnalytics,
        }

        public enum TypeRequest
        {
            POST,
            GET,
        }

        /// <summary>
        /// Per-ID callbacks, collected from every caller of an ID until the response arrives.
        /// </summary>
        private static readonly Dictionary<ID_Requsts, RequestDataEvents> _requestEvents;
        /// <summary>
        /// Per-ID in-flight flag; true from the first call for an ID until the response is handled,
        /// the web view closes, or the queue is cleared.
        /// </summary>
        private static readonly Dictionary<ID_Requsts,bool> _requestCreated;
        /// <summary>
        /// Queue polled by FixedUpdate; items are added at the end and removed by RequestRemove or
        /// ClearRequest.
        /// </summary>
        private static readonly LinkedList<Request> _requests;

        /// <summary>
        /// Fills both maps with every ID before any instance exists, so indexing them by any ID
        /// never misses.
        /// </summary>
        static SyrinoAuth()
        {
            _requestCreated = new Dictionary<ID_Requsts, bool>();
            _requestEvents = new Dictionary<ID_Requsts, RequestDataEvents>();
            
            ConstructMapRequests();
            _requests = new LinkedList<Request>();
        }

        private static void ConstructMapRequests()
        {
            // Enum.GetValues gives every declared ID, so adding an ID to the enum is enough to
            // give it a slot.
            Array values = Enum.GetValues(typeof(ID_Requsts));
            
            foreach (ID_Requsts value in values.OfType<ID_Requsts>())
            {
                _requestCreated[value] = false;
                _requestEvents[value] = new RequestDataEvents();
            }
        }

        /// <summary>
        /// Holds the success and failure callbacks of all callers waiting on one ID; Success or
        /// Failed fires them all together, and Dispose drops them so the next request of that ID
        /// starts with an empty list.
        /// </summary>
        private class RequestDataEvents :IDisposable
        {
            public RequestDataEvents()
            {
            }
            
            private event Action<JObject> _onSuccess;
            private event Action _onFailed;

            /// <summary>
            /// Null handlers are skipped, so a caller can register only a success or only a failure
            /// callback.
            /// </summary>
            public void Add(Action<JObject> onSuccess, Action onFailed)
            {
                if (onSuccess != null)
                {
                    _onSuccess += onSuccess;
                }

                if (onFailed != null)
                {
                    _onFailed += onFailed;
                }
            }

            public void Failed()
            {
                if (_onFailed != null)
                {
                    _onFailed.Invoke();
                }
            }

            public void Success(JObject data)
            {
                if (_onSuccess != null)
                {
                    _onSuccess.Invoke(data);
                }
            }

            public void Dispose()
            {
                _onSuccess = null;
                _onFailed = null;
            }
        }

        /// <summary>
        /// True while a request or web view for this ID is in flight.
        /// </summary>
        public static bool RequestWork(ID_Requsts ID)
        {
            return _requestCreated[ID];
        }

        #endregion

        #region private data

        /// <summary>
        /// Set while a reconnect is running; ReConnect returns at once while it is set.
        /// </summary>
        private bool _reConnectLock;

        #endregion

        #region Init Services

        /// <summary>
        /// Reads AuthService, which is null until Init has run.
        /// </summary>
        public bool isAuth => AuthService.isAuth;
        public AuthService AuthService { get; private set; }

        /// <summary>
        /// Default reconnect, set by SetAuthDefault; it receives the failure callback passed to
        /// ReConnect.
        /// </summary>
        public static Action<Action> OnAuthDefault { get; private set; }
        /// <summary>
        /// Optional coroutine factory that Loading runs and waits on.
        /// </summary>
        public static Func<System.Collections.IEnumerator> OnBeginLoading { get; set; }
        
        /// <summary>
        /// The path is stored before the empty check, so an empty path is kept; FixedUpdate then
        /// stays idle because it returns while ServerPath is empty.
        /// </summary>
        public static void SetAuthDefault(Action<Action> authDefault, string serverPath)
        {
            ZentenexUrl.Init(serverPath);
            
            if (string.IsNullOrEmpty(serverPath))
            {
                SyrinoLogger.LogError($"SyrinoAuth:: SetAuthDefault() serverPath == null");
            }
            
            OnAuthDefault = authDefault;
        }
        
        /// <summary>
        /// Creates a new AuthService each time it runs, so any tokens held before are replaced;
        /// Load relies on this object existing.
        /// </summary>
        public override void Init()
        {
            base.Init();
            
            DisableInternet = false; 
            AuthService = new AuthService();
        }

        /// <summary>
        /// Raised on every completed connect attempt, including web view failures and closes, with
        /// the caller's failure callback.
        /// </summary>
        public static event Action<Action> OnServerCompliteConnect;
        
        /// <summary>
        /// Releases the reconnect lock before notifying subscribers, so a subscriber may start a
        /// new ReConnect.
        /// </summary>
        public void CompliteConnect(Action onFailed = null)
        {
            _reConnectLock = false;
            Reloader.SetNewState("LOADING_PAGE_REQUEST_TO_SERVER", 1, 0.15f);
            OnServerCompliteConnect?.Invoke(onFailed);
        }

        /// <summary>
        /// Only one reconnect runs at a time. The lock is released by CompliteConnect: on a
        /// successful device sign-in, or when the web view closes or fails. A failed fallback
        /// device sign-in also releases it. If the default
        /// reconnect never reaches CompliteConnect, later calls are ignored.
        /// </summary>
        public void ReConnect(bool defaultRecontect = true, Action onFaled = null)
        {
            if(_reConnectLock)
            {
                return;
            }

            _reConnectLock = true; 
            
            // The default path hands control to the registered handler; without one, or when
            // defaultRecontect is false, a device-id sign-in runs with DeviceInfo.Guid and Idfa.
            if (defaultRecontect && OnAuthDefault != null)
            {
                OnAuthDefault.Invoke(onFaled);
            }
            else
            {
                // On success AuthUdid calls CompliteConnect, which releases the lock; the failure
                // lambda releases it here.
                AuthUdid(DeviceInfo.Guid, DeviceInfo.Idfa, null, () =>
                {
                    _reConnectLock = false;
                    onFaled?.Invoke();
                });
            }
        }

        
        

        #endregion


        #region Auth Facebook / Google

        #region private data

        /// <summary>
        /// Transport error texts treated as going offline; RequestFaliedGetData needs the error
        /// text to equal one of them exactly, since Contains on an array compares whole strings.
        /// </summary>
        private readonly string[] _templaytesOfflineErrorArray = {  "Could not resolve host",
            "Unable to resolve host",
            "offline"};
        
        #endregion

        #region WebView

        /// <summary>
        /// One web view reference for all social logins; CreateWebView overwrites it and
        /// CloseWebView destroys it.
        /// </summary>
        private UniWebView _webView;

        private void WebViewRequest(ID_Requsts service, Action<JObject> onGetData, Action onFaled)
        {
            string facebookStr = "facebook";
            string googleStr = "google";
            
            // Example: AuthGoogle builds FullPathToApi + "auth/google/"; any other ID takes the
            // facebook path.
            string lastStr = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.AuthKey}";

            switch (service)
            {
                case ID_Requsts.AuthFacebook:
                    lastStr += $"{facebookStr}/";
                    break;
                case ID_Requsts.AuthGoogle:
                    lastStr += $"{googleStr}/";
                    break;
                default:
                    lastStr += $"{facebookStr}/";
                    break;
            }
            
            // If this service is already in flight, the caller's callbacks join the open login and
            // no second web view is created; with internet disabled onFaled runs at once.
            if(!_NeedRequestCreate(service, onGetData, onFaled))
            {
                return;
            }

            CreateWebView(lastStr);
            
            
            // A failed page load fires the failure callbacks, then closes the view, which clears
            // the slot, and reports a completed connect so the reconnect lock is released.
            _webView.OnLoadComplete += (webView, success, errorMessage) =>
            {
                if (!success)
                {
                    SyrinoLogger.LogError($"SyrinoAuth:: Auth_{service}() OnLoadComplete. ErrorMessage: {errorMessage}");
                    _requestEvents[service].Failed();
                    
                    CloseWebView(service);
                    CompliteConnect();
                }
            };

            // Closing by the user clears the slot's callbacks without firing the failure ones,
            // then reports a completed connect; returning true lets the view close.
            _webView.OnWebViewShouldClose += (view) =>
            {
                SyrinoLogger.LogError($"SyrinoAuth:: WebViewRequest() OnWebViewShouldClose.");
                CloseWebView(service);
                CompliteConnect();
                return true;
            };
        }
        
        public void AuthFacebook(Action<JObject> onGetData, Action onFaled)
        {
            WebViewRequest(ID_Requsts.AuthFacebook, onGetData, onFaled);
        }
        
        public void AuthGoogle(Action<JObject> onGetData, Action onFaled)
        {
            WebViewRequest(ID_Requsts.AuthGoogle, onGetData, onFaled);
        }

        /// <summary>
        /// Handles the message the login page sends back: builds a JSON object with the "access"
        /// and "refresh" values and an optional parsed "action", then completes the slot chosen by
        /// message.path.
        /// </summary>
        private void OnReceivedMessageAuth(UniWebView webView, UniWebViewMessage message)
        {
            if (Debug.isDebugBuild)
            {
                SyrinoLogger.Log("SyrinoAuth:: OnReceivedMessageAuth: " + message.path);
            }
            
            var _json = new JObject();
            _json["access"] = message.args["access"].ToString();
            _json["refresh"] = message.args["refresh"].ToString();

            try
            {
                if (message.args.ContainsKey("action"))
                {
                    // The action text is re-encoded and cut at the first '#': "{\"k\":1}#abc"
                    // becomes "{\"k\":1}". A '#' at index 0 is kept, and if parsing fails the
                    // empty catch leaves "action" out of the result.
                    var bytes = System.Text.Encoding.Default.GetBytes(message.args["action"]);
                    string str = System.Text.Encoding.UTF8.GetString(bytes);

                    int startIndex = str.IndexOf('#');
                    if (startIndex > 0)
                    {
                        str = str.Substring(0, startIndex);
                    }

                
                    _json["action"] = JObject.Parse(str);
                }
            }
            catch
            {
            }

            ID_Requsts updateServerID;
            // Unknown paths complete the Facebook slot.
            switch (message.path)
            {
                case "facebook":
                    updateServerID = ID_Requsts.AuthFacebook;
                    break;
                case "google":
                    updateServerID = ID_Requsts.AuthGoogle;
                    break;
                default:
                    updateServerID = ID_Requsts.AuthFacebook;
                    break;
            }
            
            // Callbacks are fired, then cleared with _requestCreated, so the next social login of
            // this service opens a new web view.
            _requestEvents[updateServerID].Success(_json);
            CloseWebView(updateServerID);
        }

        /// <summary>
        /// With isRemoveEvents the slot is freed and its callbacks are dropped, so a later login of
        /// that service opens a fresh web view.
        /// </summary>
        private void CloseWebView(ID_Requsts id, bool isRemoveEvents = true)
        {
            if (_webView != null)
            {
                UnityEngine.Object.Destroy(_webView);
            }
            _webView = null;
            
            if (isRemoveEvents)
            {
                _requestCreated[id] = false;
                _requestEvents[id].Dispose();
            }
        }

        /// <summary>
        /// Reuses a GameObject named "WebView" and its component if present, otherwise creates
        /// them; the OnReceivedMessage handler is added to that component on each call.
        /// </summary>
        private void CreateWebView(string url)
        {
            var obj = UnityEngine.GameObject.Find("WebView") ?? new GameObject("WebView");
            _webView = obj.GetComponent<UniWebView>();
            if (_webView == null)
            {
                _webView = obj.AddComponent<UniWebView>();
            }
            _webView.toolBarShow = true;
            
            UniWebView.SetUserAgent("Mozilla/5.0 (Linux; U; Android 4.0.3; ko-kr; LG-L160L Build/IML74K) AppleWebkit/534.30 (KHTML, like Gecko) Version/4.0 Mobile Safari/534.30");

            // The Authorization header is sent with the page load only when a token is held, in
            // the same "JWT <token>" form that queued requests use.
            if (!string.IsNullOrEmpty(AuthService.AccessToken))
            {
                _webView.SetHeaderField("Authorization", "JWT " + AuthService.AccessToken);
            }

            _webView.bouncesEnable = true;
            _webView.url = url;
            _webView.OnReceivedMessage += OnReceivedMessageAuth;
            _webView.Load();

            // Shown right after Load is started, without waiting for the page to finish loading.
            _webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
        
        #endregion
        

        #endregion
        

        
        
        
        #region Server Request

        #region PostSync

        
        internal void GetBundleLinks(Action<JObject> onSuccess, Action onFailed, string needbundleNames)
        {
            // Same value as ZentenexUrl.Bundles.
            const string groupIDKey = "bundles/";
        
            string fullPath = ZentenexUrl.FullPathToApi + groupIDKey;

            Dictionary<string, string> postDatas = new Dictionary<string, string>();

            // Sent as a JSON body with four string fields; "fix" is always the string "true".
            postDatas.Add("platform", DeviceInfo.GetOS());
            postDatas.Add("quality", DeviceInfo.GetQuality());
            
            postDatas.Add("names", needbundleNames);
            postDatas.Add("fix", "true");

            // Uses its own GetBundles slot, so it does not share the in-flight flag and callbacks
            // with device-id sign-in.
            CallRequest(ID_Requsts.GetBundles, fullPath, false, false, TypeRequest.POST, postDatas, onSuccess, onFailed);
        }
        
        
        /// <summary>
        /// Names are joined with commas: ["a","b"] is sent as "a,b".
        /// </summary>
        internal void GetBundleLinks(Action<JObject> onSuccess, Action onFailed, string[] needbundleNames)
        {
            GetBundleLinks(onSuccess, onFailed, String.Join(",",needbundleNames));
        }
    #endregion
    
        #region ServerRequest

        /// <summary>
        /// Device-id sign-in; not pausable, so it is sent at once even without a valid token.
        /// </summary>
        public void AuthUdid(string udid, string idfa, Action<JObject> onGetData, Action onFaled)
        {
            string fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.Udid}";
            
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("udid", udid);
            postData.Add("idfa", idfa);

            // The token is stored through AuthService.Init before CompliteConnect and the caller's
            // callback, so both already see the signed-in state.
            CallRequest(ID_Requsts.AuthUdid, fullPath, false, false, TypeRequest.POST, postData, (result) =>
                {
                    AuthService.Init(result);
                    CompliteConnect();
                    
                    onGetData?.Invoke(result);

                }, onFaled);
        }
        
        
        /// <summary>
        /// Same path as GetUserData but sent as POST; canPause is true, so it is held until the
        /// access token is valid.
        /// </summary>
        public void ChangeNickName(string newName,Action<JObject> onGetData, Action onFaled)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.UserData}";
                
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("username", newName);
                
            CallRequest(ID_Requsts.ChangeNickName, fullPath, true, false, TypeRequest.POST,postData, onGetData,onFaled);
        }


        public void GetTornamentTime(Action<JObject> onGetData, Action onFaled)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.TornamentTime}";
            // Pausable, so it waits for a valid access token like ChangeNickName.
            CallRequest(ID_Requsts.GetTimer, fullPath, true, false, TypeRequest.GET, null, onGetData, onFaled);
        }
        
        public void Migrate(string action, Action<JObject> onGetData, Action onFaled)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.Migrate}";
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("action", action);
            
            // The action string is sent as the only JSON field; not pausable.
            CallRequest(ID_Requsts.Migrate, fullPath, false, false, TypeRequest.POST, postData, onGetData, onFaled);
        }
        
        
        

        public void GetLeaderboard(Action<JObject> onGetData, Action onFaled)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.Leaderboard}";
            // Not pausable, so it is sent at once with whatever token is held.
            CallRequest(ID_Requsts.GetLeaderboard, fullPath, false, false, TypeRequest.GET, null, onGetData, onFaled);
        }

        public void Refrash()
        {
            // Refreshes through AuthService; pausable requests resume when AuthService raises
            // onRefrash with true.
            AuthService.Refresh();
        }


        
        /// <summary>
        /// A GET, so the three pairs become the query string; a successful response also feeds
        /// ConnectServices.Init before the callbacks run.
        /// </summary>
        public void GetUserData(Action<JObject> onGetData, bool canTestConnectInternet, Action onFailed)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.UserData}";

            Dictionary<string, string> postDatas = new Dictionary<string, string>();

            postDatas.Add("platform", DeviceInfo.GetOS());
            postDatas.Add("quality", DeviceInfo.GetQuality());
            postDatas.Add("names", ServerOptional.GetBundlesName());

            CallRequest(ID_Requsts.GetUserData, fullPath, false, canTestConnectInternet,TypeRequest.GET, postDatas, onGetData, onFailed);
        }
        
        /// <summary>
        /// The udid is appended to the path; no failure callback is registered, so failures of this
        /// slot only reach callbacks other callers added.
        /// </summary>
        public void GetUserDataByUdid(string udid, bool canTestConnectInternet, Action<JObject> onGetData)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.UserData}{udid}";
            CallRequest(ID_Requsts.GetUserDataByUdid, fullPath, false, canTestConnectInternet,TypeRequest.GET, null, onGetData);
        }

        
        public void GetSync(Action<JObject> onGetData = null)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.SyncGet}";
            CallRequest(ID_Requsts.GetSync, fullPath, false, false, TypeRequest.GET, null, onGetData);
        }


        public void UserFlush(Action<JObject> onGetData = null)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.Flush}";
            // Pausable, held until the access token is valid.
            CallRequest(ID_Requsts.Flush, fullPath, true, false, TypeRequest.GET, null, onGetData);
        }

        public void GetConfigVersions(Action<JObject> onGetData)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.ConfigInfo}";
            CallRequest(ID_Requsts.GetConfigInfo, fullPath, false, false, TypeRequest.GET, null, onGetData);
        }

        public void GetConfigRaw(Action<JObject> onGetData)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.ConfigRaw}";
            CallRequest(ID_Requsts.GetConfigRaw, fullPath, false, false, TypeRequest.GET, null, onGetData);
        }

        public void PurchaseValidate(string recept, string transactionID, Action<JObject> onGetData, Action onFailed)
        {
            // Example: resolves to FullPathToApi + "purchase/google".
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.Purchase}{ZentenexUrl.PurchaseEnd}";
            Dictionary<string, string> postDatas = new Dictionary<string, string>();

            postDatas.Add("receipt", recept);
            postDatas.Add("transactionID", transactionID);

            // Debug builds log the receipt and transaction id.
            if (Debug.isDebugBuild)
            {
                SyrinoLogger.Log($"SyrinoAuth:: debug PurchaseValidate() SendValidate() transactionID: {transactionID}; recept: {recept}");
            }
            
            CallRequest(ID_Requsts.Validate, fullPath, false, false,TypeRequest.POST, postDatas, onGetData, onFailed);
        }

        public void IapAnalytics(string data, Action<JObject> onGetData, Action onFailed)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.IapAnalitics}";
            Dictionary<string, string> postDatas = new Dictionary<string, string>();

            postDatas.Add("data", data);
            
            // The data string is sent as one JSON field.
            CallRequest(ID_Requsts.IapAnalytics, fullPath, false, false,TypeRequest.POST, postDatas, onGetData, onFailed);
        }

        
        /// <summary>
        /// A successful response also feeds ConnectServices.Init before the callbacks run.
        /// </summary>
        public void PostSync(string state, Action<JObject> onGetData = null, Action onFailed = null)
        {
            var fullPath = $"{ZentenexUrl.FullPathToApi}{ZentenexUrl.SyncPost}";
            
            Dictionary<string, string> postSync = new Dictionary<string, string>();
            postSync.Add("state", state);
            
            CallRequest(ID_Requsts.PostSync, fullPath, false, false,TypeRequest.POST, postSync, onGetData, onFailed);
        }

        #endregion

        #region Call Request


        #region ServerStatic

        #region private data

        /// <summary>
        /// Set by RequestRemove and cleared at the start of each FixedUpdate; when set, that
        /// frame's timeout sweep is skipped.
        /// </summary>
        private static bool _IsFrameRequestDeleted;

        #endregion
        
        /// <summary>
        /// One queued HTTP call: owns its WWW, its headers and its timeout deadline, and can be
        /// paused until a valid token arrives.
        /// </summary>
        private class Request : IDisposable
        {
            /// <summary>
            /// Added to Timer.GetTimeOut() to give the deadline, in that timer's units.
            /// </summary>
            private const double TimeOut = 5000d;
            
            public readonly ID_Requsts ID;
            /// <summary>
            /// Server-reported errors allowed before RequestGetDataError gives up on the request.
            /// </summary>
            public const int MaxErrorCount = 7;
            
            private readonly Dictionary<string, string> _postData;
            private readonly Dictionary<string, string> _header;
            public readonly bool CanSetPause;
            /// <summary>
            /// -1 means the GET query string has not yet been appended; CreateRequest sets it so a
            /// rebuild does not append the parameters twice.
            /// </summary>
            private int _paramCount;
            private string _url;
            private readonly TypeRequest _type;
            
            /// <summary>
            /// A paused request gets no WWW here; it is built later by SetWork(true) or
            /// Reset(true).
            /// </summary>
            public Request(ID_Requsts id, string url, Dictionary<string, string> postData, bool canSetPause, bool testToConnectInternet, TypeRequest type)
            {
                ID = id;
                ErrorCount = 0;
                CanSetPause = canSetPause;
                _postData = postData;
                _type = type;
                _header = new Dictionary<string, string>() { { "Content-Type", "application/json" } };
                _url = url;
                _paramCount = -1;

                TimeOutEnd = Timer.GetTimeOut() + TimeOut;
                
                isTestToConnectInternet = testToConnectInternet;
                
                if (CanSetPause)
                {
                    // AuthService.onRefrash is static, so each pausable request stays subscribed
                    // until Dispose removes it.
                    AuthService.onRefrash += SetWork;
                    
                    // Paused when the singleton has no AuthService yet or its token is not valid.
                    isPause = Instance.AuthService == null || !Instance.AuthService.isCorrectAccessToken;
                }
                
                if (!isPause)
                {
                    CreateRequest();
                }
            }

            /// <summary>
            /// Reset pushes the deadline forward by TimeOut from the current timer value.
            /// </summary>
            public double TimeOutEnd { get; private set; }
            
            /// <summary>
            /// Null while paused, after a plain Reset and after Dispose; FixedUpdate skips a
            /// request while it is null.
            /// </summary>
            public WWW RequestData { get; private set; }
            public bool isPause { get; private set; }
            public int ErrorCount { get; set; }
            public bool isTestToConnectInternet { get; private set; }

            /// <summary>
            /// Once set, the flag stays set: false OR true is true, and a later false leaves it
            /// true.
            /// </summary>
            public void UpdateParam(bool testToConnectInternet)
            {
                isTestToConnectInternet |= testToConnectInternet;
            }

            /// <summary>
            /// Reads Instance.AuthService, so the singleton must be initialized before a request
            /// that is not paused is created.
            /// </summary>
            private void CreateRequest()
            {
                if (!string.IsNullOrEmpty(Instance.AuthService.AccessToken))
                {
                    _header["Authorization"] = "JWT " + Instance.AuthService.AccessToken;
                }

                switch (_type)
                {
                    case TypeRequest.GET:
                        // Example: {platform: A, quality: B} turns url into url +
                        // "?platform=A&quality=B"; keys and values are appended as given.
                        if (_paramCount == -1)
                        {
                            _paramCount = 0;

                            if (_postData != null)
                            {
                                foreach (var item in _postData)
                                {
                                    if(_paramCount != 0)
                                    {
                                        _url += "&";
                                    }
                                    else
                                    {
                                        _url += "?";
                                    }

                                    _url += item.Key + "=" + item.Value;

                                    _paramCount++;
                                }
                            }
                        }
                        
                        RequestData = new WWW(_url, null, _header);
                        
                        break;
                    
                    // The pairs become one JSON object of strings, sent as UTF-8 with the
                    // Content-Type header set in the constructor.
                    case TypeRequest.POST:
                        byte[] data = null;

                        if (_postData != null)
                        {
                            JObject jsonPostObject = new JObject();
                            
                            foreach (var item in _postData)
                            {
                                jsonPostObject[item.Key] = item.Value;
                            }

                            data = System.Text.Encoding.UTF8.GetBytes(jsonPostObject.ToString());
                            _paramCount = _postData.Count;
                        }
                        else
                        {
                            _paramCount = 0;
                            SyrinoLogger.LogError("Error _paramCount == 0. Url: " + _url);
                        }
                        
                        RequestData = new WWW(_url, data, _header);
                        
                        break;
                }
            }

            /// <summary>
            /// With autoReCall the request is rebuilt at once with the current token; without it
            /// RequestData stays null, so it only moves again through SetWork or the timeout sweep.
            /// </summary>
            public void Reset(bool autoReCall = false)
            {
                RequestData?.Dispose();

                if (autoReCall)
                {
                    SetWork(true);
                }
                else
                {
                    RequestData = null;
                }
                
                TimeOutEnd = Timer.GetTimeOut() + TimeOut;
            }

            /// <summary>
            /// false only pauses and keeps the current WWW; true disposes it and rebuilds with the
            /// current token.
            /// </summary>
            private void SetWork(bool state)
            {
                isPause = !state;

                if (isPause)
                {
                    return;
                }

                RequestData?.Dispose();
                
                CreateRequest();
            }

            /// <summary>
            /// Unsubscribes first, so a later onRefrash cannot rebuild a request that has left the
            /// queue.
            /// </summary>
            public void Dispose()
            {
                if (CanSetPause)
                {
                    AuthService.onRefrash -= SetWork;
                }

                if (RequestData == null)
                {
                    return;
                }

                RequestData.Dispose();
                RequestData = null;
            }

            public override string ToString()
            {
                return $"ID:{ID} url:{_url} Type:{_type} RequestData url:{(RequestData == null ? string.Empty : RequestData.url)}";
            }

        }

        #region Static InternetData

        /// <summary>
        /// Reads nothing from the singleton before it is initialized.
        /// </summary>
        private static bool IsDisableInternet()  
        {
            return IsInitialized && Instance.DisableInternet;
        }
        

        /// <summary>
        /// Attaches callbacks to an ID without sending anything; they fire with the next response
        /// for that ID.
        /// </summary>
        public static void AddActionToRequest(ID_Requsts request, Action<JObject> onGetData = null, Action onFailed = null)
        {
            if (IsDisableInternet())
            {
                onFailed?.Invoke();
                return;
            }
            
            _requestEvents[request].Add(onGetData, onFailed);
        }

        /// <summary>
        /// Always registers the callbacks, and returns true only for the caller that finds the slot
        /// free. Example: two calls in a row return true, then false, and both callers' callbacks
        /// fire on the one response.
        /// </summary>
        private static bool _NeedRequestCreate(ID_Requsts id, Action<JObject> onGetData, Action onFailed)
        {
            if(IsDisableInternet())
            {
                onFailed?.Invoke();
                return false;
            }
            
            AddActionToRequest(id, onGetData, onFailed);
            if (_requestCreated[id] == false)
            {
                return _requestCreated[id] = true;
            }
            return false;
        }

        /// <summary>
        /// Only the first caller's url, body, method and pause setting are used; later callers of
        /// an ID in flight contribute their callbacks and their testConnectInternet flag.
        /// </summary>
        public static void CallRequest(ID_Requsts id, string url, bool canPause, bool testConnectInternet, TypeRequest type ,Dictionary<string, string> postData = null, Action<JObject> onGetData = null, Action onFaled = null)
        {
            if(IsDisableInternet())
            {
                onFaled?.Invoke();
                return;
            }
            
            if (!_NeedRequestCreate(id, onGetData, onFaled))
            {
                try
                {
                    // If the flag says in flight but no queued Request has this ID, First throws.
                    // The request is then created for the flag that is already set.
                    _requests.First(request => request.ID == id).UpdateParam(testConnectInternet);
                }
                catch(Exception)
                {
                    _requests.AddLast(new Request(id, url, postData, canPause, testConnectInternet, type));
                }
                
                return;
            }

            _requests.AddLast(new Request(id, url, postData, canPause, testConnectInternet, type));
        }
        
        /// <summary>
        /// Pausable requests past their deadline are reset, rebuilt at once only when the token is
        /// valid. The first request past its deadline that is not pausable stops the loop and
        /// flushes the whole queue as failed.
        /// </summary>
        private void TestOnTimeOut()
        {
            var isTimeOuted = false;
            
            foreach (var request in _requests.Where(request => Timer.GetTimeOut() >= request.TimeOutEnd))
            {
                if(!request.CanSetPause)
                {
                    isTimeOuted = true; 
                    break;
                }
                
                request.Reset(AuthService.isCorrectAccessToken);
            }

            if(!isTimeOuted)
            {
                return;
            }
            
            TestOnTimeOutOnPingComplite(true);
        }

        /// <summary>
        /// The Any check runs before ClearRequest empties the queue; only a queue that held a
        /// request asking for connection tests reports the error to InternetControler.
        /// </summary>
        private void TestOnTimeOutOnPingComplite(bool internetConnected)
        {
            if(_requests.Any(request => request.isTestToConnectInternet))
            {
                ClearRequest();
                
                InternetControler.Instance.ErrorInternetOrServerNotAvaible(internetConnected, null);
            }
            else
            {
                ClearRequest();
            }
        }

        /// <summary>
        /// With failed true each removed ID's failure callbacks run; either way its in-flight flag
        /// is cleared.
        /// </summary>
        public static void ClearRequest(bool failed = true)
        {
            if (_requests != null)
            {
                // Iterates over a copy, because Failed handlers may issue new requests into
                // _requests. Only the copied requests are removed, so requests added during these
                // callbacks stay queued.
                LinkedList<Request> temp = new LinkedList<Request>(_requests);
                
                foreach (Request r in temp)
                {
                    if(r == null)
                    {
                        continue;
                    }
                    
                    r.Dispose();
                    _requests.Remove(r);

                    if (_requestCreated.ContainsKey(r.ID))
                    {
                        _requestCreated[r.ID] = false;
                    }

                    if(failed && _requestEvents.ContainsKey(r.ID))
                    {
                        _requestEvents[r.ID].Failed();
                    }
                }
            }
        }

        #endregion

        #region FixedUpdate Methods

        /// <summary>
        /// FixedUpdate is Unity's fixed-step callback, so polling and the timeout sweep run at the
        /// physics rate.
        /// </summary>
        private void FixedUpdate()
        {
            if (string.IsNullOrEmpty(ZentenexUrl.ServerPath))
            {
                return;
            }
            
            // The flag is cleared before the DisableInternet check. TestOnTimeOut therefore runs
            // on frames where no request was removed, so a stalled queue is still swept.
            _IsFrameRequestDeleted = false;
            
            if(DisableInternet)
            {
                return;
            }
            
            // Walks the live queue with node.Next while handlers may call RequestRemove on the
            // current node. The Request is removed from the LinkedList by value, which detaches
            // that node. Handlers must not remove any node other than the one being processed.
            // Removals are only flagged in _IsFrameRequestDeleted, and the timeout sweep runs once
            // after the loop when nothing was removed.
            for (var node = _requests.First; node != null; node = node.Next)
            {
                Request request = node.Value;
                // After RequestRemove detaches the current node, its Next is null, so the walk
                // ends for this frame and later requests wait for the next FixedUpdate.
                if (request != null && request.RequestData != null && !request.isPause && request.RequestData.isDone)
                {
                    // Only an error with an empty body counts as a transport failure; an error
                    // response that carries a body goes to the success path, where its "error" key
                    // decides.
                    if (!string.IsNullOrEmpty(request.RequestData.error) && string.IsNullOrEmpty(request.RequestData.text))
                    {
                        RequestFaliedGetData(request);
                    }
                    else
                    {
                        RequestSuccessGetData(request);
                    }
                }
            }

            if(!_IsFrameRequestDeleted)
            {
                TestOnTimeOut();
            }
        }

        /// <summary>
        /// Frees the slot and drops its callbacks, so callers must fire Success or Failed before
        /// calling this.
        /// </summary>
        private static void RequestRemove(Request request)
        {
            _IsFrameRequestDeleted = true;
            
            _requestCreated[request.ID] = false;
            _requestEvents[request.ID].Dispose();
            request.Dispose();

            if (_requests.Contains(request))
            {
                _requests.Remove(request);
            }
        }

        /// <summary>
        /// Retries are limited to requests that asked for connection tests, with an offline error
        /// and fewer than 7 server-reported errors, outside the scene named "Loader"; ErrorCount
        /// only grows in RequestGetDataError.
        /// </summary>
        private void RequestFaliedGetData(Request request)
        {
            if(request.isTestToConnectInternet &&
               request.RequestData.error != null && 
               request.ErrorCount < 7 && 
               _templaytesOfflineErrorArray.Contains(request.RequestData.error) &&
               UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Loader"
            )
            {
                // The WWW is dropped but the request stays queued with a fresh deadline while
                // InternetControler decides.
                request.Reset();
                _onCompliteCallPing(true, request);
                return;
            }

            _requestEvents[request.ID].Failed();
            RequestRemove(request);
        }

        /// <summary>
        /// The request fails and is removed only through InternetControler's callback; if pings
        /// cannot be tested, it waits for the timeout sweep instead.
        /// </summary>
        private void _onCompliteCallPing(bool internetConnected, Request request)
        {
            if(InternetControler.Instance.isCanTestPing)
            {
                InternetControler.Instance.ErrorInternetOrServerNotAvaible(internetConnected, () =>
                {
                    _requestEvents[request.ID].Failed();
                    RequestRemove(request);
                });
            }
         }

        /// <summary>
        /// Parses the body; an "error" key sends it to RequestGetDataError, otherwise the callbacks
        /// fire and the request is removed.
        /// </summary>
        private void RequestSuccessGetData(Request request)
        {
            var text = request.RequestData.text;

            try
            {
                JObject jsonResult = JObject.Parse(text);
                if (jsonResult["error"] != null)
                {
                    RequestGetDataError(request, jsonResult["error"].ToString());
                }
                else
                {
                    // PostSync and GetUserData bodies reach ConnectServices.Init before the
                    // callbacks, so callbacks see the updated state.
                    switch (request.ID)
                    {
                        case ID_Requsts.PostSync:
                        case ID_Requsts.GetUserData:
                            ConnectServices.Init(jsonResult);
                            break;
                        case ID_Requsts.Validate:
                            if (Debug.isDebugBuild && Application.isEditor)
                            {
                                SyrinoLogger.Log("SyrinoAuth:: debug RequestSuccessGetData(ID_Requsts.Validate)  body: " + jsonResult);
                            }
                            
                            break;
                    }
                    
                    _requestEvents[request.ID].Success(jsonResult);
                    RequestRemove(request);
                }
                
                if(EventAllMessageReceiver != null)
                {
                    EventAllMessageReceiver.Invoke(jsonResult);
                }

            }
            catch(Exception ex)
            {
                // Parse errors and exceptions thrown by any handler above land here; the failure
                // callbacks then run even if success callbacks of the same slot already ran.
                SyrinoLogger.LogErrorFormat("RequestSuccessGetData:request:{3}; error: {0}; Message: {1}; Stack:{2}", text, ex.Message, ex.StackTrace, request.ToString()); 
                
                _requestEvents[request.ID].Failed(); 
                RequestRemove(request);
            }
        }

        /// <summary>
        /// Counts the error first, so the limit wins over every case below.
        /// </summary>
        private void RequestGetDataError(Request request, string error)
        {
            request.ErrorCount++;
            // Example: the 7th server error on one request fails it whatever its text.
            if (request.ErrorCount >= Request.MaxErrorCount)
            {
                _requestEvents[request.ID].Failed();
                RequestRemove(request);
                return;
            }
            
            switch (error)
            {
                // Removed without firing any callback.
                case "invalid_input_data":
                    RequestRemove(request);
                    break;
                case "expired_access_token":
                    // The request is reset without a WWW; a pausable one is rebuilt when onRefrash
                    // raises true, and one that is not pausable is flushed by the timeout sweep.
                    AuthService.SetPause(true);
                    AuthService.Refresh();

                    request.Reset();
                    
                    break;
                case "permission_denied":
                case "invalid_access_token":
                case "invalid_refresh_token":
                case "user_not_exist":
                    AuthService.SetPause(true);
                    AuthService.ClearToken();
                    
                    // The token is cleared before ReConnect, so the reconnect signs in again
                    // rather than reusing it. ReConnect is skipped while _reConnectLock is set,
                    // and that lock is released by CompliteConnect or a failed fallback sign-in.
                    ReConnect(false);
                    
                    // Rebuilt at once with whatever token is held after the clear.
                    request.Reset(true);
                    
                    break;
                // Removed without firing any callback.
                case "no_party":
                    RequestRemove(request);
                    break;
                default:
                    SyrinoLogger.LogError("SyrinoAuth:: RequestGetDataError() Не описанная ошибка " + error);
                    _requestEvents[request.ID].Failed();
                    RequestRemove(request);
                    break;
            }
        }

        #endregion
        
        #endregion
        
        #endregion
        
        #endregion


        #region Save/Load

        /// <summary>
        /// The nickname is always written; tokens are written only when signed in or when a token
        /// was stored before. Example: never signed in and nothing stored writes only the nickname.
        /// </summary>
        public void Save(ISmartHashtable smartHashtable)
        {
            smartHashtable.SetString("NickName", ConnectServices.NickName);
            
            if(!AuthService.isAuth && smartHashtable.GetString("AccessToken", String.Empty) == String.Empty)
            {
                return;
            }
            
            smartHashtable.SetString("AccessToken", AuthService.AccessToken);
            smartHashtable.SetString("RefreshToken", AuthService.RefreshToken);
        }

        /// <summary>
        /// A stored access token restores the session without a request; otherwise the default
        /// reconnect runs, so AuthService must already exist from Init.
        /// </summary>
        public void Load(ISmartHashtable smartHashtable)
        {
            var tokenAccess = smartHashtable.GetString("AccessToken", String.Empty);
            var tokenRefresh = smartHashtable.GetString("RefreshToken", String.Empty);
            
            ConnectServices.NickName = smartHashtable.GetString("NickName", "EMPTY_NICKNAME");
            
            if (tokenAccess != String.Empty)
            {
                AuthService.Init(tokenAccess, tokenRefresh, null);
            }
            else
            {
                ReConnect(); 
            }
        }
        #endregion



        /// <summary>
        /// Yields nothing when no OnBeginLoading is set, so loading goes on at once.
        /// </summary>
        public System.Collections.IEnumerator Loading()
        {
            if(OnBeginLoading != null)
            {
                yield return StartCoroutine(OnBeginLoading());
            }
        }

        /// <summary>
        /// The group is a fixed value that does not depend on any state.
        /// </summary>
        public int GetGroup()
        {
            return 2;
        }
    }

}
