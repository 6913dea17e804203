// Stand-in for the outside sign-in services (VK, Google Play Games through VoxelBusters; the code makes no Facebook sign-in): one local user from settings.
using System;

namespace StandIns
{
    /// <summary>
    /// The one local user that every sign-in stand-in signs in. Id, name and token come from the
    /// environment (DURAK_SIGNIN_ID, DURAK_SIGNIN_NAME, DURAK_SIGNIN_TOKEN; DURAK_SIGNIN_REFUSE=1
    /// makes every sign-in fail); a host or test may set them here instead.
    /// </summary>
    public static class LocalSignIn
    {
        public const string DefaultUser = "local-user";

        private static string _id, _name, _token;
        private static bool? _refuse;

        public static string Id { get { return _id ?? Setting("DURAK_SIGNIN_ID", DefaultUser); } set { _id = value; } }
        public static string Name { get { return _name ?? Setting("DURAK_SIGNIN_NAME", DefaultUser); } set { _name = value; } }
        public static string Token { get { return _token ?? Setting("DURAK_SIGNIN_TOKEN", DefaultUser + "-token"); } set { _token = value; } }

        /// <summary>When true, sign-in answers with RefusalError instead of signing the user in.</summary>
        public static bool Refuse
        {
            get { return _refuse ?? Setting("DURAK_SIGNIN_REFUSE", "0") == "1"; }
            set { _refuse = value; }
        }

        public const string RefusalError = "Sign-in refused";

        /// <summary>Drops values set in code, so the environment (or the defaults) apply again.</summary>
        public static void Reset() { _id = _name = _token = null; _refuse = null; }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
