/*
 * Extends Unity's social platform interface with id, name, logo id, status flags, activation and
 * SingOut with a completion callback.
 */
using System;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts.Social.SocialPlatforms
{
    /// <summary>
    /// The base is fully qualified because inside this namespace the bare name resolves to this
    /// interface itself.
    /// </summary>
    public interface ISocialPlatform : UnityEngine.SocialPlatforms.ISocialPlatform
    {
        string Id{ get; }
        string Name{ get; }
        string LogoId{ get; }
        bool IsSupport { get; }
        bool IsAuthenticated { get; }
        bool IsActive { get; }

        void SetActive(bool active);
        void SingOut(Action onComplete);
    }
}
