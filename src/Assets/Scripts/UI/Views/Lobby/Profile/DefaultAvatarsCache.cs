/*
 * Cache of default avatar sprites, filled in Start once ResourcesSystem is available. It stores up
 * to DefaultAvatarsCount profile avatars under the keys "1" to "6", plus one bot personality
 * sprite under its resource name. GetAvatar looks a sprite up by key, and ContainsSprite tells
 * whether a given sprite is one of the cached ones.
 */
using System.Collections.Generic;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Profile
{
    class DefaultAvatarsCache : InstanceBase<DefaultAvatarsCache>
    {
        public const int DefaultAvatarsCount = 6;

        private Dictionary<string, Sprite> _avatars;

        private void Start()
        {
            _avatars = new Dictionary<string, Sprite>();

            InstanceBase<ResourcesSystem>.Execute(delegate ()
            {
                // Keys are the numbers 1 to 6 as strings; a resource that is not found is skipped,
                // so fewer than six avatar entries can exist.
                for (int i = 1; i <= DefaultAvatarsCount; i++)
                {
                    object avatarObj = ResourcesSystem.GetObject(new ElementCategory("profile_avatars", i.ToString()));

                    if (!ReferenceEquals(avatarObj, null))
                    {
                        Sprite avatar = (Sprite)avatarObj;
                        _avatars.Add(i.ToString(), avatar);
                    }
                }

                _avatars.Add("BotDasha", (Sprite)ResourcesSystem.GetObject(new ElementCategory("bot_personality", "BotDasha")));
            });
        }

        /// <summary>
        /// Returns null for any key that is not in the cache.
        /// </summary>
        public Sprite GetAvatar(string key)
        {
            if (_avatars.ContainsKey(key))
            {
                return _avatars[key];
            }

            return null;
        }

        /// <summary>
        /// This is a linear scan over all cached sprites using Unity object equality.
        /// </summary>
        public bool ContainsSprite(Sprite sprite)
        {
            foreach (var avatarSprite in _avatars.Values)
            {
                if (avatarSprite == sprite)
                    return true;
            }

            return false;
        }
    }
}
