// Stand-in for DG.Tweening (DOTween): the DOTween static class (creation, defaults and control of tweens by id or target).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit { IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity); }

    public class DOTween : IDOTweenInit
    {
        public static readonly string Version = "1.2.000";
        public static bool useSafeMode = true;
        public static bool showUnityEditorReport;
        public static float timeScale = 1;
        public static bool useSmoothDeltaTime;
        public static float maxSmoothUnscaledTime = 0.15f;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static bool drawGizmos = true;
        public static UpdateType defaultUpdateType = UpdateType.Normal;
        public static bool defaultTimeScaleIndependent;
        public static AutoPlay defaultAutoPlay = AutoPlay.All;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool defaultRecyclable;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;
        public static float defaultEasePeriod;
        internal static bool initialized;

        /// <summary>
        /// Unlike DOTween, which also loads its settings asset and creates the component that runs
        /// tweens each frame, this stub only sets the initialized flag and the given defaults, and
        /// it returns a new object on every call.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            initialized = true;
            if (recycleAllByDefault != null) defaultRecyclable = recycleAllByDefault.Value;
            if (useSafeMode != null) DOTween.useSafeMode = useSafeMode.Value;
            if (logBehaviour != null) DOTween.logBehaviour = logBehaviour.Value;
            return new DOTween();
        }
        // Tweens live in a growing list, so there is no capacity to set.
        public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) { return this; }
        /// <summary>
        /// This stub does nothing, while DOTween raises the maximum number of tweeners and
        /// sequences it can hold.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        public static int Validate() { int n = 0; foreach (var t in TweenManager.s_Active.ToArray()) if (t.target is UnityEngine.Object o && o == null) { t.DoKill(); n++; } return n; }
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime) { TweenManager.ManualUpdate(deltaTime, unscaledDeltaTime); }

        internal static TweenerCore<T1, T2, TPlugOptions> ApplyTo<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct, IPlugOptions
        {
            var t = new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration);
            t.loopType = defaultLoopType;
            t.isIndependentUpdate = defaultTimeScaleIndependent;
            t.updateType = defaultUpdateType;
            t.Register(defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlayTweeners);
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return ApplyTo(new Plugins.Core.FloatPlugin(), getter, setter, endValue, duration); }
        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) { return ApplyTo(new Plugins.Core.IntPlugin(), getter, setter, endValue, duration); }
        public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration) { return ApplyTo(new Plugins.Core.StringPlugin(), getter, setter, endValue, duration); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) { return ApplyTo(new Plugins.Core.Vector2Plugin(), getter, setter, endValue, duration); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return ApplyTo(new Plugins.Core.Vector3Plugin(), getter, setter, endValue, duration); }
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration) { return ApplyTo(new Plugins.Core.QuaternionPlugin(), getter, setter, endValue, duration); }
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) { return ApplyTo(new Plugins.Core.ColorPlugin(), getter, setter, endValue, duration); }
        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct, IPlugOptions
        { return ApplyTo(plugin, getter, setter, endValue, duration); }
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return ApplyTo(new Plugins.Core.ColorPlugin(), getter, setter, new Color(0, 0, 0, endValue), duration).SetOptions(true);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> ToAxis(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float endValue, float duration, AxisConstraint axisConstraint = AxisConstraint.X)
        {
            var t = ApplyTo(new Plugins.Core.Vector3Plugin(), getter, setter, new Vector3(endValue, endValue, endValue), duration);
            t.plugOptions.axisConstraint = axisConstraint;
            return t;
        }
        // A tween of a virtual float from one value to another, handed to the setter each frame.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => { v = x; setter(x); }, endValue, duration);
        }
        public static Tweener Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 direction, float duration, int vibrato = 10, float elasticity = 1)
        { return ApplyTo(new Plugins.Core.OscillationPlugin(false, vibrato, elasticity), getter, setter, direction, duration).SetEase(Ease.Linear); }
        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
        { return ApplyTo(new Plugins.Core.OscillationPlugin(true, vibrato, randomness), getter, setter, strength, duration).SetEase(Ease.Linear); }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            s.loopType = defaultLoopType;
            s.isIndependentUpdate = defaultTimeScaleIndependent;
            s.updateType = defaultUpdateType;
            s.Register(defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlaySequences);
            return s;
        }

        // ---- control by id or target ----
        private static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null) return false;
            if (Equals(t.target, targetOrId)) return true;
            if (t.id != null && t.id.Equals(targetOrId)) return true;
            if (targetOrId is string s) return t.stringId == s;
            if (targetOrId is int i) return t.intId == i;
            return false;
        }
        private static bool MatchesId(Tween t, object id)
        {
            if (id == null) return false;
            if (t.id != null && t.id.Equals(id)) return true;
            if (id is string s) return t.stringId == s;
            if (id is int i) return t.intId == i;
            return false;
        }
        private static List<Tween> Select(Func<Tween, bool> filter)
        {
            var list = new List<Tween>();
            foreach (var t in TweenManager.s_Active.ToArray()) if (t.active && !t.isSequenced && filter(t)) list.Add(t);
            return list;
        }
        private static int ForEach(List<Tween> tweens, Func<Tween, bool> action) { int n = 0; foreach (var t in tweens) if (action(t)) n++; return n; }

        /// <summary>
        /// The destroy argument is ignored and all active tweens are killed. In DOTween, passing
        /// true also resets it to uninitialized and destroys its component.
        /// </summary>
        public static int Clear(bool destroy = false) { return KillAll(); }
        /// <summary>
        /// This stub has no pool of cached tweens, so nothing is cleared. DOTween empties its pool
        /// here.
        /// </summary>
        public static void ClearCachedTweens() { }
        public static int CompleteAll(bool withCallbacks = false) { return ForEach(Select(t => true), t => { t.Complete(withCallbacks); return true; }); }
        public static int Complete(object targetOrId, bool withCallbacks = false) { return ForEach(Select(t => Matches(t, targetOrId)), t => { t.Complete(withCallbacks); return true; }); }
        public static int Flip(object targetOrId) { return ForEach(Select(t => Matches(t, targetOrId)), t => { t.Flip(); return true; }); }
        public static int Goto(object targetOrId, float to, bool andPlay = false) { return ForEach(Select(t => Matches(t, targetOrId)), t => { t.Goto(to, andPlay); return true; }); }
        public static int KillAll(bool complete = false) { return ForEach(Select(t => true), t => { t.Kill(complete); return true; }); }
        public static int KillAll(bool complete, params object[] idsOrTargetsToExclude)
        {
            return ForEach(Select(t => { foreach (var x in idsOrTargetsToExclude) if (Matches(t, x)) return false; return true; }), t => { t.Kill(complete); return true; });
        }
        public static int Kill(object targetOrId, bool complete = false) { return ForEach(Select(t => Matches(t, targetOrId)), t => { t.Kill(complete); return true; }); }
        public static int Kill(object target, object id, bool complete = false) { return ForEach(Select(t => Equals(t.target, target) && MatchesId(t, id)), t => { t.Kill(complete); return true; }); }
        public static int PauseAll() { return ForEach(Select(t => t.isPlaying), t => { t.Pause(); return true; }); }
        public static int Pause(object targetOrId) { return ForEach(Select(t => Matches(t, targetOrId) && t.isPlaying), t => { t.Pause(); return true; }); }
        public static int PlayAll() { return ForEach(Select(t => !t.isPlaying), t => t.PlayIfPossible()); }
        public static int Play(object targetOrId) { return ForEach(Select(t => Matches(t, targetOrId)), t => t.PlayIfPossible()); }
        public static int Play(object target, object id) { return ForEach(Select(t => Equals(t.target, target) && MatchesId(t, id)), t => t.PlayIfPossible()); }
        public static int PlayBackwardsAll() { return ForEach(Select(t => true), t => t.PlayBackwardsIfPossible()); }
        public static int PlayBackwards(object targetOrId) { return ForEach(Select(t => Matches(t, targetOrId)), t => t.PlayBackwardsIfPossible()); }
        public static int PlayBackwards(object target, object id) { return ForEach(Select(t => Equals(t.target, target) && MatchesId(t, id)), t => t.PlayBackwardsIfPossible()); }
        public static int PlayForwardAll() { return ForEach(Select(t => true), t => t.PlayForwardIfPossible()); }
        public static int PlayForward(object targetOrId) { return ForEach(Select(t => Matches(t, targetOrId)), t => t.PlayForwardIfPossible()); }
        public static int PlayForward(object target, object id) { return ForEach(Select(t => Equals(t.target, target) && MatchesId(t, id)), t => t.PlayForwardIfPossible()); }
        public static int RestartAll(bool includeDelay = true) { return ForEach(Select(t => true), t => { t.Restart(includeDelay); return true; }); }
        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1) { return ForEach(Select(t => Matches(t, targetOrId)), t => { t.Restart(includeDelay, changeDelayTo); return true; }); }
        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1) { return ForEach(Select(t => Equals(t.target, target) && MatchesId(t, id)), t => { t.Restart(includeDelay, changeDelayTo); return true; }); }
        public static int RewindAll(bool includeDelay = true) { return ForEach(Select(t => true), t => { t.Rewind(includeDelay); return true; }); }
        public static int Rewind(object targetOrId, bool includeDelay = true) { return ForEach(Select(t => Matches(t, targetOrId)), t => { t.Rewind(includeDelay); return true; }); }
        /// <summary>
        /// These rewind at once, whereas DOTween's smooth rewind plays the tweens back to their
        /// start over time.
        /// </summary>
        public static int SmoothRewindAll() { return RewindAll(); }
        public static int SmoothRewind(object targetOrId) { return Rewind(targetOrId); }
        public static int TogglePauseAll() { return ForEach(Select(t => true), t => { t.TogglePause(); return true; }); }
        public static int TogglePause(object targetOrId) { return ForEach(Select(t => Matches(t, targetOrId)), t => { t.TogglePause(); return true; }); }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) { return Select(t => Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || t.isPlaying)).Count > 0; }
        public static int TotalActiveTweens() { return Select(t => true).Count; }
        public static int TotalPlayingTweens() { return Select(t => t.isPlaying).Count; }
        public static List<Tween> PlayingTweens(List<Tween> fillableList = null) { return Fill(fillableList, Select(t => t.isPlaying)); }
        public static List<Tween> PausedTweens(List<Tween> fillableList = null) { return Fill(fillableList, Select(t => !t.isPlaying)); }
        public static List<Tween> TweensById(object id, bool playingOnly = false, List<Tween> fillableList = null) { return Fill(fillableList, Select(t => MatchesId(t, id) && (!playingOnly || t.isPlaying))); }
        public static List<Tween> TweensByTarget(object target, bool playingOnly = false, List<Tween> fillableList = null) { return Fill(fillableList, Select(t => Equals(t.target, target) && (!playingOnly || t.isPlaying))); }
        private static List<Tween> Fill(List<Tween> fillable, List<Tween> found)
        {
            if (found.Count == 0 && fillable == null) return null;
            if (fillable == null) return found;
            fillable.Clear(); fillable.AddRange(found); return fillable;
        }
    }
}
