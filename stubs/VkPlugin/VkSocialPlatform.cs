// Stand-in for the VK plugin (Assets.VkApiForMobile): VkSocialPlatform, VK as a social platform, with sign-in replaced by the local user.
using System;
using System.Linq;
using Assets.VkApiForMobile.Scripts.Handlers;
using Assets.VkApiForMobile.Scripts.PlatformAdapters;
using Assets.VkApiForMobile.Scripts.Requests;
using Assets.VkApiForMobile.Scripts.Requests.Api;
using StandIns;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using VoxelBusters.NativePlugins;

namespace Assets.VkApiForMobile.Scripts
{
    /// <summary>
    /// A component placed under the SocialManager. Sign-in goes to LocalVkPlatformAdapter (the
    /// local user of StandIns.LocalSignIn) instead of the VK app or OAuth page, and VK API requests to the VK API stand-in
    /// (VkApi); both answer a quarter second later, as the app and VK's answer over the network do. The
    /// local user's VK friends are VkApi's; he has no achievements or leaderboards.
    /// </summary>
    public class VkSocialPlatform : MonoBehaviour, Assets.Scripts.Social.SocialPlatforms.ISocialPlatform
    {
        private const string WebViewName = "VkWebView";

        [SerializeField] private VkSettings _settings = new VkSettings();
        private VkLocalUser _localUser;
        private IVkPlatformAdapter _adapter;
        private const float Latency = 0.25f;
        private readonly System.Collections.Generic.Queue<(float, Action)> _requests = new System.Collections.Generic.Queue<(float, Action)>();
        private bool _isActive = true;

        public VkSettings Settings { get { return _settings; } }
        public IVkPlatformAdapter PlatformAdapter { get { Init(); return _adapter; } }
        public VkLocalUser LocalUser { get { Init(); return _localUser; } }
        public ILocalUser localUser { get { return LocalUser; } }

        public string Id { get { return typeof(VkSocialPlatform).Name; } }
        public string Name { get { return "VK"; } }
        public string LogoId { get { return "vk"; } }
        public bool IsSupport { get { return true; } }
        public bool IsAuthenticated { get { return LocalUser.authenticated; } }
        public bool IsActive { get { return _isActive; } }

        public void SetActive(bool active) { _isActive = active; }

        public void SingOut(Action onComplete)
        {
            if (LocalUser.authenticated) PlatformAdapter.SingOut();
            if (onComplete != null) onComplete();
        }

        /// <summary>The shared web view of VK pages, on a kept object named "VkWebView".</summary>
        public static WebView GetWebView()
        {
            GameObject holder = GameObject.Find(WebViewName);
            if (holder == null)
            {
                holder = new GameObject(WebViewName);
                UnityEngine.Object.DontDestroyOnLoad(holder);
            }
            return holder.GetComponent<WebView>() ?? holder.AddComponent<WebView>();
        }

        /// <summary>Queues a VK API request; OnCompleteRequest of the model reports the end.</summary>
        public void BeginExecuteRequest(VkRequestModel model)
        {
            Init();
            Later(() => VkApi.Execute(model, LocalUser));
        }

        /// <summary>Runs the answer a quarter second from now, in a frame's Update.</summary>
        internal void Later(Action answer)
        {
            _requests.Enqueue((Time.time + Latency, answer));
        }

        /// <summary>Invites a friend to the game (apps.sendRequest of type invite).</summary>
        public void InviteFriend(string userId, Action<bool> callback)
        {
            VkRequestModel request = Apps.SendRequest(userId, string.Empty, string.Empty, Apps.RequestType.invite);
            request.OnCompleteRequest += r => { if (callback != null) callback(r.IsSuccess); };
            BeginExecuteRequest(request);
        }

        /// <summary>The profile comes with the sign-in, so it is loaded once the user is signed in.</summary>
        public void LoadProfile(ILocalUser user, Action<bool> callback)
        {
            if (callback != null) callback(user != null && user.authenticated);
        }

        public void Authenticate(ILocalUser user, Action<bool> callback) { ((VkLocalUser)user).Authenticate(callback); }
        public void Authenticate(ILocalUser user, Action<bool, string> callback) { ((VkLocalUser)user).Authenticate(callback); }

        /// <summary>Asks the VK API for the user's friends (friends.get); answered, they are VkApi's.</summary>
        public void LoadFriends(ILocalUser user, Action<bool> callback)
        {
            var vkUser = (VkLocalUser)user;
            VkRequestModel request = Requests.Api.Friends.Get(vkUser.id, Requests.Api.Friends.Order.name, NameCase.nom);
            request.OnCompleteRequest += r =>
            {
                if (r.IsSuccess) vkUser.friends = VkApi.Friends;
                if (callback != null) callback(r.IsSuccess);
            };
            BeginExecuteRequest(request);
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            IUserProfile[] found = LocalUser.authenticated && userIDs.Contains(LocalUser.id) ? new IUserProfile[] { LocalUser } : new IUserProfile[0];
            if (callback != null) callback(found);
        }

        // VK has no achievements or leaderboards: nothing is reported or listed.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
        public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public IAchievement CreateAchievement() { throw new NotSupportedException("VK has no achievements"); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
        public void LoadScores(ILeaderboard board, Action<bool> callback) { if (callback != null) callback(false); }
        public ILeaderboard CreateLeaderboard() { throw new NotSupportedException("VK has no leaderboards"); }
        public bool GetLoading(ILeaderboard board) { return false; }
        public void ShowAchievementsUI() { throw new NotSupportedException("VK has no achievements"); }
        public void ShowLeaderboardUI() { throw new NotSupportedException("VK has no leaderboards"); }

        private void Awake() { Init(); }

        /// <summary>Answers the requests whose answer is due.</summary>
        private void Update()
        {
            while (_requests.Count > 0 && _requests.Peek().Item1 <= Time.time) _requests.Dequeue().Item2();
        }

        private void Init()
        {
            if (_localUser != null) return;
            _localUser = new VkLocalUser(this);
            _adapter = new LocalVkPlatformAdapter(this);
        }
    }

    /// <summary>
    /// Signs in the local user of StandIns.LocalSignIn (or refuses, as set there) in place of the VK
    /// app or OAuth page, and answers a quarter second later through the same callbacks as the plugin's adapters.
    /// </summary>
    public class LocalVkPlatformAdapter : IInternalVkPlatformAdapter
    {
        private readonly VkSocialPlatform _platform;

        public LocalVkPlatformAdapter(VkSocialPlatform platform) { _platform = platform; }

        public void Authentication()
        {
            bool refuse = LocalSignIn.Refuse;
            _platform.Later(() =>
            {
                if (refuse) OnFailedAuthenticated("access_denied", LocalSignIn.RefusalError);
                else OnSuccessAuthenticated(LocalSignIn.Token, 0, LocalSignIn.Id);
            });
        }

        public void SingOut()
        {
            VkToken.Clear();
            ((IInternalVkLocalUser)_platform.LocalUser).OnSignOuted();
        }

        public void OnSuccessAuthenticated(string token, int expiresIn, string id)
        {
            VkToken.UpdateToken(token, expiresIn, id);
            ((IInternalVkLocalUser)_platform.LocalUser).OnSuccessAuthenticated(id);
        }

        public void OnFailedAuthenticated(string error, string errorDescription)
        {
            VkToken.Clear();
            ((IInternalVkLocalUser)_platform.LocalUser).OnFailedAuthenticated(error);
        }
    }
}
