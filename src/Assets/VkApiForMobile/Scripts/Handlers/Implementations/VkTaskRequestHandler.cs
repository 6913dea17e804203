/*
 * Runs VK API calls as coroutines and retries each one until it succeeds or reaches the error
 * limit. Push queues a model. Update starts it once a valid token exists, wrapping it in a
 * RequestProcessTask whose pooled coroutine runs RequestProcess. RequestProcess builds the URL
 * from the token and API version, downloads it and parses the JSON. On an API error it passes
 * control to HandelVkErrorCode to wait, reauthenticate, show a captcha or confirm in a web view
 * before the next attempt. When its loop ends, the task removes itself from _requestModels and
 * returns its coroutine wrapper to the shared pool. SetLocalUser must run before any request
 * starts, because _settings is read on every attempt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Multiplayer.Service;
using Assets.Scripts.Logs;
using Assets.VkApiForMobile.Scripts.Helpers;
using Assets.VkApiForMobile.Scripts.Requests;
using com.calroRix.VkUnityPlugin;
using Extensions.Tasks;
using global::Zentenex.Architecture.BaseClasses;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace Assets.VkApiForMobile.Scripts.Handlers.Implementations
{
    public class VkTaskRequestHandler : IVkRequestHandler
    {
        /// <summary>
        /// Number of attempts allowed per request. It is passed to SetError and compared with
        /// model.ErrorCount, both to stop retrying and to decide when to send a remote log message.
        /// </summary>
        private const int MaxPermissibleErrors = 3;

        /// <summary>
        /// Prefixes for the error text stored on the model. They mark whether the failure came from
        /// parsing the body, from the transport, or from an error object returned by the API.
        /// </summary>
        public const string InvalidError = "InvalidError: ";
        public const string WWWError = "WWWError: ";
        public const string VkError = "VkError: ";

        /// <summary>
        /// Pool of coroutine wrappers. Because the field is static, every handler instance shares
        /// it. RequestProcessTask pops a wrapper from it and pushes the wrapper back on Dispose.
        /// </summary>
        private static readonly Stack<TaskCoroutineArgs<VkRequestModel>> _tasks = new Stack<TaskCoroutineArgs<VkRequestModel>>(10);

        private VkLocalUser _localUser;
        private VkSettings _settings;

        /// <summary>
        /// Outcome of the redirect confirmation for code 17: 0 while waiting, 1 on failure, 2 on
        /// success. Only the two web view event handlers set it to a nonzero value.
        /// </summary>
        private int _wait17Error;
        /// <summary>
        /// Requests that have started, in start order. Each entry is removed either by Cancel or by
        /// RequestProcess when its loop finishes.
        /// </summary>
        private readonly LinkedList<RequestProcessTask> _requestModels = new LinkedList<RequestProcessTask>();
        /// <summary>
        /// Models that have been pushed but not yet started. Update takes at most one of them per
        /// call.
        /// </summary>
        private readonly Queue<VkRequestModel> _pushQueue = new Queue<VkRequestModel>(8);

        public int RequestCount
        {
            get { return _requestModels.Count; }
        }

        public IEnumerable<VkRequestModel> ModelsExecuting
        {
            get
            {
                foreach (var requestModel in _requestModels)
                {
                    yield return requestModel.Model;
                }
            } 
        }

        public void SetLocalUser(VkLocalUser localUser, VkSettings settings)
        {
            _localUser = localUser;
            _settings = settings;
        }

        public void Push(VkRequestModel model)
        {
            _pushQueue.Enqueue(model);
            ((IInternalVkRequestModel)model).ChangeExecuteStatus(ExecuteStatus.WaitExecute);
        }

        /// <summary>
        /// Looks up a started task by RequestId, stops its coroutine and returns the wrapper to the
        /// pool. A model still waiting in _pushQueue is not found here, so it stays queued and will
        /// start later.
        /// </summary>
        public void Cancel(VkRequestModel model)
        {
            var node = _requestModels.First;
            while (node != null)
            {
                var task = node.Value;

                if (task.Model.RequestId.Equals(model.RequestId))
                {
                    _requestModels.Remove(node);
                    task.Stop();
                    task.Dispose();
                    ((IInternalVkRequestModel) model).ChangeExecuteStatus(ExecuteStatus.Canceled);
                    break;
                }
                node = node.Next;
            }
        }

        public void Update()
        {
            // Starts at most one request per call, and only while a non-expired token exists.
            // Without a token, queued models simply wait.
            if (!VkToken.HaveToken || VkToken.IsExpiresToken || _pushQueue.Count == 0)
                return;

            var model = _pushQueue.Dequeue();

            var task = new RequestProcessTask(model, RequestProcess);
            _requestModels.AddLast(task);

            task.Start();
        }

        private IEnumerator RequestProcess(VkRequestModel model)
        {
            var internalModel = (IInternalVkRequestModel) model;

            internalModel.ChangeExecuteStatus(ExecuteStatus.Executing);

            // Each pass is one attempt. The loop ends on a successful response through break, or
            // once ErrorCount is no longer below MaxPermissibleErrors.
            while (model.ErrorCount < MaxPermissibleErrors)
            {
                // The token is read on every attempt, so a value that changes between attempts is
                // used by the next one.
                var postInfo = string.Format("access_token={0}&v={1}", VkToken.Token, _settings.apiVersion);

                // A positive parameter count means RequestUrl already carries a query, so the
                // token string needs a joining ampersand. With zero parameters the string is
                // appended directly after RequestUrl.
                if (model.RequestParamsCount > 0)
                    postInfo = "&" + postInfo;

                Debug.LogFormat("In time: \"{0}\" call: {1}", Time.time, model.RequestUrl);

                var url = string.Format("{0}{1}", model.RequestUrl, postInfo);
                var www = new WWW(url);

                while (!www.isDone)
                    yield return null;

                var wwwError = www.error;
                // Transport failure is stored with code -1. It is retried after half a second of
                // unscaled time, and only the final attempt is sent to the remote log. The
                // continue skips the error-code handling because there is no body.
                if (!string.IsNullOrEmpty(wwwError))
                {
                    model.SetError(-1, WWWError + wwwError, MaxPermissibleErrors);

                    if (model.ErrorCount == MaxPermissibleErrors)
                    {
                        RemoteLogger.Instance.LogMessage("vk_request_www_error", wwwError);
                    }
                    else
                        yield return TaskHelper.WaitUnscaledTime(0.5f);

                    continue;
                }

                var result = www.text;
                JToken jError = null;
                try
                {
                    var o = JObject.Parse(result);
                    jError = o["error"];
                    // An error key marks an API error, and its code is passed to HandelVkErrorCode
                    // below. Any object without that key is stored as the result and ends the
                    // loop.
                    if (jError != null)
                    {
                        var errorCode = jError["error_code"].ToInt();

                        model.SetError(errorCode, VkError + jError["error_msg"].SelfToString(), MaxPermissibleErrors);
                    }
                    else
                    {
                        model.SetRequestResult(result, o);
                        break;
                    }
                }
                catch (Exception e)
                {
                    // A body that cannot be parsed, or lacks the expected error fields, is stored
                    // with code -2 and retried at once with no delay.
                    model.SetError(-2, InvalidError + e.Message, MaxPermissibleErrors);

                    if (model.ErrorCount == MaxPermissibleErrors)
                    {
                        RemoteLogger.Instance.LogMessage("vk_request_www_error", model.LastError);
                    }
                }

                var errorCode2 = model.LastErrorCode;

                // Only positive codes reach the handler, so -1 and -2 never do. The loop condition
                // is checked again after the handler returns.
                if (errorCode2 != null && errorCode2 > 0)
                    yield return HandelVkErrorCode(model, jError);
            }

            if (model.LastErrorCode != null)
            {
                var error = string.Format("Error for method: {0}; code: {1}", model.Method, model.LastErrorCode.Value);
                Debug.LogError(error);

                if (RemoteLogger.IsInitialized)
                {
                    // An ErrorCount of exactly int.MaxValue is reported under the serious event
                    // name. Any other count uses the plain one.
                    var isSerious = model.ErrorCount == int.MaxValue;
                    var eventType = isSerious ? "vk_error_serious" : "vk_error";
                    RemoteLogger.Instance.LogMessage(eventType, error);
                }
            }

            // Removes this request's own entry and returns its wrapper to the pool. If Cancel
            // already removed the entry, nothing is found here.
            var node = _requestModels.First;
            while(node!= null)
            {
                var task = node.Value;

                if (task.Model.RequestId == model.RequestId)
                {
                    task.Dispose();
                    _requestModels.Remove(node);
                    break;
                }
                node = node.Next;
            }
        }

        private IEnumerator HandelVkErrorCode(VkRequestModel model, JToken errorBody)
        {
            var errorCode = model.LastErrorCode.Value;

            if (errorCode != 17)
                Debug.LogError("Vk error: " + errorCode);

            // Codes not listed below take no action, so the next attempt begins at once.
            switch (errorCode)
            {
                case 2:
                case 4:
                case 8:
                case 18:
                case 23:
                case 29:
                case 100:
                case 101:
                case 200:
                case 201:
                case 203:
                case 300:
                case 500:
                case 600:
                case 603:
                    // These codes are handed to model.InvalidRequest, with no wait added here.
                    model.InvalidRequest();
                    break;

                case 6:
                case 9:
                case 10:
                    // Waits one second of unscaled time before the loop makes another attempt.
                    yield return TaskHelper.WaitUnscaledTime(1);
                    break;

                case 5:
                case 7:
                case 11:
                case 15:
                case 113:
                    // Starts reauthentication, then waits until the local user reports it is
                    // authenticated.
                    _localUser.Authenticate();
                    yield return TaskHelper.WaitTrueOrNull(() => _localUser != null && _localUser.authenticated);
                    break;

                case 107:
                    model.InvalidRequest();
                    break;

                case 14:
                    // Lets the global handler's captcha dialog process the model together with the
                    // raw error body. If no handler exists, the event is logged and the request is
                    // invalidated.
                    var errorHandler = GlobalErrorHandler.Instance;
                    if (errorHandler == null)
                    {
                        RemoteLogger.Execute(instance => instance.LogMessage("vk_error", "GlobalErrorHandler is null"));
                        model.InvalidRequest();
                        break;
                    }

                    yield return errorHandler.CaptchaDialog.StartProcessing(model, errorBody);
                    break;

                case 17:
                    // Loads the redirect from the error body into the shared web view and waits
                    // until a handler sets _wait17Error. A value of 1 invalidates the request; a
                    // value of 2 lets the loop try again.
                    var redirect = errorBody["redirect_uri"].SelfToString();

                    // Reset before subscribing, so a result left over from an earlier confirmation
                    // cannot end this wait.
                    _wait17Error = 0;
                    WebView.DidFailLoadWithErrorEvent += OnError17CompletedWithError;
                    WebView.DidFinishLoadEvent += OnError17Completed;
                    var webView = VkSocialPlatform.GetWebView();
                    webView.AutoShowOnLoadFinish = true;
                    webView.LoadRequest(redirect);

                    yield return TaskHelper.WaitTrueOrNull(()=> _wait17Error != 0);

                    if(_wait17Error == 1)
                        model.InvalidRequest();

                    break;
            }
        }
        
        private void OnError17CompletedWithError(WebView webview, string error)
        {
            // The events are static and fire for every web view, so views with other names are
            // ignored.
            if(webview.name != "VkWebView")
                return;

            // Both handlers are unsubscribed so that later page loads cannot change _wait17Error.
            WebView.DidFailLoadWithErrorEvent -= OnError17CompletedWithError;
            WebView.DidFinishLoadEvent -= OnError17Completed;

            Debug.LogError(error);
            webview.Hide();
            _wait17Error = 1;
        }

        private void OnError17Completed(WebView webview)
        {
            if (webview.name != "VkWebView") 
                return;

            Debug.Log("WebViewComplete:: Url:" + webview.URL);
            var url = webview.URL;
            // Only the blank OAuth page carries the result. Any other page is shown so the user
            // can act on it.
            if (url.StartsWith("https://oauth.vk.com/blank.html#", StringComparison.Ordinal))
            {
                WebView.DidFinishLoadEvent -= OnError17Completed;
                WebView.DidFailLoadWithErrorEvent -= OnError17CompletedWithError;
                webview.Hide();

                // Parses the fragment that follows the prefix. For example, success=1 gives 2,
                // while success=0 or a missing success key gives 1.
                var parameters = url.ParseResponseUrl("https://oauth.vk.com/blank.html#".Length);
                _wait17Error = parameters.ContainsKey("success")
                    ? parameters["success"] == "1" ? 2 : 1
                    : 1;
            }
            else
            {
                webview.Show();
            }
        }

        /// <summary>
        /// Pairs a model with a pooled coroutine wrapper. A popped wrapper is reused as is, so
        /// process is used only when the pool is empty.
        /// </summary>
        class RequestProcessTask : IDisposable
        {
            public readonly VkRequestModel Model;
            private readonly TaskCoroutineArgs<VkRequestModel> _executeRequestTask;

            public RequestProcessTask(VkRequestModel model, Func<VkRequestModel, IEnumerator> process)
            {
                Model = model;
                _executeRequestTask = _tasks.Count > 0 ? _tasks.Pop() : new TaskCoroutineArgs<VkRequestModel>(process);
            }

            /// <summary>
            /// Sets the model as the coroutine argument before every start, because a reused
            /// wrapper may still hold another model.
            /// </summary>
            public void Start()
            {
                _executeRequestTask
                    .SetInvokeArg(Model).Start();
            }

            public void Stop()
            {
                _executeRequestTask.Stop();
            }

            /// <summary>
            /// Returns the wrapper to the shared pool. After this call, the instance must not be
            /// started or stopped.
            /// </summary>
            public void Dispose()
            {
                _tasks.Push(_executeRequestTask);
            }
        }
    }
}
