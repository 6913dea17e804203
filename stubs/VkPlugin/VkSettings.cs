// Stand-in for the VK plugin (Assets.VkApiForMobile): VkSettings and the Scopes permission bits.
using System;
using System.Collections.Generic;

namespace Assets.VkApiForMobile.Scripts
{
    /// <summary>
    /// The VK app's settings, kept on the VkSocialPlatform component. The app id and API version come from DURAK_VK_APP_ID and
    /// DURAK_VK_API_VERSION when set.
    /// </summary>
    [Serializable]
    public class VkSettings
    {
        public int VkAppId = ReadInt("DURAK_VK_APP_ID", 0);
        public int Scopes = global::Assets.VkApiForMobile.Scripts.Scopes.Friends | global::Assets.VkApiForMobile.Scripts.Scopes.Groups | global::Assets.VkApiForMobile.Scripts.Scopes.Offline;
        public string apiVersion = Read("DURAK_VK_API_VERSION", "5.131");
        public bool forceOAuth;
        public bool revoke;

        private static string Read(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static int ReadInt(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
        }
    }

    /// <summary>VK access rights, as the bits of the OAuth "scope" mask.</summary>
    public static class Scopes
    {
        public const int Notify = 1, Friends = 2, Photos = 4, Audio = 8, Video = 16, Stories = 64, Pages = 128,
            Status = 1024, Notes = 2048, Messages = 4096, Wall = 8192, Ads = 32768, Offline = 65536, Docs = 131072,
            Groups = 262144, Notifications = 524288, Stats = 1048576, Email = 4194304, Market = 134217728;

        private static readonly KeyValuePair<int, string>[] Names =
        {
            new KeyValuePair<int, string>(Notify, "notify"), new KeyValuePair<int, string>(Friends, "friends"),
            new KeyValuePair<int, string>(Photos, "photos"), new KeyValuePair<int, string>(Audio, "audio"),
            new KeyValuePair<int, string>(Video, "video"), new KeyValuePair<int, string>(Stories, "stories"),
            new KeyValuePair<int, string>(Pages, "pages"), new KeyValuePair<int, string>(Status, "status"),
            new KeyValuePair<int, string>(Notes, "notes"), new KeyValuePair<int, string>(Messages, "messages"),
            new KeyValuePair<int, string>(Wall, "wall"), new KeyValuePair<int, string>(Ads, "ads"),
            new KeyValuePair<int, string>(Offline, "offline"), new KeyValuePair<int, string>(Docs, "docs"),
            new KeyValuePair<int, string>(Groups, "groups"), new KeyValuePair<int, string>(Notifications, "notifications"),
            new KeyValuePair<int, string>(Stats, "stats"), new KeyValuePair<int, string>(Email, "email"),
            new KeyValuePair<int, string>(Market, "market"),
        };

        /// <summary>The names of the rights set in the mask, e.g. 2 | 65536 gives "friends", "offline".</summary>
        public static string[] GenerateScopeList(int scopes)
        {
            var list = new List<string>();
            foreach (var pair in Names)
                if ((scopes & pair.Key) != 0) list.Add(pair.Value);
            return list.ToArray();
        }
    }
}
