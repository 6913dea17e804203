using System.Collections.Generic;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.Sound
{
    /// <summary>
    /// Plays sound clips from the resources system, one AudioSource per playing sound; sources of
    /// finished sounds are reused.
    /// </summary>
    public class SoundManager : InstanceBase<SoundManager>
    {
        private readonly List<AudioSource> _sources = new List<AudioSource>();

        /// <summary>
        /// Starts the clip and returns its source, or null when the resources have no such clip.
        /// </summary>
        public AudioSource Play(ElementCategory sound)
        {
            var clip = ResourcesSystem.GetObject(sound) as AudioClip;
            if (clip == null)
            {
                return null;
            }

            AudioSource source = _sources.Find(s => !s.isPlaying);
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                _sources.Add(source);
            }

            source.clip = clip;
            source.Play();
            return source;
        }

        /// <summary>
        /// Stops every playing sound whose clip has this name.
        /// </summary>
        public void StopAllByName(string soundName)
        {
            foreach (AudioSource source in _sources)
            {
                if (source.isPlaying && source.clip != null && source.clip.name == soundName)
                {
                    source.Stop();
                }
            }
        }
    }
}
