// Stand-in for the Firebase Unity SDK (Firebase): FirebaseApp's dependency check, with no Google services behind it.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavailableMissing,
        UnavailablePermission,
        UnavailableUpdaterequired,
        UnavailableUpdating,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// Nothing needs fixing here, so the check answers Available at once. The first check
        /// starts messaging, which then hands out its token (see Messaging.FirebaseMessaging).
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            Messaging.FirebaseMessaging.Start();
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
