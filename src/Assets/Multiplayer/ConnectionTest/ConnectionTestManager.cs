/*
 * Runs a reachability check while the game is offline and holds the findings until they can be
 * reported. OnDisconnected starts the RunTests coroutine, which pings each address once per test
 * value in turn and waits frame by frame for the single shared _lastResult slot that the ping
 * event fills. Finished results wait in _results until OnConnect, or the end of a run that
 * finishes while connected, finds analytics ready; they are then sent once and cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Multiplayer.ConnectionTest
{
    /// <summary>
    /// When the connection to the server drops, pings the configured addresses once per test
    /// value (a timeout in seconds) and, once connected again, reports the results to analytics.
    /// A drop during a running test does not start another one.
    /// </summary>
    public class ConnectionTestManager : InstanceBase<ConnectionTestManager>
    {
        [SerializeField]
        private string[] _addresses = new string[0];

        [SerializeField]
        private float[] _testValues = new float[0];

        private readonly IConnectionTest _connectionTest = new PingConnectionTest();
        /// <summary>
        /// Address to timeout to result; a repeated address or test value overwrites the earlier
        /// entry. Null when nothing is waiting to be sent.
        /// </summary>
        private Dictionary<string, Dictionary<float, ConnectionTestResult>> _results;
        private ConnectionTestResult _lastResult;
        private bool _isTesting;
        private bool _isConnected;
        private bool _isAppPaused;

        public override void Init()
        {
            base.Init();
            _connectionTest.OnGetPing += result => _lastResult = result;
        }

        public void OnConnect()
        {
            _isConnected = true;
            TrySendResults();
        }

        public void OnDisconnected()
        {
            _isConnected = false;
            if (_isTesting || _addresses.Length == 0 || _testValues.Length == 0)
            {
                return;
            }

            StartCoroutine(RunTests());
        }

        private IEnumerator RunTests()
        {
            _isTesting = true;
            var results = new Dictionary<string, Dictionary<float, ConnectionTestResult>>();
            foreach (string address in _addresses)
            {
                var addressResults = new Dictionary<float, ConnectionTestResult>();
                results[address] = addressResults;
                foreach (float testValue in _testValues)
                {
                    // Cleared first so the wait below ends only on the answer to this ping, not on
                    // the previous one.
                    _lastResult = null;
                    _connectionTest.Ping(address, testValue);
                    while (_lastResult == null)
                    {
                        yield return null;
                    }

                    addressResults[testValue] = _lastResult;
                }
            }

            _results = results;
            _isTesting = false;
            TrySendResults();
        }

        private void TrySendResults()
        {
            // A run that ends while offline keeps its results here, and a later run replaces any
            // that are still unsent.
            if (!_isConnected || _results == null || !AnalyticsManager.IsInitialized)
            {
                return;
            }

            AnalyticsManager.Instance.SendConnectionTestInfo(_results, _isAppPaused);
            _results = null;
        }

        private void OnApplicationPause(bool isPaused)
        {
            _isAppPaused = isPaused;
        }
    }
}
