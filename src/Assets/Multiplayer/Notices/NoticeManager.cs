/*
 * Keeps outgoing notices in _notices until the server confirms them. AddNotice stamps an id into
 * the message, saves important ones through ClientOnlySaver and tries a send; Update calls SendAll
 * whenever the resend time has passed, and sign-in completion calls it too. Send does nothing
 * while the socket is absent, not connected or the player is not authorized, so in those states a
 * notice is held, not dropped. A NoticeProcessed answer removes the notice by id and rewrites the
 * save, and Load merges saved messages back by their stamped id.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Service;
using Assets.Scripts.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace Assets.Multiplayer.Notices
{
    /// <summary>
    /// Guaranteed delivery for messages that must reach the server (purchases, chip grants,
    /// chests...). Each notice gets an id (MessageText.NoticeId) and is sent again after every
    /// sign-in and every ResendInterval seconds until the server answers NoticeProcessed with that
    /// id; nothing is sent while the player is not signed in. Important notices are also kept in the client save, so they survive a restart. A
    /// replaceable notice takes the place of a pending notice of the same message type.
    /// </summary>
    public class NoticeManager : InstanceBase<NoticeManager>
    {
        private const string SaveKey = "pending_notices";
        private const float ResendInterval = 10f;

        private class Notice
        {
            public Guid Id;
            public JObject Message;
            public bool IsImportant;
        }

        private readonly List<Notice> _notices = new List<Notice>();
        private IClient _socketClient;
        private bool _isConnected;
        private float _nextResendTime;

        public override void Init()
        {
            base.Init();
            ClientOnlySaver.OnLoadClientData += Load;
            ClientOnlySaver.OnSaveClientData += Save;
            MultiplayerModel.Execute(() =>
                MultiplayerModel.Instance.AddCallback(MultiplayerCallbackType.NoticeProcessed, OnNoticeProcessed, false));
            AuthManager.Execute(() => AuthManager.Instance.AuthenticationCompleted += SendAll);
        }

        internal void SetSocketClient(IClient socketClient)
        {
            if (_socketClient != null)
            {
                _socketClient.Connected -= OnConnected;
                _socketClient.Disconnected -= OnDisconnected;
            }

            _socketClient = socketClient;
            // Reset because the new client has not yet raised Connected; sends wait until it does.
            _isConnected = false;
            if (_socketClient != null)
            {
                _socketClient.Connected += OnConnected;
                _socketClient.Disconnected += OnDisconnected;
            }
        }

        /// <summary>
        /// Queues the message (made by JsonParser.CreateJObjectMessage) and sends it at once when
        /// connected and signed in.
        /// </summary>
        public void AddNotice(JObject message, bool isImportant, bool isReplaceable)
        {
            if (isReplaceable)
            {
                string messageType = message["MessageType"].ToFastString();
                // Every pending notice of the same MessageType goes, whatever its importance,
                // before the new one is queued.
                _notices.RemoveAll(n => n.Message["MessageType"].ToFastString() == messageType);
            }

            // The id is written into the caller's MessageText object, which must be a JObject; it
            // is the id OnNoticeProcessed matches against.
            var notice = new Notice { Id = Guid.NewGuid(), Message = message, IsImportant = isImportant };
            ((JObject)message["MessageText"])["NoticeId"] = notice.Id.ToString();
            _notices.Add(notice);
            if (isImportant)
            {
                // Saved before the send attempt, so the notice is in the save even if the app
                // stops before the server answers.
                SaveNow();
            }

            Send(notice);
        }

        private void Update()
        {
            // _nextResendTime advances only in SendAll, so the first frame after the interval
            // sends every pending notice again.
            if (_notices.Count == 0 || Time.unscaledTime < _nextResendTime)
            {
                return;
            }

            SendAll();
        }

        private void SendAll()
        {
            // A snapshot, so the loop is unaffected if the list changes while sending.
            foreach (Notice notice in _notices.ToArray())
            {
                Send(notice);
            }

            // Also reached from sign-in completion, which restarts the interval from that moment.
            _nextResendTime = Time.unscaledTime + ResendInterval;
        }

        private void Send(Notice notice)
        {
            if (_socketClient == null || !_isConnected || !AuthManager.IsInitialized || !AuthManager.Instance.IsAuthorized)
            {
                return;
            }

            _socketClient.Send(notice.Message.ToString(Formatting.None));
        }

        private void OnNoticeProcessed(EventArgs eventArgs)
        {
            Guid id = ((NoticeProcessedEventArgs)eventArgs).NoticeId;
            // An unknown or repeated id removes nothing and skips the save.
            if (_notices.RemoveAll(n => n.Id == id) > 0)
            {
                SaveNow();
            }
        }

        private void OnConnected(object sender, EventArgs e)
        {
            _isConnected = true;
        }

        private void OnDisconnected(object sender, DisconnectedEventArgs e)
        {
            _isConnected = false;
        }

        private void SaveNow()
        {
            if (InstanceBase<ClientOnlySaver>.IsInitialized)
            {
                InstanceBase<ClientOnlySaver>.Instance.Save();
            }
        }

        private void Save(ISmartHashtable table)
        {
            var saved = new JArray();
            foreach (Notice notice in _notices)
            {
                // Ordinary notices are left out, so they do not outlive a restart.
                if (notice.IsImportant)
                {
                    saved.Add(notice.Message);
                }
            }

            table.SetString(SaveKey, saved.ToString(Formatting.None));
        }

        private void Load(ISmartHashtable table)
        {
            string saved = table.GetString(SaveKey, null);
            if (string.IsNullOrEmpty(saved))
            {
                return;
            }

            foreach (JToken message in JArray.Parse(saved))
            {
                // The id comes from the stamp AddNotice put in the message; a value that is not a
                // Guid makes the constructor throw.
                var id = new Guid(message["MessageText"]["NoticeId"].ToFastString());
                // Skips notices already queued, so loading twice adds no duplicates.
                if (_notices.Exists(n => n.Id == id))
                {
                    continue;
                }

                _notices.Add(new Notice { Id = id, Message = (JObject)message, IsImportant = true });
            }
        }
    }
}
