// Stand-in for DG.Tweening (DOTween): TweenSettingsExtensions and TweenExtensions (settings, callbacks, sequences and control of a tween).
using System;
using System.Collections;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        private static bool Valid(Tween t) { return t != null && t.active; }

        public static T SetAutoKill<T>(this T t) where T : Tween { return SetAutoKill(t, true); }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (Valid(t)) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { if (Valid(t)) { t.id = objectId; t.stringId = objectId as string; if (objectId is int i) t.intId = i; } return t; }
        public static T SetId<T>(this T t, string stringId) where T : Tween { if (Valid(t)) { t.id = stringId; t.stringId = stringId; } return t; }
        public static T SetId<T>(this T t, int intId) where T : Tween { if (Valid(t)) { t.id = intId; t.intId = intId; } return t; }
        /// <summary>
        /// In this stub, SetLink only fills in the GameObject as the target when the tween has none
        /// and creates no link. In DOTween, SetLink ties the tween's life to the GameObject, so by
        /// default the tween is killed when that GameObject is destroyed. A tween here keeps
        /// running after its GameObject is gone.
        /// </summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { if (Valid(t) && t.target == null) t.target = gameObject; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (Valid(t)) t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return SetLoops(t, loops, t == null ? LoopType.Restart : t.loopType); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!Valid(t) || t.startupDone && t.isSequenced) return t;
            if (loops < -1) loops = -1; else if (loops == 0) loops = 1;
            t.loops = loops; t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (Valid(t)) { t.easeType = ease; t.customEase = null; } return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { if (Valid(t)) { t.easeType = ease; t.easeOvershootOrAmplitude = overshoot; t.customEase = null; } return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { if (Valid(t)) { t.easeType = ease; t.easeOvershootOrAmplitude = amplitude; t.easePeriod = period; t.customEase = null; } return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (Valid(t)) { t.easeType = Ease.INTERNAL_Custom; t.customEase = (time, duration, o, p) => animCurve.Evaluate(duration <= 0 ? 1 : time / duration); }
            return t;
        }
        public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween { if (Valid(t)) { t.easeType = Ease.INTERNAL_Custom; t.customEase = customEase; } return t; }
        /// <summary>
        /// Both SetRecyclable overloads return the tween unchanged and ignore any recyclable flag.
        /// In DOTween they mark whether the tween goes back to the pool for reuse after it is
        /// killed.
        /// </summary>
        public static T SetRecyclable<T>(this T t) where T : Tween { return t; }
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (Valid(t)) t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { if (Valid(t)) t.updateType = updateType; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween { if (Valid(t)) { t.updateType = updateType; t.isIndependentUpdate = isIndependentUpdate; } return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!Valid(t) || t.isSequenced) return t;
            t.delay = delay; t.elapsedDelay = 0; t.delayComplete = delay <= 0;
            return t;
        }
        public static T SetRelative<T>(this T t) where T : Tween { return SetRelative(t, true); }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (Valid(t) && !t.isFrom && !t.startupDone) t.isRelative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween { return SetSpeedBased(t, true); }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween { if (Valid(t) && !t.startupDone) t.isSpeedBased = isSpeedBased; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (Valid(t)) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (Valid(t)) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (Valid(t)) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (Valid(t)) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (Valid(t)) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (Valid(t)) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Valid(t)) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (Valid(t)) t.onKill = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { if (Valid(t)) t.onWaypointChange = action; return t; }
        public static T SetAs<T>(this T t, Tween asTween) where T : Tween
        {
            if (!Valid(t) || asTween == null) return t;
            t.timeScale = asTween.timeScale; t.isBackwards = asTween.isBackwards; t.updateType = asTween.updateType; t.isIndependentUpdate = asTween.isIndependentUpdate;
            t.id = asTween.id; t.stringId = asTween.stringId; t.intId = asTween.intId;
            t.onStart = asTween.onStart; t.onPlay = asTween.onPlay; t.onRewind = asTween.onRewind; t.onUpdate = asTween.onUpdate; t.onStepComplete = asTween.onStepComplete; t.onComplete = asTween.onComplete; t.onKill = asTween.onKill;
            t.isRelative = asTween.isRelative; t.easeType = asTween.easeType; t.customEase = asTween.customEase; t.easeOvershootOrAmplitude = asTween.easeOvershootOrAmplitude; t.easePeriod = asTween.easePeriod;
            return t;
        }

        // ---- Sequences ----
        public static Sequence Append(this Sequence s, Tween t) { return Valid(s) ? s.DoAppend(t) : s; }
        public static Sequence Prepend(this Sequence s, Tween t) { return Valid(s) ? s.DoPrepend(t) : s; }
        public static Sequence Join(this Sequence s, Tween t) { return Valid(s) ? s.DoJoin(t) : s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return Valid(s) ? s.DoInsert(atPosition, t) : s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { return Valid(s) ? s.DoAppendInterval(interval) : s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { return Valid(s) ? s.DoPrependInterval(interval) : s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return Valid(s) && callback != null ? s.DoInsertCallback(s.duration, callback) : s; }
        public static Sequence PrependCallback(this Sequence s, TweenCallback callback) { return Valid(s) && callback != null ? s.DoInsertCallback(0, callback) : s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { return Valid(s) && callback != null ? s.DoInsertCallback(atPosition, callback) : s; }

        // ---- From ----
        public static T From<T>(this T t) where T : Tweener { return From(t, false); }
        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (!Valid(t) || t.startupDone) return t;
            t.isFrom = true;
            t.isRelative = isRelative;
            t.DoFrom(isRelative);
            return t;
        }
        /// <summary>
        /// The setImmediately argument is ignored, so this works like From(isRelative). In DOTween,
        /// setImmediately chooses whether the target jumps to the from value at once or only when
        /// the tween starts.
        /// </summary>
        public static T From<T>(this T t, bool setImmediately, bool isRelative) where T : Tweener { return From(t, isRelative); }

        // ---- Options ----
        public static Tweener SetOptions(this TweenerCore<Color, Color, ColorOptions> t, bool alphaOnly) { if (Valid(t)) t.plugOptions.alphaOnly = alphaOnly; return t; }
        public static Tweener SetOptions(this TweenerCore<float, float, FloatOptions> t, bool snapping) { if (Valid(t)) t.plugOptions.snapping = snapping; return t; }
        public static Tweener SetOptions(this TweenerCore<Vector2, Vector2, VectorOptions> t, bool snapping) { if (Valid(t)) t.plugOptions.snapping = snapping; return t; }
        public static Tweener SetOptions(this TweenerCore<Vector2, Vector2, VectorOptions> t, AxisConstraint axisConstraint, bool snapping = false) { if (Valid(t)) { t.plugOptions.axisConstraint = axisConstraint; t.plugOptions.snapping = snapping; } return t; }
        public static Tweener SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, bool snapping) { if (Valid(t)) t.plugOptions.snapping = snapping; return t; }
        public static Tweener SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, AxisConstraint axisConstraint, bool snapping = false) { if (Valid(t)) { t.plugOptions.axisConstraint = axisConstraint; t.plugOptions.snapping = snapping; } return t; }
        public static Tweener SetOptions(this TweenerCore<string, string, StringOptions> t, bool richTextEnabled, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            if (Valid(t)) { t.plugOptions.richTextEnabled = richTextEnabled; t.plugOptions.scrambleMode = scrambleMode; t.plugOptions.scrambledChars = scrambleChars == null ? null : scrambleChars.ToCharArray(); }
            return t;
        }
        public static Tweener SetOptions(this TweenerCore<Quaternion, Vector3, QuaternionOptions> t, bool useShortest360Route = true) { if (Valid(t)) t.plugOptions.rotateMode = useShortest360Route ? RotateMode.Fast : RotateMode.FastBeyond360; return t; }
        public static TweenerCore<Vector3, Plugins.Core.PathCore.Path, PathOptions> SetOptions(this TweenerCore<Vector3, Plugins.Core.PathCore.Path, PathOptions> t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            if (Valid(t)) { t.plugOptions.isClosedPath = closePath; t.plugOptions.lockPositionAxis = lockPosition; t.plugOptions.lockRotationAxis = lockRotation; }
            return t;
        }
    }

    public static class TweenExtensions
    {
        internal static bool PlayIfPossible(this Tween t)
        {
            if (t == null || !t.active || t.isPlaying) return false;
            if (!t.isBackwards && t.isComplete) return false;
            if (t.isBackwards && t.fullPosition <= 0 && t.startupDone) return false;
            t.isPlaying = true;
            t.pendingOnPlay = true;
            return true;
        }
        internal static bool PlayForwardIfPossible(this Tween t)
        {
            if (t == null || !t.active || (t.isPlaying && !t.isBackwards)) return false;
            t.isBackwards = false;
            if (t.isComplete) return false;
            if (!t.isPlaying) { t.isPlaying = true; t.pendingOnPlay = true; }
            return true;
        }
        internal static bool PlayBackwardsIfPossible(this Tween t)
        {
            if (t == null || !t.active || (t.isPlaying && t.isBackwards)) return false;
            t.isBackwards = true;
            if (t.fullPosition <= 0) return false;
            if (!t.isPlaying) { t.isPlaying = true; t.pendingOnPlay = true; }
            return true;
        }

        public static void Complete(this Tween t) { Complete(t, false); }
        // Jumps to the end (not possible with endless loops), firing onComplete; an auto-kill tween then dies.
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.isSequenced || t.loops == -1) return;
            bool wasBackwards = t.isBackwards;
            t.isBackwards = false;
            t.Goto(t.FullDuration, false);
            t.isPlaying = false;
            if (!t.active) return;
            t.isBackwards = wasBackwards && !t.isComplete;
            if (t.autoKill) t.DoKill();
        }
        public static void Flip(this Tween t) { if (t != null && t.active && !t.isSequenced) t.isBackwards = !t.isBackwards; }
        public static void ForceInit(this Tween t) { if (t != null && t.active && !t.startupDone) { t.startupDone = true; if (!t.Startup()) t.DoKill(); } }
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (to < 0) to = 0;
            if (!t.delayComplete) { t.delayComplete = true; t.elapsedDelay = t.delay; }
            bool wasBackwards = t.isBackwards;
            t.isBackwards = to < t.fullPosition;
            t.Goto(to, false);
            if (!t.active) return;
            t.isBackwards = wasBackwards;
            t.isPlaying = andPlay && !(t.isComplete && !t.isBackwards);
        }
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (t.isSequenced) { Debug.LogWarning("DOTween: a tween nested in a Sequence can't be killed on its own; kill the Sequence"); return; }
            if (complete) { t.Complete(); if (!t.active) return; }
            t.DoKill();
        }
        public static T Pause<T>(this T t) where T : Tween { if (t == null || !t.active || t.isSequenced || !t.isPlaying) return t; t.isPlaying = false; if (t.onPause != null) t.onPause(); return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null && !t.isSequenced) t.PlayIfPossible(); return t; }
        public static void PlayBackwards(this Tween t) { if (t != null && !t.isSequenced) t.PlayBackwardsIfPossible(); }
        public static void PlayForward(this Tween t) { if (t != null && !t.isSequenced) t.PlayForwardIfPossible(); }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.isBackwards = false;
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            t.DoRewind(includeDelay);
            if (!t.active) return;
            t.isComplete = false;
            t.isPlaying = true;
            t.pendingOnPlay = true;
        }
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t == null || !t.active || t.isSequenced) return; t.isBackwards = false; t.DoRewind(includeDelay); }
        public static void SmoothRewind(this Tween t) { if (t == null || !t.active || t.isSequenced) return; t.isBackwards = true; t.PlayBackwardsIfPossible(); }
        public static void TogglePause(this Tween t) { if (t == null || !t.active || t.isSequenced) return; if (t.isPlaying) t.Pause(); else t.Play(); }

        public static int CompletedLoops(this Tween t) { return t == null || !t.active ? 0 : t.completedLoops; }
        public static float Delay(this Tween t) { return t == null || !t.active ? 0 : t.delay; }
        public static float ElapsedDelay(this Tween t) { return t == null || !t.active ? 0 : t.elapsedDelay; }
        public static float Duration(this Tween t, bool includeLoops = true) { if (t == null || !t.active) return 0; return includeLoops ? t.FullDuration : t.duration; }
        public static float Elapsed(this Tween t, bool includeLoops = true) { if (t == null || !t.active) return 0; return includeLoops ? t.fullPosition : t.position; }
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0;
            if (includeLoops) { float full = t.FullDuration; return full <= 0 || float.IsInfinity(full) ? (t.isComplete ? 1 : 0) : t.fullPosition / full; }
            return t.duration <= 0 ? (t.isComplete ? 1 : 0) : t.position / t.duration;
        }
        public static float ElapsedDirectionalPercentage(this Tween t) { float p = t.ElapsedPercentage(false); return t != null && t.loopType == LoopType.Yoyo && t.completedLoops % 2 == 1 ? 1 - p : p; }
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsBackwards(this Tween t) { return t != null && t.active && t.isBackwards; }
        public static bool IsComplete(this Tween t) { return t != null && t.active && t.isComplete; }
        public static bool IsInitialized(this Tween t) { return t != null && t.active && t.startupDone; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.isPlaying; }
        public static int Loops(this Tween t) { return t == null || !t.active ? 0 : t.loops; }
        public static float PathLength(this Tween t)
        {
            var p = t as TweenerCore<Vector3, Plugins.Core.PathCore.Path, PathOptions>;
            if (p == null || !p.active) return -1;
            if (!p.startupDone) t.ForceInit();
            return p.endValue.length;
        }
        public static Vector3 PathGetPoint(this Tween t, float pathPercentage)
        {
            var p = t as TweenerCore<Vector3, Plugins.Core.PathCore.Path, PathOptions>;
            if (p == null || !p.active) return Vector3.zero;
            if (!p.startupDone) t.ForceInit();
            return p.endValue.GetPoint(pathPercentage, true);
        }

        // Coroutine waits: each ends when the tween reaches that state or dies.
        private sealed class WaitForTween : CustomYieldInstruction
        {
            private readonly Func<bool> m_KeepWaiting;
            public WaitForTween(Func<bool> keepWaiting) { m_KeepWaiting = keepWaiting; }
            public override bool keepWaiting { get { return m_KeepWaiting(); } }
        }
        /// <summary>
        /// In this stub, each of these four waits builds an instruction even for a tween that is
        /// already inactive, and that instruction stops waiting at its first check. In DOTween the
        /// same call on an inactive tween gives null.
        /// </summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t, bool returnCustomYieldInstruction) { return new WaitForTween(() => t.active && !t.isComplete); }
        public static CustomYieldInstruction WaitForKill(this Tween t, bool returnCustomYieldInstruction) { return new WaitForTween(() => t.active); }
        public static CustomYieldInstruction WaitForRewind(this Tween t, bool returnCustomYieldInstruction) { return new WaitForTween(() => t.active && (!t.playedOnce || t.fullPosition > 0)); }
        public static CustomYieldInstruction WaitForStart(this Tween t, bool returnCustomYieldInstruction) { return new WaitForTween(() => t.active && !t.playedOnce); }
    }
}
