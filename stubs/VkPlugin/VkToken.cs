// Stand-in for the VK plugin (Assets.VkApiForMobile): VkToken, the access token of the signed-in VK user.
using System;

namespace Assets.VkApiForMobile.Scripts
{
    public static class VkToken
    {
        private static DateTime _expiresAt = DateTime.MaxValue;

        public static string Token { get; private set; }
        public static string UserId { get; private set; }

        public static bool HaveToken { get { return !string.IsNullOrEmpty(Token); } }

        /// <summary>True once a token given with a lifetime has outlived it; a lifetime of 0 never expires.</summary>
        public static bool IsExpiresToken { get { return DateTime.UtcNow >= _expiresAt; } }

        public static void UpdateToken(string token, int expiresIn, string userId)
        {
            Token = token;
            UserId = userId;
            _expiresAt = expiresIn > 0 ? DateTime.UtcNow.AddSeconds(expiresIn) : DateTime.MaxValue;
        }

        public static void Clear()
        {
            Token = null;
            UserId = null;
            _expiresAt = DateTime.MaxValue;
        }
    }
}
