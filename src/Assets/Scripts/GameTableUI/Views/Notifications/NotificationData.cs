/*
 * Holds one notification: its type string, the sender's player info, an optional room and how long
 * to show it in seconds, all set only in the constructors.
 */
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Social;
using System;

namespace Assets.Scripts.GameTableUI.Views.Notifications
{
    public class NotificationData
    {
        public NotificationData(string type, SocialPlayerInfo playerInfo, float showTimeSec, Room roomInfo = null)
        {
            Type = type;
            PlayerInfo = playerInfo;
            RoomInfo = roomInfo;
            ShowTimeSec = showTimeSec;
        }

        /// <summary>
        /// Copies the four property values only; the copy points to the same PlayerInfo and
        /// RoomInfo objects as the source, and a null source throws.
        /// </summary>
        public NotificationData(NotificationData data)
        {
            Type = data.Type;
            PlayerInfo = data.PlayerInfo;
            RoomInfo = data.RoomInfo;
            ShowTimeSec = data.ShowTimeSec;
        }

        public string Type { get; private set; }
        public SocialPlayerInfo PlayerInfo { get; private set; }
        public Room RoomInfo { get; private set; }

        public float ShowTimeSec { get; private set; }
    }
}
