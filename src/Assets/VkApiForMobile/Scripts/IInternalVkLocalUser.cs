/*
 * Notifies a VK local user of sign-in success with user id, failure or sign-out.
 */
namespace Assets.VkApiForMobile.Scripts
{
    internal interface IInternalVkLocalUser
    {
        void OnSuccessAuthenticated(string userId);
        void OnFailedAuthenticated(string error);
        void OnSignOuted();
    }
}
