// Stand-in for UnityEngine.Timeline (Timeline package): TimelineAsset, whose duration is its fixed length (a stand-in timeline holds no tracks).
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Serializable]
    public class TimelineAsset : PlayableAsset, ISerializationCallbackReceiver
    {
        public enum DurationMode { BasedOnClips, FixedLength }

        [Serializable]
        public class EditorSettings
        {
            [SerializeField] private double m_Framerate = 60.0;
            public double frameRate { get { return m_Framerate; } set { m_Framerate = value; } }
        }

        [SerializeField] private DurationMode m_DurationMode = DurationMode.BasedOnClips;
        [SerializeField] private double m_FixedDuration;
        [SerializeField] private EditorSettings m_EditorSettings = new EditorSettings();

        public EditorSettings editorSettings { get { return m_EditorSettings; } }
        public DurationMode durationMode { get { return m_DurationMode; } set { m_DurationMode = value; } }
        public double fixedDuration { get { return m_FixedDuration; } set { m_FixedDuration = Math.Max(0.0, value); } }
        // With no clips the length based on clips is zero.
        public override double duration { get { return m_DurationMode == DurationMode.FixedLength ? m_FixedDuration : 0.0; } }
        /// <summary>
        /// Track counts are fixed at zero in this stub, while Unity's TimelineAsset counts its
        /// tracks.
        /// </summary>
        public int outputTrackCount { get { return 0; } }
        public int rootTrackCount { get { return 0; } }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        void ISerializationCallbackReceiver.OnAfterDeserialize() { }
    }
}
