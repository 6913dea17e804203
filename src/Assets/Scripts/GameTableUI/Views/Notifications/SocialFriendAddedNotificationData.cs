/*
 * Holds the data for a "SocialFriendAdded" notification: the base notification fields plus an
 * avatar string and a name string. These are set directly, or copied from another notification
 * when that one is of this type.
 */
using Assets.Multiplayer.Social;

namespace Assets.Scripts.GameTableUI.Views.Notifications
{
    internal class SocialFriendAddedNotificationData : NotificationData
    {
        public SocialFriendAddedNotificationData(SocialPlayerInfo playerInfo, string vkAvatart, string vkName, float showTimeSec) : base("SocialFriendAdded", playerInfo, showTimeSec)
        {
            VkAvatar = vkAvatart;
            VkName = vkName;
        }

        public SocialFriendAddedNotificationData(NotificationData data) : base(data)
        {
            // If the source is a plain NotificationData, VkAvatar and VkName stay null while the
            // base fields are still copied.
            if (data is SocialFriendAddedNotificationData socialData)
            {
                VkAvatar = socialData.VkAvatar;
                VkName = socialData.VkName;
            }
        }

        public string VkAvatar { get; private set; }
        public string VkName { get; private set; }
    }
}
