/*
 * Buffers log events as InfluxDB-style line records and posts them over HTTP, one at a time, from
 * Unity's frame loop. The producers (LogMessage, LogMessageToCustomTable, LogPings, LogException
 * and, when console forwarding is on, HandleLog) enqueue LogMessage values under _messagesLocker.
 * Update drains the queue through Send, which dequeues at most one record per time step and starts
 * SendCoroutine for it. Init must run before any of these, since it creates the queue and the lock
 * object. Sending is gated by a minimum app version from the server config: below it the queue is
 * discarded every frame, and while the config is not yet available records are still sent.
 */
using Assets.Scripts.Config;
using Extensions.Tasks;
using Facebook.Unity;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Logs
{
    /// <summary>
    /// Remote Logger.
    /// </summary>
    public class RemoteLogger : InstanceBase<RemoteLogger>
    {
        /// <summary>
        /// Upper bound on requests in flight at once; a dequeued record that finds the bound
        /// reached is dropped, not requeued.
        /// </summary>
        private int _maxSendCount = 50;

        /// <summary>
        /// Requests started by SendCoroutine and not yet finished; incremented before the request
        /// and decremented after it completes.
        /// </summary>
        private int _sendCount;

        private string _platform;

        /// <summary>
        /// Remote logger username.
        /// </summary>
        [SerializeField]
        private string _username;

        /// <summary>
        /// Remote logger password.
        /// </summary>
        [SerializeField]
        private string _password;

        /// <summary>
        /// Remote logger precision.
        /// </summary>
        [SerializeField]
        private string _precision;

        /// <summary>
        /// Default table name that LogMessage and LogException pass first to LogMessage.Create;
        /// when it is empty, both refuse to enqueue.
        /// </summary>
        [SerializeField]
        private string _table;

        /// <summary>
        /// Logger console output.
        /// </summary>
        [SerializeField]
        private bool _isPostLogConsole;

        /// <summary>
        /// Earliest Utilities.TotalSeconds value at which Send may dequeue again; set one unit
        /// ahead after each dequeue.
        /// </summary>
        private long _nextSendTime;

        /// <summary>
        /// Pending records, oldest first; Send takes from the front.
        /// </summary>
        private Queue<LogMessage> _messages;

        /// <summary>
        /// Guards every Enqueue, Dequeue and Clear of _messages.
        /// </summary>
        private object _messagesLocker;

        /// <summary>
        /// Cached result of GetCurrentVersionStatus; it stays None, and is recomputed every frame,
        /// until the server config with the minimum version is available.
        /// </summary>
        private VersionStatus _currenVersionStatus;

        public override void Init()
        {
            base.Init();

            _messages = new Queue<LogMessage>();
            _messagesLocker = new object();

            // HandleLog is hooked to Unity's log only when this serialized flag is set, so
            // uncaught exceptions are forwarded only then.
            if (_isPostLogConsole)
            {
                Application.logMessageReceived += HandleLog;
            }
        }

        public void Update()
        {
            // Recomputed only while still None, so once Greater or Lower is decided the config is
            // not read again.
            if (_currenVersionStatus == VersionStatus.None)
                _currenVersionStatus = GetCurrentVersionStatus();

            // None sends too, so records produced before the config arrives are not held back.
            if (_currenVersionStatus == VersionStatus.Greater || _currenVersionStatus == VersionStatus.None)
            {
                Send();
            }
            else if (_currenVersionStatus == VersionStatus.Lower)
            {
                lock (_messagesLocker)
                {
                    // An app below the minimum version discards everything queued, on every frame.
                    _messages.Clear();
                }
            }
        }

        private VersionStatus GetCurrentVersionStatus()
        {
            string persentVersion;
            if (ConfigManager.IsInitialized &&
                ConfigManager.Instance.ServerConfigs != null &&
                ConfigManager.Instance.ServerConfigs.ContainsKey("MinimumVersionLogs"))
            {
                // Only the first element of the config entry is used, as the minimum version text.
                persentVersion = ConfigManager.Instance.ServerConfigs["MinimumVersionLogs"][0].ToString();
            }
            else
            {
                // A missing config or key leaves the status undecided, so Update tries again next
                // frame.
                return VersionStatus.None;
            }
            var appVersion = new AppVersion(Application.version);
            var persentAppVersion = new AppVersion(persentVersion);

            // Major, Minor and Maintenance are compared in order, and an equal version counts as Greater.
            // Example: 1.4.2 against minimum 1.4.0 gives Greater, 1.3.9 gives Lower.
            return (appVersion.Major > persentAppVersion.Major || (appVersion.Major == persentAppVersion.Major &&
                    (appVersion.Minor > persentAppVersion.Minor || (appVersion.Minor == persentAppVersion.Minor && appVersion.Maintenance >= persentAppVersion.Maintenance))))
                ? VersionStatus.Greater
                : VersionStatus.Lower;
        }

        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="eventType">Event type.</param>
        /// <param name="message">The message.</param>
        /// <param name="status">[optional] Status.</param>
        public void LogMessage(string eventType, string message, string status = null)
        {
            // Unlike the other producers, this one also requires the singleton to be initialized;
            // before that, calls are dropped silently.
            if (!IsInitialized)
                return;

            // Credentials and table are read through Instance, the singleton, not through this
            // object.
            if (string.IsNullOrEmpty(Instance._username) ||
                string.IsNullOrEmpty(Instance._password) ||
                string.IsNullOrEmpty(Instance._table))
            {
                SyrinoLogger.Log("Invalid log data");
                return;
            }

            lock (_messagesLocker)
            {
                _messages.Enqueue(Assets.Scripts.Logs.LogMessage.Create(_table, eventType, message, status));
            }
        }
        /// <summary>
        /// Works like LogMessage but writes to the caller's table; that table is not checked for
        /// empty, and IsInitialized is not checked.
        /// </summary>
        public void LogMessageToCustomTable(string eventType, string message, string table, string status = null)
        {
            if (string.IsNullOrEmpty(Instance._username) || string.IsNullOrEmpty(Instance._password))
            {
                SyrinoLogger.Log("Invalid log data");
                return;
            }
            lock (_messagesLocker)
            {
                _messages.Enqueue(Assets.Scripts.Logs.LogMessage.Create(table, eventType, message, status));
            }
        }

        /// <summary>
        /// Enqueues a record built elsewhere as it is; only the credentials are checked.
        /// </summary>
        public void LogPings(LogMessage message)
        {
            if (string.IsNullOrEmpty(Instance._username) ||
                string.IsNullOrEmpty(Instance._password))
            {
                SyrinoLogger.Log("Invalid log data");
                return;
            }

            lock (_messagesLocker)
            {
                _messages.Enqueue(message);
            }
        }

        public void LogException(Exception ex, string tag = "")
        {
            if (string.IsNullOrEmpty(Instance._username) ||
                string.IsNullOrEmpty(Instance._password) ||
                string.IsNullOrEmpty(_table))
            {
                SyrinoLogger.Log("Invalid log data");
                return;
            }
            // A null or empty tag becomes "no_tag".
            tag = string.IsNullOrEmpty(tag) ? "no_tag" : tag;
            lock (_messagesLocker)
            {
                // TrimStart removes any leading run of 'a' and 't' characters from the stack
                // trace, so "at Game.Run()" becomes " Game.Run()" and follows the literal " at ".
                // The status is always "error".
                _messages.Enqueue(Assets.Scripts.Logs.LogMessage.Create(_table, "exception", $"tag: {tag}; {ex.Message} at {ex.StackTrace.TrimStart("at".ToCharArray())}", "error"));
            }
        }

        private void Send()
        {
            // An empty queue returns before the throttle timestamp is touched, so the first record
            // after an idle spell goes out at once.
            if (_messages.Count == 0)
                return;

            // Together with the +1 below, at most one record leaves the queue per TotalSeconds
            // step; for example, 30 queued records take about 30 steps.
            if (Utilities.TotalSeconds(DateTime.Now) < _nextSendTime) return;

            _nextSendTime = Utilities.TotalSeconds(DateTime.Now) + 1;
            LogMessage next;

            lock (_messagesLocker)
            {
                next = _messages.Dequeue();
            }

            // A record with an empty payload is discarded after being dequeued and still uses up
            // the throttle slot.
            if (next.LogData.Length == 0)
                return;

            // Hands the record to SendCoroutine through TaskCoroutineArgs, so Send returns without
            // waiting for the HTTP call.
            new TaskCoroutineArgs<LogMessage>(next, SendCoroutine).Start();
        }

        private IEnumerator SendCoroutine(LogMessage log)
        {

            // The payload is echoed to the local log before the cap check, so it appears even when
            // the record is then dropped.
            SyrinoLogger.Log(Encoding.UTF8.GetString(log.LogData));

            // When the cap is reached, the record is discarded without a request.
            if (_sendCount >= _maxSendCount) yield break;
            _sendCount++;

            // The body is the UTF-8 line record. Credentials and precision go in the query string,
            // and the target database comes from ConfigManager.Instance.LoggerTable, not from
            // _table, which is the measurement name inside the record.
            WWW sendLog = new WWW(
                $"{"https://metrics.example"}/write?" +
                $"u={_username}&p={_password}&precision={_precision}" +
                $"&db={ConfigManager.Instance.LoggerTable}",
                log.LogData,
                new Dictionary<string, string>
                {
                    { "Content-Type", "text/plain" }
                });

            // Polls once per frame until the request finishes.
            while (!sendLog.isDone)
                yield return null;

            // Decremented on success and on error alike.
            _sendCount--;

            if (!string.IsNullOrEmpty(sendLog.error))
            {
                // A failed request is only reported to the local log; the record is not retried.
                SyrinoLogger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + "RemoteLogger:: Error: " + sendLog.error);
            }
            else
            {
                SyrinoLogger.Log(DateTime.Now.ToString("HH:mm:ss.fff") + "RemoteLogger:: Success");
            }
        }

        private void HandleLog(string logEntry, string stackTrace, LogType logType)
        {
            // Skips entries mentioning "RemoteLogger", so this logger's own status lines do not
            // loop back in as new records.
            if (logEntry.Contains("RemoteLogger"))
                return;

            if (logType == LogType.Error ||
               logType == LogType.Exception ||
               logType == LogType.Assert)
            {
                string fullLog = $"{logEntry} at {stackTrace}";

                // Only Exception creates a record, with event "uncaught_exception" and status
                // "error"; Error and Assert are matched but enqueue nothing.
                switch (logType)
                {
                    case LogType.Exception:
                        LogMessage("uncaught_exception", fullLog, "error");
                        break;
                    case LogType.Error:
                    case LogType.Assert:
                        break;
                }
            }
        }

        /// <summary>
        /// None means not yet decided, Greater means the app version is at or above the configured
        /// minimum, and Lower means below it.
        /// </summary>
        private enum VersionStatus
        {
            None,
            Greater,
            Lower
        }
    }
}
