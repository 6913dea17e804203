// Stand-in for DG.Tweening (DOTween): Tween, Tweener, TweenerCore and Sequence; tweens advance once per engine frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public abstract class ABSSequentiable
    {
        internal TweenType tweenType;
        internal float sequencedPosition;
        internal float sequencedEndPosition;
        internal TweenCallback onStart;
    }

    // The running tweens, advanced on every engine frame (scaled or unscaled time per tween).
    internal static class TweenManager
    {
        internal static readonly List<Tween> s_Active = new List<Tween>();
        private static bool s_Hooked;

        internal static void Add(Tween t)
        {
            if (!s_Hooked) { s_Hooked = true; Engine.FrameUpdated += Update; }
            s_Active.Add(t);
        }

        internal static void Remove(Tween t) { s_Active.Remove(t); }

        private static bool TargetDestroyed(Tween t)
        {
            var unityObject = t.target as UnityEngine.Object;
            return (object)unityObject != null && unityObject == null;
        }

        /// <summary>
        /// Every tween that is not Manual, Late and Fixed ones included, advances in this one frame
        /// hook with the frame's delta time, unlike DOTween, which runs Late tweens in LateUpdate
        /// and Fixed tweens in FixedUpdate with the fixed time step.
        /// </summary>
        private static void Update()
        {
            float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
            foreach (var t in s_Active.ToArray())
            {
                if (!t.active || t.isSequenced || !t.isPlaying || t.updateType == UpdateType.Manual) continue;
                if (DOTween.useSafeMode && TargetDestroyed(t)) { t.DoKill(); continue; }
                float delta = (t.isIndependentUpdate ? udt : dt) * DOTween.timeScale * t.timeScale;
                try { t.Advance(delta); }
                catch (Exception e)
                {
                    if (!DOTween.useSafeMode) throw;
                    Debug.LogWarning("DOTween: a tween was killed because of an error in its callbacks or target: " + e.Message);
                    t.DoKill();
                }
            }
        }

        /// <summary>
        /// Unlike Update, this neither kills tweens whose target was destroyed nor catches
        /// exceptions under safe mode, while DOTween's safe mode covers manually updated tweens as
        /// well.
        /// </summary>
        internal static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in s_Active.ToArray())
            {
                if (!t.active || t.isSequenced || !t.isPlaying || t.updateType != UpdateType.Manual) continue;
                t.Advance((t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * DOTween.timeScale * t.timeScale);
            }
        }
    }
}

namespace DG.Tweening
{
    public abstract class Tween : ABSSequentiable
    {
        public float timeScale = 1;
        public bool isBackwards;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        public TweenCallback<int> onWaypointChange;
        public bool isIndependentUpdate;
        public UpdateType updateType = UpdateType.Normal;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float delay, elapsedDelay;
        internal bool delayComplete = true;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal Ease easeType = DOTween.defaultEaseType;
        internal EaseFunction customEase;
        internal float easeOvershootOrAmplitude = DOTween.defaultEaseOvershootOrAmplitude, easePeriod = DOTween.defaultEasePeriod;
        internal bool isRelative, isFrom, isSpeedBased, isSequenced;
        internal Sequence sequenceParent;
        internal bool startupDone, playedOnce, pendingOnPlay;
        internal bool isPlaying, isComplete;
        internal int completedLoops;
        internal float fullPosition;

        public bool active { get; internal set; }
        public float fullPositionValue { get { return fullPosition; } }
        public bool hasLoops { get { return loops == -1 || loops > 1; } }
        public float position { get { int index = LoopIndex(fullPosition); return duration <= 0 ? 0 : fullPosition - index * duration; } }
        public bool playedOnceValue { get { return playedOnce; } }

        // The whole length with loops (infinite with endless loops).
        internal float FullDuration { get { return loops == -1 ? float.PositiveInfinity : duration * loops; } }

        internal void Register(bool autoPlay)
        {
            active = true;
            isPlaying = autoPlay;
            pendingOnPlay = autoPlay;
            TweenManager.Add(this);
        }

        internal abstract bool Startup();
        // Sets the target to the value at loopPosition within the loop of the given index.
        internal abstract void ApplyTween(float loopPosition, int loopIndex, bool useInversePosition);

        private int LoopIndex(float full)
        {
            if (duration <= 0) return 0;
            int index = (int)Math.Floor(full / duration);
            if (loops != -1 && index >= loops) index = loops - 1;
            return Math.Max(0, index);
        }

        internal void Advance(float delta)
        {
            if (!isBackwards && !delayComplete)
            {
                elapsedDelay += delta;
                if (elapsedDelay < delay) return;
                delta = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            if (pendingOnPlay) { pendingOnPlay = false; if (onPlay != null) onPlay(); }
            float to = isBackwards ? fullPosition - delta : fullPosition + delta;
            if (duration <= 0 && !isBackwards) to = FullDuration == float.PositiveInfinity ? 0 : FullDuration;
            Goto(to, true);
        }

        // Moves the tween to a position over its whole length and fires the callbacks that this crosses.
        internal void Goto(float to, bool fromUpdate)
        {
            if (!startupDone)
            {
                startupDone = true;
                if (!Startup()) { DoKill(); return; }
            }
            if (!playedOnce && (fromUpdate || isSequenced)) { playedOnce = true; if (onStart != null) onStart(); }
            float full = FullDuration;
            if (to < 0) to = 0;
            if (to > full) to = full;
            int prevCompleted = completedLoops;
            bool wasComplete = isComplete;
            bool wasPlaying = isPlaying;
            fullPosition = to;
            int loopIndex = LoopIndex(to);
            completedLoops = duration <= 0 ? (to >= full ? loops : 0) : (loops != -1 && to >= full ? loops : (int)Math.Floor(to / duration));
            isComplete = loops != -1 && to >= full;
            float loopPosition = duration <= 0 ? 0 : to - loopIndex * duration;
            bool inverse = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            ApplyTween(loopPosition, loopIndex, inverse);
            if (!active) return;
            if (onUpdate != null) onUpdate();
            if (completedLoops != prevCompleted && onStepComplete != null)
                for (int i = Math.Min(prevCompleted, completedLoops); i < Math.Max(prevCompleted, completedLoops); i++) onStepComplete();
            if (isPlaying && !isSequenced)
            {
                if (!isBackwards && isComplete) isPlaying = false;
                else if (isBackwards && to <= 0) { isPlaying = false; if (onRewind != null) onRewind(); }
            }
            if (isComplete && !wasComplete && !isBackwards && onComplete != null) onComplete();
            if (!active) return;
            if (!isSequenced && isComplete && autoKill && !isBackwards) { DoKill(); return; }
            // A tween that reaches its end without being killed does not fire onPause in this
            // stub, unlike DOTween, which also calls it on completion when autoKill is off.
            if (wasPlaying && !isPlaying && !isComplete && onPause != null && !isBackwards) onPause();
        }

        internal void DoRewind(bool includeDelay)
        {
            bool wasPlaying = isPlaying;
            isPlaying = false;
            if (includeDelay && delay > 0) { elapsedDelay = 0; delayComplete = false; }
            bool moved = fullPosition > 0 || !startupDone;
            if (moved)
            {
                bool wasBackwards = isBackwards;
                isBackwards = true;
                Goto(0, false);
                isBackwards = wasBackwards;
                isComplete = false;
                if (onRewind != null) onRewind();
                if (wasPlaying && onPause != null) onPause();
            }
        }

        internal virtual void DoKill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            if (onKill != null) onKill();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { tweenType = TweenType.Tweener; }
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false);
        public abstract Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1);
        public Tweener ChangeEndValue(object newEndValue, bool snapStartValue) { return ChangeEndValue(newEndValue, -1, snapStartValue); }
        internal abstract void DoFrom(bool isRelative);
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        public T2 startValue, endValue, changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> tweenPlugin;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            tweenPlugin = plugin; this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
            plugin.Reset(this);
        }

        internal override bool Startup()
        {
            if (!isFrom)
            {
                startValue = tweenPlugin.ConvertToStartValue(this, getter());
                if (isRelative) tweenPlugin.SetRelativeEndValue(this);
            }
            tweenPlugin.SetChangeValue(this);
            if (isSpeedBased) duration = tweenPlugin.GetSpeedBasedDuration(plugOptions, duration, changeValue);
            return true;
        }

        internal override void ApplyTween(float loopPosition, int loopIndex, bool useInversePosition)
        {
            int incrementalLoops = loopType == LoopType.Incremental ? loopIndex : 0;
            // A zero-length tween is at its start until it completes, then at its end.
            if (duration <= 0) { tweenPlugin.EvaluateAndApply(plugOptions, this, isRelative, getter, setter, isComplete ^ useInversePosition ? 1 : 0, startValue, changeValue, 1, useInversePosition, incrementalLoops); return; }
            float elapsed = useInversePosition ? duration - loopPosition : loopPosition;
            tweenPlugin.EvaluateAndApply(plugOptions, this, isRelative, getter, setter, elapsed, startValue, changeValue, duration, useInversePosition, incrementalLoops);
        }

        internal override void DoFrom(bool relative)
        {
            tweenPlugin.SetFrom(this, relative);
            startupDone = true;
            tweenPlugin.SetChangeValue(this);
            if (isSpeedBased) duration = tweenPlugin.GetSpeedBasedDuration(plugOptions, duration, changeValue);
        }

        /// <summary>
        /// This stub changes the values of a tween nested in a Sequence, and so do ChangeEndValue
        /// and ChangeValues, unlike DOTween, which refuses and logs an error for a sequenced tween.
        /// </summary>
        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            if (!(newStartValue is T2)) { Debug.LogWarning("DOTween: ChangeStartValue given a " + (newStartValue == null ? "null" : newStartValue.GetType().Name) + " instead of " + typeof(T2).Name); return this; }
            if (newDuration > 0) duration = newDuration;
            startValue = (T2)newStartValue; startupDone = true;
            tweenPlugin.SetChangeValue(this);
            Goto(0, false);
            return this;
        }

        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false)
        {
            if (!(newEndValue is T2)) { Debug.LogWarning("DOTween: ChangeEndValue given a " + (newEndValue == null ? "null" : newEndValue.GetType().Name) + " instead of " + typeof(T2).Name); return this; }
            if (newDuration > 0) duration = newDuration;
            endValue = (T2)newEndValue;
            if (startupDone)
            {
                if (snapStartValue) startValue = tweenPlugin.ConvertToStartValue(this, getter());
                tweenPlugin.SetChangeValue(this);
            }
            return this;
        }

        public override Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1)
        {
            if (!(newStartValue is T2) || !(newEndValue is T2)) { Debug.LogWarning("DOTween: ChangeValues given values that are not " + typeof(T2).Name); return this; }
            if (newDuration > 0) duration = newDuration;
            startValue = (T2)newStartValue; endValue = (T2)newEndValue; startupDone = true;
            tweenPlugin.SetChangeValue(this);
            Goto(0, false);
            return this;
        }
    }
}

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item { public Tween tween; public TweenCallback callback; public float start, end; }

        private readonly List<Item> m_Items = new List<Item>();
        private float m_LastAppendedStart;
        private float m_LastTime;
        private int m_LastLoop;
        private bool m_Applied;

        internal Sequence() { tweenType = TweenType.Sequence; easeType = Ease.Linear; }

        private static float ChildLength(Tween t) { int l = t.loops == -1 ? 1 : t.loops; return t.duration * l; }

        internal Sequence DoInsert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.isSequenced) { Debug.LogWarning("DOTween: a Sequence can only take an active tween that is not already nested"); return this; }
            TweenManager.Remove(t);
            t.isSequenced = true; t.sequenceParent = this; t.isPlaying = false;
            if (t.loops == -1) t.loops = 1;
            float start = atPosition + t.delay;
            t.delay = 0; t.delayComplete = true;
            var item = new Item { tween = t, start = start, end = start + ChildLength(t) };
            t.sequencedPosition = item.start; t.sequencedEndPosition = item.end;
            m_Items.Add(item);
            m_LastAppendedStart = atPosition;
            if (item.end > duration) duration = item.end;
            return this;
        }

        internal Sequence DoAppend(Tween t) { return DoInsert(duration, t); }
        internal Sequence DoJoin(Tween t) { return DoInsert(m_LastAppendedStart, t); }

        internal Sequence DoPrepend(Tween t)
        {
            float length = t == null ? 0 : t.delay + ChildLength(t);
            Shift(length);
            var r = DoInsert(0, t);
            m_LastAppendedStart = 0;
            return r;
        }

        private void Shift(float by)
        {
            foreach (var item in m_Items)
            {
                item.start += by; item.end += by;
                if (item.tween != null) { item.tween.sequencedPosition = item.start; item.tween.sequencedEndPosition = item.end; }
            }
            duration += by;
        }

        internal Sequence DoAppendInterval(float interval) { m_LastAppendedStart = duration; duration += interval; return this; }
        internal Sequence DoPrependInterval(float interval) { Shift(interval); return this; }
        internal Sequence DoInsertCallback(float atPosition, TweenCallback callback)
        {
            m_Items.Add(new Item { callback = callback, start = atPosition, end = atPosition });
            if (atPosition > duration) duration = atPosition;
            return this;
        }

        internal override bool Startup() { return true; }

        internal override void ApplyTween(float loopPosition, int loopIndex, bool useInversePosition)
        {
            float eased = easeType == Ease.Linear || duration <= 0 ? loopPosition : EaseManager.Evaluate(easeType, customEase, loopPosition, duration, easeOvershootOrAmplitude, easePeriod) * duration;
            float now = useInversePosition ? duration - eased : eased;
            if (!m_Applied) { m_Applied = true; m_LastLoop = loopIndex; Run(0, now, true); }
            else if (loopIndex != m_LastLoop && loopType != LoopType.Yoyo)
            {
                bool forward = loopIndex > m_LastLoop;
                if (forward) { Run(m_LastTime, duration, false); Run(duration, 0, false, false); Run(0, now, true); }
                else { Run(m_LastTime, 0, false); Run(0, duration, false, false); Run(duration, now, false); }
            }
            else if (loopIndex != m_LastLoop)
            {
                bool endTurn = (loopIndex % 2 == 1) == (loopIndex > m_LastLoop);
                float turn = endTurn ? duration : 0;
                Run(m_LastTime, turn, false);
                Run(turn, now, false);
            }
            else Run(m_LastTime, now, false);
            m_LastLoop = loopIndex;
            m_LastTime = now;
        }

        // Applies the children whose span meets [from, to] in play order and fires the callbacks crossed.
        private void Run(float from, float to, bool first, bool callbacks = true)
        {
            if (to >= from)
            {
                var ordered = new List<Item>(m_Items);
                ordered.Sort((a, b) => a.start.CompareTo(b.start));
                foreach (var item in ordered)
                {
                    if (!active) return;
                    if (item.callback != null)
                    {
                        if (callbacks && ((item.start > from && item.start <= to) || (first && item.start == from && item.start <= to))) item.callback();
                        continue;
                    }
                    if (item.start > to || item.end < from) continue;
                    if (item.end == from && !first && from > 0) continue;
                    GotoChild(item, to);
                }
            }
            else
            {
                var ordered = new List<Item>(m_Items);
                ordered.Sort((a, b) => b.end.CompareTo(a.end));
                foreach (var item in ordered)
                {
                    if (!active) return;
                    if (item.callback != null)
                    {
                        if (callbacks && item.start >= to && item.start < from) item.callback();
                        continue;
                    }
                    if (item.start > from || item.end < to) continue;
                    GotoChild(item, to);
                }
            }
        }

        private void GotoChild(Item item, float sequenceTime)
        {
            var t = item.tween;
            if (!t.active) return;
            float local = Mathf.Clamp(sequenceTime - item.start, 0, item.end - item.start);
            bool backwards = local < t.fullPosition;
            t.isBackwards = backwards;
            t.Goto(local, false);
            t.isBackwards = false;
        }

        internal override void DoKill()
        {
            if (!active) return;
            base.DoKill();
            foreach (var item in m_Items) if (item.tween != null) item.tween.DoKill();
        }
    }
}
