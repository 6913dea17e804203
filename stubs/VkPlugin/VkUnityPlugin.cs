// Stand-in for the VK plugin (com.calroRix.VkUnityPlugin): the Error body of a VKRequest and the VKUser type.
namespace com.calroRix.VkUnityPlugin
{
    public class Error
    {
        public string error_msg;
    }

    /// <summary>A VK user; the project only names the type (as a list's item type).</summary>
    public class VKUser
    {
    }
}
