/*
 * Pings the server's time endpoint with a short timeout and reports reachability to callers while
 * updating the server clock on success. Only one request is in flight at a time, tracked by
 * _pingRequester. Callers that arrive during a request can join OnComplitePing through
 * PingAyncForce. The event is snapshotted and cleared before it fires, so each callback runs once
 * per request.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;

namespace Zentenex.Server {
    public class InternetControler : InstanceBase<InternetControler> {
        private const string UrlRequest = "time";
        /// <summary>
        /// Converted to seconds in PingAsync: 800 / 1000f gives a 0.8 s window.
        /// </summary>
        private const int TimeOutPing = 800; //мсек
        public event Action<bool> OnComplitePing;

        /// <summary>
        /// Static, so the handler set by Init is shared by every instance until Init is called
        /// again.
        /// </summary>
        private static Action<bool, Action> _onErrorInternetOrServerNotAvaible;

        public static string FullPathToApi { get; set; }
        private WWW _pingRequester;

        public void Init(Action<bool, Action> onErrorInternetOrServerNotAvaible) {
            _onErrorInternetOrServerNotAvaible = onErrorInternetOrServerNotAvaible;
        }

        public bool isCanTestPing => _pingRequester == null;

        /// <summary>
        /// Unlike Ping, which ignores callers while a request is running, this attaches the
        /// callback to the running request so it still receives that result.
        /// </summary>
        public void PingAyncForce(Action<bool> onComplite, string callName = "") {
            if (isCanTestPing) {
                Ping(onComplite, callName);
            }
            else {
                if (onComplite == null) return;
                OnComplitePing += onComplite;
            }
        }

        public void Ping(Action<bool> onComplite, string callName = "") {
            if (!isCanTestPing) return;
            if (Debug.isDebugBuild) SyrinoLogger.Log($"InternetControler:: {callName} call Ping()");

            // With no network, only this caller is answered with false; callbacks already queued
            // for another request are left alone.
            if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable) {
                if (onComplite != null) onComplite(false);
                return;
            }

            if (onComplite != null) {
                OnComplitePing += onComplite;
            }

            CreateRequest();
        }


        private void CreateRequest() {
            try {
                _pingRequester = new WWW(FullPathToApi + UrlRequest); // Проверка на задержку
                StartCoroutine(PingAsync());
            }
            catch {
                // The snapshot is taken and the event cleared before the callbacks run, so a
                // callback that pings again registers for a new request.
                var completedCallbacks = OnComplitePing;
                OnComplitePing = null;

                if (_pingRequester != null) {
                    _pingRequester.Dispose();
                    _pingRequester = null;
                }

                if (completedCallbacks != null) {
                    completedCallbacks(false);
                }
            }
        }

        private IEnumerator PingAsync() {
            var startPingRequest = Time.unscaledTime;
            // Unscaled time keeps the timeout independent of Time.timeScale. For example, a start
            // at 10.0 gives a deadline of 10.8.
            var timeOut          = startPingRequest + TimeOutPing / 1000f;
            Timer.startTimeUpdate = Timer.GetTimeOutWith();

            yield return new WaitUntil(() => {
                return _pingRequester.isDone || Time.unscaledTime >= timeOut;
            });

            // The result depends only on finishing before the deadline. An error response that
            // arrives in time still yields true.
            var pingResult = _pingRequester.isDone && Time.unscaledTime < timeOut;
            var completedCallbacks = OnComplitePing;

            try {
                if (_pingRequester.isDone && string.IsNullOrEmpty(_pingRequester.error)) {
                    Timer.SetServerTime((double)JToken.Parse(_pingRequester.text)[UrlRequest]);
                }
            }
            finally {
                OnComplitePing = null;
                _pingRequester.Dispose();
                _pingRequester = null;
                if (completedCallbacks != null) {
                    completedCallbacks(pingResult);
                }
            }
        }

        public void ErrorInternetOrServerNotAvaible(bool internet, Action onClick = null) {
            if (Debug.isDebugBuild) SyrinoLogger.Log("InternetControler:: call ErrorInternetOrServerNotAvaible()");
            // Nothing happens if Init has not supplied a handler.
            if (_onErrorInternetOrServerNotAvaible == null) return;
            _onErrorInternetOrServerNotAvaible(internet, onClick);
        }
    }
}
