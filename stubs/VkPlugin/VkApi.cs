// Stand-in for the VK API (the methods at api.vk.com/method/ that the project calls): the local VK user's friends, groups and app invitations, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.VkApiForMobile.Scripts.Models;
using Assets.VkApiForMobile.Scripts.Requests;
using Newtonsoft.Json.Linq;
using UnityEngine.SocialPlatforms;

namespace Assets.VkApiForMobile.Scripts
{
    /// <summary>
    /// Answers the project's VK API requests in place of VK, for the signed-in local user: his friends come from
    /// DURAK_VK_FRIENDS ("id:Name,id:Name"; none when unset), he is in no group at the start and joins groups here, and the
    /// invitations he sends (apps.sendRequest) are kept. Answers have VK's form {"response": ...}; a request VK would refuse
    /// gets VK's error code and text.
    /// </summary>
    public static class VkApi
    {
        private static readonly HashSet<string> Joined = new HashSet<string>();
        private static readonly List<string> Invited = new List<string>();

        /// <summary>The groups the local user joined (their ids).</summary>
        public static IEnumerable<string> JoinedGroups { get { return Joined.ToArray(); } }

        /// <summary>The users the local user invited to the game (apps.sendRequest), in order.</summary>
        public static IEnumerable<string> InvitedUsers { get { return Invited.ToArray(); } }

        /// <summary>The local user's VK friends.</summary>
        public static IUserProfile[] Friends
        {
            get
            {
                var list = Environment.GetEnvironmentVariable("DURAK_VK_FRIENDS") ?? string.Empty;
                return list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(entry => entry.Split(new[] { ':' }, 2))
                    .Select(pair => (IUserProfile)new VkUser(pair[0].Trim(), pair.Length > 1 ? pair[1].Trim() : pair[0].Trim(), null))
                    .ToArray();
            }
        }

        /// <summary>Answers the request as VK would for this user (null: not signed in).</summary>
        public static void Execute(VkRequestModel request, VkLocalUser user)
        {
            if (user == null || !user.authenticated)
            {
                request.SetError(5, "User authorization failed: no access_token passed.", 1);
                return;
            }
            int start = request.RequestUrl.IndexOf("/method/", StringComparison.Ordinal) + "/method/".Length;
            int query = request.RequestUrl.IndexOf('?');
            string method = query < 0 ? request.RequestUrl.Substring(start) : request.RequestUrl.Substring(start, query - start);
            JToken response;
            switch (method)
            {
                case "groups.isMember":
                    response = Joined.Contains(request.GetUrlParam("group_id=") ?? string.Empty) ? 1 : 0;
                    break;
                case "groups.join":
                    Joined.Add(request.GetUrlParam("group_id=") ?? string.Empty);
                    response = 1;
                    break;
                case "apps.sendRequest":
                    var to = request.GetUrlParam("user_id=");
                    if (!Friends.Any(f => f.id == to))
                    {
                        request.SetError(15, "Access denied: not a friend", 1);
                        return;
                    }
                    Invited.Add(to);
                    response = Invited.Count;
                    break;
                case "friends.get":
                    response = new JObject { { "count", Friends.Length }, { "items", new JArray(Friends.Select(f => f.id)) } };
                    break;
                default:
                    request.SetError(3, "Unknown method passed.", 1);
                    return;
            }
            var json = new JObject { { "response", response } };
            request.SetRequestResult(json.ToString(Newtonsoft.Json.Formatting.None), json);
        }
    }
}
