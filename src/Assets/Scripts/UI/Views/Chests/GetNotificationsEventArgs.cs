using System;
using System.Collections.Generic;
using Services.ServerNotifications;

namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// The player's pending server notifications; empty when the message lists none.
    /// </summary>
    public class GetNotificationsEventArgs : EventArgs
    {
        public GetNotificationsEventArgs(Dictionary<string, object> data)
        {
            Notifications = data.ContainsKey("Notifications") && data["Notifications"] != null
                ? (ServerNotification[])data["Notifications"]
                : new ServerNotification[0];
        }

        public ServerNotification[] Notifications { get; private set; }
    }
}
