using UnityEngine;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.Sound
{
    /// <summary>
    /// Lets an object (and its animation events) play game sounds by name through SoundManager.
    /// </summary>
    public class SoundSender : MonoBehaviour
    {
        private const string SoundsCategory = "GameSounds";

        /// <summary>
        /// Called by animation events.
        /// </summary>
        public void Play(string soundName)
        {
            if (InstanceBase<SoundManager>.IsInitialized)
            {
                SoundManager.Instance.Play(new ElementCategory(SoundsCategory, soundName));
            }
        }

        public void StopAllSoundByName(string soundName)
        {
            if (InstanceBase<SoundManager>.IsInitialized)
            {
                SoundManager.Instance.StopAllByName(soundName);
            }
        }
    }
}
