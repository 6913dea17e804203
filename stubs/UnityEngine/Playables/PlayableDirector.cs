// Stand-in for UnityEngine.Playables (Unity engine): PlayableDirector, PlayableAsset, PlayableGraph and Playable; a director advances its time each frame and stops at its asset's duration.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1, [Obsolete] Delayed = 2 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    public interface IPlayableAsset { double duration { get; } }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        // An asset with no content lasts forever, as Unity's default duration says.
        public virtual double duration { get { return double.PositiveInfinity; } }
    }

    // The root of a director's graph: its speed scales how fast the director's time runs.
    public struct Playable
    {
        internal PlayableDirector m_Director;
        public static Playable Null { get { return new Playable(); } }
        public bool IsValid() { return m_Director != null; }
        public double GetDuration() { return m_Director == null ? 0 : m_Director.duration; }
        /// <summary>
        /// The duration passed in is ignored here, so the playable's duration still comes from the
        /// director's asset; in Unity, setting a playable's duration changes it.
        /// </summary>
        public void SetDuration(double value) { }
        public double GetSpeed() { return m_Director == null ? 1 : m_Director.m_Speed; }
        public void SetSpeed(double value) { if (m_Director != null) m_Director.m_Speed = value; }
        public double GetTime() { return m_Director == null ? 0 : m_Director.time; }
        public void SetTime(double value) { if (m_Director != null) m_Director.time = value; }
        public PlayState GetPlayState() { return m_Director == null ? PlayState.Paused : m_Director.state; }
        public void Play() { if (m_Director != null) m_Director.Resume(); }
        public void Pause() { if (m_Director != null) m_Director.Pause(); }
    }

    public struct PlayableGraph
    {
        internal PlayableDirector m_Director;
        public bool IsValid() { return m_Director != null; }
        public int GetRootPlayableCount() { return m_Director == null ? 0 : 1; }
        public Playable GetRootPlayable(int index)
        {
            if (m_Director == null || index != 0) return Playable.Null;
            return new Playable { m_Director = m_Director };
        }
        public bool IsPlaying() { return m_Director != null && m_Director.state == PlayState.Playing; }
        public bool IsDone() { return m_Director == null || m_Director.state != PlayState.Playing; }
        /// <summary>
        /// This overload does nothing in this stub, whereas Unity evaluates the graph's playables.
        /// </summary>
        public void Evaluate() { }
        public void Evaluate(float deltaTime) { if (m_Director != null) m_Director.time += deltaTime; }
        public void Play() { if (m_Director != null) m_Director.Resume(); }
        public void Stop() { if (m_Director != null) m_Director.Stop(); }
        /// <summary>
        /// Nothing is destroyed in this stub, so the graph stays valid, unlike Unity, where a
        /// destroyed graph is no longer valid.
        /// </summary>
        public void Destroy() { }
    }

    public class PlayableDirector : Behaviour
    {
        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private DirectorWrapMode m_WrapMode = DirectorWrapMode.None;
        [SerializeField] private DirectorUpdateMode m_UpdateMode = DirectorUpdateMode.GameTime;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private double m_InitialTime;
        private PlayState m_State = PlayState.Paused;
        private double m_Time;
        private bool m_HasGraph;
        private bool m_Ticking;
        internal double m_Speed = 1;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayState state { get { return m_State; } }
        public DirectorWrapMode extrapolationMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public PlayableAsset playableAsset { get { return m_PlayableAsset; } set { if (m_PlayableAsset == value) return; m_PlayableAsset = value; if (m_HasGraph) RebuildGraph(); } }
        public PlayableGraph playableGraph { get { if (!m_HasGraph && m_PlayableAsset != null) RebuildGraph(); return m_HasGraph ? new PlayableGraph { m_Director = this } : new PlayableGraph(); } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public DirectorUpdateMode timeUpdateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public double time { get { return m_Time; } set { m_Time = value; } }
        public double initialTime { get { return m_InitialTime; } set { m_InitialTime = value; } }
        public double duration { get { return m_PlayableAsset == null ? 0 : m_PlayableAsset.duration; } }

        /// <summary>
        /// This is empty in this stub; Unity evaluates the graph later in the frame.
        /// </summary>
        public void DeferredEvaluate() { }
        public void Evaluate() { if (!m_HasGraph && m_PlayableAsset != null) RebuildGraph(); }
        public void RebuildGraph() { m_HasGraph = m_PlayableAsset != null; m_Speed = 1; }

        public void Play()
        {
            if (m_PlayableAsset == null) return;
            if (!m_HasGraph) { RebuildGraph(); m_Time = m_InitialTime; }
            if (m_State == PlayState.Playing) return;
            m_State = PlayState.Playing;
            StartTicking();
            if (played != null) played(this);
        }
        public void Play(PlayableAsset asset) { if (asset == null) throw new ArgumentNullException("asset"); Play(asset, m_WrapMode); }
        public void Play(PlayableAsset asset, DirectorWrapMode mode)
        {
            if (asset == null) throw new ArgumentNullException("asset");
            if (m_PlayableAsset != asset) { Stop(); m_PlayableAsset = asset; }
            m_WrapMode = mode;
            Play();
        }

        public void Pause()
        {
            if (m_State != PlayState.Playing) return;
            m_State = PlayState.Paused;
            StopTicking();
            if (paused != null) paused(this);
        }

        public void Resume() { if (m_HasGraph && m_State != PlayState.Playing) { m_State = PlayState.Playing; StartTicking(); if (played != null) played(this); } }

        // Stopping destroys the graph: the time goes back to the initial time and the state is Paused.
        public void Stop()
        {
            bool wasRunning = m_HasGraph;
            m_State = PlayState.Paused;
            StopTicking();
            m_HasGraph = false;
            m_Time = m_InitialTime;
            m_Speed = 1;
            if (wasRunning && stopped != null) stopped(this);
        }

        private void StartTicking() { if (m_Ticking) return; m_Ticking = true; Engine.FrameUpdated += Tick; }
        private void StopTicking() { if (!m_Ticking) return; m_Ticking = false; Engine.FrameUpdated -= Tick; }

        private void Tick()
        {
            if (this == null) { StopTicking(); return; }
            if (m_State != PlayState.Playing || !isActiveAndEnabled || m_UpdateMode == DirectorUpdateMode.Manual) return;
            double delta = m_UpdateMode == DirectorUpdateMode.UnscaledGameTime || m_UpdateMode == DirectorUpdateMode.DSPClock ? Time.unscaledDeltaTime : Time.deltaTime;
            m_Time += delta * m_Speed;
            double length = duration;
            if (m_Time < length) return;
            switch (m_WrapMode)
            {
                case DirectorWrapMode.Loop: m_Time = length > 0 ? m_Time % length : 0; break;
                case DirectorWrapMode.Hold: m_Time = length; break;
                default: try { Stop(); } catch (Exception e) { Debug.LogException(e); } break;
            }
        }

        internal override void OnEngineDestroy() { StopTicking(); base.OnEngineDestroy(); }

        /// <summary>
        /// Bindings are not stored: setting one does nothing and reading one always gives null,
        /// whereas Unity keeps the object bound to each key.
        /// </summary>
        public void SetGenericBinding(Object key, Object value) { }
        public Object GetGenericBinding(Object key) { return null; }
        public void ClearGenericBinding(Object key) { }
    }
}
