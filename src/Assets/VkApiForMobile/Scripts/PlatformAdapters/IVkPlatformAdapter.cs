/*
 * Platform entry points to start VK authentication and SingOut.
 */
namespace Assets.VkApiForMobile.Scripts.PlatformAdapters
{
    public interface IVkPlatformAdapter
    {
        void Authentication();
        void SingOut();
    }
}
