using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views.Chests;
using Zentenex.Architecture.BaseClasses;

namespace Services.ServerNotifications
{
    /// <summary>
    /// Receives the player's server notifications and hands each to the first registered handler
    /// that takes it. A notification no handler takes waits and is offered again when a handler
    /// registers, when notifications arrive and when a scene opens. They are asked for after each
    /// sign-in. A taken notification is
    /// removed from the server with CompleteExecute.
    /// </summary>
    public class ServerNotificationsManager : InstanceBase<ServerNotificationsManager>
    {
        private readonly List<BaseNotification> _handlers = new List<BaseNotification>();
        private readonly List<ServerNotification> _waiting = new List<ServerNotification>();
        private readonly HashSet<string> _taken = new HashSet<string>();

        public override void Init()
        {
            base.Init();
            MultiplayerModel.Execute(() =>
                MultiplayerModel.Instance.AddCallback(MultiplayerCallbackType.PlayerNotificationsReceived, OnNotificationsReceived, false));
            SceneSwitcher.Execute(() => SceneSwitcher.Instance.SceneSwitched += scene => OfferAll());
            AuthManager.Execute(() => AuthManager.Instance.AuthenticationCompleted += RequestNotifications);
            RegisterNotifications(new Assets.Scripts.UI.Views.Lobby.Referal.ReferralNofitications());
        }

        /// <summary>
        /// Adds a handler (once per Id) and offers it the waiting notifications.
        /// </summary>
        public void RegisterNotifications(BaseNotification handler)
        {
            if (_handlers.Any(h => h.Id == handler.Id))
            {
                return;
            }

            _handlers.Add(handler);
            handler.Validate(this);
        }

        /// <summary>
        /// The player has seen the notification: the server drops it.
        /// </summary>
        public void CompleteExecute(string id)
        {
            _taken.Remove(id);
            _waiting.RemoveAll(n => n.Id == id);
            MultiplayerController.Instance.NotificationCompleted(id);
        }

        private void RequestNotifications()
        {
            MultiplayerController.Instance.GetNotifications();
        }

        internal void Offer(BaseNotification handler, string type)
        {
            foreach (ServerNotification notification in _waiting.Where(n => n.Type == type).OrderBy(n => n.Created).ToArray())
            {
                if (handler.OnNotificationRecived(notification))
                {
                    Take(notification);
                }
            }
        }

        private void OnNotificationsReceived(EventArgs eventArgs)
        {
            foreach (ServerNotification notification in ((GetNotificationsEventArgs)eventArgs).Notifications)
            {
                if (!_taken.Contains(notification.Id) && _waiting.All(n => n.Id != notification.Id))
                {
                    _waiting.Add(notification);
                }
            }

            OfferAll();
        }

        /// <summary>
        /// Each handler is offered the waiting notifications of its own type (its Validate).
        /// </summary>
        private void OfferAll()
        {
            foreach (BaseNotification handler in _handlers.ToArray())
            {
                handler.Validate(this);
            }
        }

        private void Take(ServerNotification notification)
        {
            _waiting.Remove(notification);
            _taken.Add(notification.Id);
        }
    }
}
