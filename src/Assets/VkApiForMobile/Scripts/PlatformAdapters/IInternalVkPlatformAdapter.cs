/*
 * Adds authentication results: token, expiry and id on success, error with description on failure.
 */
namespace Assets.VkApiForMobile.Scripts.PlatformAdapters
{
    public interface IInternalVkPlatformAdapter : IVkPlatformAdapter
    {
        void OnSuccessAuthenticated(string token, int expiresIn, string id);
        void OnFailedAuthenticated(string error, string errorDescription);
    }
}
