using System;
using UnityEngine;

namespace Services.LocalNotifications.Android
{
    /// <summary>
    /// Options for one Android notification. Vibrate, Sound and Light start as true, so a caller
    /// must switch them off explicitly. Reusing an Id targets the same notification for update or
    /// cancel.
    /// </summary>
    public class
        NotificationParams
    {
        /// <summary>
        ///     Unique identifier of the Notification (a user-defined numeric id
        ///     useful for updating or canceling notifications).
        /// </summary>
        public int
            Id;

        /// <summary>
        ///     TimeSpan argument indicating delay after which notification should be displayed.
        /// </summary>
        public TimeSpan
            Delay;

        /// <summary>
        ///     The title displayed in the Notification when it's displayed within
        ///     the system tray.
        /// </summary>
        public string
            Title;

        /// <summary>
        ///     The text displayed in the Notification below the title.
        /// </summary>
        public string
            Message;

        /// <summary>
        ///     Text to be shown upon initial receipt of the notification.
        ///     If set to null no ticker would be  displayed.
        /// </summary>
        public string
            Ticker;

        /// <summary>
        ///     Icon that will be displayed in the Status Bar for the notification.
        /// </summary>
        public NotificationIcon
            SmallIcon;

        /// <summary>
        ///     A color to use to tint the small icon.
        /// </summary>
        public Color
            SmallIconColor;

        /// <summary>
        ///     Icon that will be displayed at right side.
        ///     If set to null no large icon will be displayed.
        /// </summary>
        public string
            LargeIcon;

        /// <summary>
        ///     Vibrate option switch. Notifications by default would vibrate.
        /// </summary>
        public bool
            Vibrate = true;

        /// <summary>
        ///     Sound option switch. Notifications by default would produce a basic sound.
        /// </summary>
        public bool
            Sound = true;


        /// <summary>
        ///     LED light option switch.
        /// </summary>
        public bool
            Light = true;
    }

    /// <summary>
    /// Title and status-bar icon for a scheduled notification. The icon defaults to Bell when none
    /// is given.
    /// </summary>
    public struct Setting
    {
        public readonly NotificationIcon Icon;
        public readonly string Title;

        public Setting(string title, NotificationIcon icon = NotificationIcon.Bell)
        {
            // Assigning a fresh value first gives every readonly field a value before the
            // constructor returns.
            this = new Setting();
            Icon = icon;
            Title = title;
        }
    }
}
