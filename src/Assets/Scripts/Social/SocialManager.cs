using System.Collections.Generic;
using Assets.Scripts.Social.SocialPlatforms;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.Social
{
    /// <summary>
    /// Holds the social platforms (VK...) placed under it in the scene, found by their type name,
    /// e.g. "VkSocialPlatform". Platforms that do not support the device are left out.
    /// </summary>
    public class SocialManager : InstanceBase<SocialManager>
    {
        private readonly Dictionary<string, ISocialPlatform> _platforms = new Dictionary<string, ISocialPlatform>();

        public override void Init()
        {
            base.Init();
            foreach (ISocialPlatform platform in GetComponentsInChildren<ISocialPlatform>(true))
            {
                if (platform.IsSupport)
                {
                    _platforms[platform.GetType().Name] = platform;
                }
            }
        }

        /// <summary>
        /// Null when there is no such platform.
        /// </summary>
        public ISocialPlatform GetPlatform(string platformName)
        {
            ISocialPlatform platform;
            return _platforms.TryGetValue(platformName, out platform) ? platform : null;
        }

        /// <summary>
        /// The platform as T without checking that the manager exists; throws before it does.
        /// </summary>
        public static T UnsafeGetPlatform<T>(string platformName) where T : class, ISocialPlatform
        {
            return Instance.GetPlatform(platformName) as T;
        }

        /// <summary>
        /// False until the manager is ready, and for a missing platform.
        /// </summary>
        public static bool IsAuthenticatedInPlatform(string platformName)
        {
            if (!IsCompleteItilialize)
            {
                return false;
            }

            ISocialPlatform platform = Instance.GetPlatform(platformName);
            return platform != null && platform.IsAuthenticated;
        }
    }
}
