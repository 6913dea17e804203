/*
 * Wraps one ProfileUserInfo object so that event handlers can receive it.
 */
using System;
using Assets.Scripts.Models.Profile;

namespace Assets.Multiplayer.EventArguments
{
    public class ProfileUserInfoEventArgs : EventArgs
    {
        public ProfileUserInfoEventArgs(ProfileUserInfo userInfo)
        {
            UserInfo = userInfo;
        }

        public ProfileUserInfo UserInfo { get; private set; }
    }
}
