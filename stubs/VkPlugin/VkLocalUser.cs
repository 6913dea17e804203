// Stand-in for the VK plugin (Assets.VkApiForMobile): VkLocalUser, the player signed in to VK (here the local user of the sign-in stand-in).
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.VkApiForMobile.Scripts
{
    /// <summary>
    /// Authenticate asks the platform's adapter to sign in; the adapter answers through the
    /// IInternalVkLocalUser callbacks, which complete every sign-in waiting. The name comes with
    /// the sign-in (StandIns.LocalSignIn); there is no photo.
    /// </summary>
    public class VkLocalUser : ILocalUser, IInternalVkLocalUser
    {
        private readonly VkSocialPlatform _platform;
        private readonly List<Action<bool, string>> _waiting = new List<Action<bool, string>>();

        public VkLocalUser(VkSocialPlatform platform)
        {
            _platform = platform;
            friends = new IUserProfile[0];
        }

        public string id { get; private set; }
        public string userName { get; private set; }
        public string photo200 { get; private set; }
        public bool authenticated { get; private set; }
        public bool underage { get { return false; } }
        public bool isFriend { get { return false; } }
        public UserState state { get { return authenticated ? UserState.Online : UserState.Offline; } }
        public Texture2D image { get { return null; } }
        public IUserProfile[] friends { get; internal set; }

        public void Authenticate() { Authenticate((Action<bool, string>)null); }

        public void Authenticate(Action<bool> callback)
        {
            Authenticate((success, error) => { if (callback != null) callback(success); });
        }

        /// <summary>A sign-in asked for while one runs waits for that one's answer.</summary>
        public void Authenticate(Action<bool, string> callback)
        {
            _waiting.Add(callback);
            if (_waiting.Count == 1) _platform.PlatformAdapter.Authentication();
        }

        public void LoadFriends(Action<bool> callback) { _platform.LoadFriends(this, callback); }

        public void SignOut(Action onComplete) { _platform.SingOut(onComplete); }

        /// <summary>Hands this user to the callback once signed in (at once if already).</summary>
        public void GetUserInfo(Action<VkLocalUser> callback)
        {
            if (authenticated) { callback(this); return; }
            Authenticate((success, error) => { if (success) callback(this); });
        }

        void IInternalVkLocalUser.OnSuccessAuthenticated(string userId)
        {
            id = userId;
            userName = LocalSignIn.Name;
            authenticated = true;
            Finish(true, null);
        }

        void IInternalVkLocalUser.OnFailedAuthenticated(string error)
        {
            authenticated = false;
            Finish(false, error);
        }

        void IInternalVkLocalUser.OnSignOuted()
        {
            authenticated = false;
            id = null;
            userName = null;
            friends = new IUserProfile[0];
        }

        private void Finish(bool success, string error)
        {
            var waiting = _waiting.ToArray();
            _waiting.Clear();
            foreach (var callback in waiting)
                if (callback != null) callback(success, error);
        }
    }
}
