// Stand-in for VoxelBusters Cross Platform Native Plugins (VoxelBusters.NativePlugins): game services (Google Play Games) sign-in, as one local user, answered on a later frame as by Google Play Games.
using System;
using StandIns;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    /// <summary>
    /// Google Play Games is not reached: Authenticate signs in the local user of StandIns.LocalSignIn
    /// (or fails if it refuses) on a later frame, and the server auth code handed out is that user's token.
    /// </summary>
    public class GameServices
    {
        private readonly LocalUser _localUser = new LocalUser();

        public LocalUser LocalUser { get { return _localUser; } }

        public void LoadExternalAuthenticationCredentials(Action<ExternalAuthenticationCredentials, string> onCompletion)
        {
            if (!_localUser.IsAuthenticated)
            {
                onCompletion(null, "The local user is not authenticated.");
                return;
            }
            var credentials = new ExternalAuthenticationCredentials(new AndroidExternalAuthenticationCredentials(LocalSignIn.Token));
            onCompletion(credentials, null);
        }
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }
        public string Identifier { get; private set; }
        public string Name { get; private set; }

        /// <summary>Answers on a later frame (the engine's main-thread queue), never inside the call.</summary>
        public void Authenticate(Action<bool, string> onCompletion)
        {
            bool refuse = LocalSignIn.Refuse;
            Engine.PostToMain(() =>
            {
                if (refuse)
                {
                    IsAuthenticated = false;
                    if (onCompletion != null) onCompletion(false, LocalSignIn.RefusalError);
                    return;
                }
                Identifier = LocalSignIn.Id;
                Name = LocalSignIn.Name;
                IsAuthenticated = true;
                if (onCompletion != null) onCompletion(true, null);
            });
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            if (!IsAuthenticated)
            {
                if (onCompletion != null) onCompletion(false, "The local user is not authenticated.");
                return;
            }
            IsAuthenticated = false;
            Identifier = null;
            Name = null;
            if (onCompletion != null) onCompletion(true, null);
        }

        public override string ToString()
        {
            return string.Format("[LocalUser: Identifier={0}, Name={1}, IsAuthenticated={2}]", Identifier, Name, IsAuthenticated);
        }
    }

    public class ExternalAuthenticationCredentials
    {
        public ExternalAuthenticationCredentials(AndroidExternalAuthenticationCredentials android) { AndroidCredentials = android; }
        public AndroidExternalAuthenticationCredentials AndroidCredentials { get; private set; }
    }

    public class AndroidExternalAuthenticationCredentials
    {
        public AndroidExternalAuthenticationCredentials(string serverAuthCode) { ServerAuthCode = serverAuthCode; }
        public string ServerAuthCode { get; private set; }
    }
}

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        /// <summary>The text itself, or "null" for a null string, for logs.</summary>
        public static string GetPrintableString(this string value)
        {
            return value ?? "null";
        }
    }
}
