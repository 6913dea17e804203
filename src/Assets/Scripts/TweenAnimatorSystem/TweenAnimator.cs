/*
 * Moves a Transform along a path built from a TweenAnimateClip's points. The path is re-fitted so
 * that the clip's first-to-last span is rotated and uniformly scaled about PointBegin to point at
 * PointEnd. The Play overloads set the endpoints, duration and completion callback, then BeginPlay
 * rebuilds the path, sets the starting elapsed time from the sign of the speed and starts a
 * reusable TaskCoroutine running Move. Each frame Move advances the elapsed time and places the
 * target with iTween.PointOnPath, optionally interpolating its Euler angles as Setting directs.
 * Overloads given a waitFunc defer the whole call through one shared Task, and Update, which also
 * runs in edit mode, rebuilds the path whenever a bound endpoint transform moves.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Services;
using Extensions.Tasks;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.TweenAnimatorSystem
{
    [ExecuteInEditMode]
    public class TweenAnimator : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Elapsed play time in seconds, not a fraction: Move and UpdateCurrentPosition divide it
        /// by _maxTime to get the path parameter between 0 and 1.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float _delta;

        /// <summary>
        /// Play duration in seconds, used as the divisor for the path parameter and as the end
        /// bound for forward play.
        /// </summary>
        [SerializeField] private float _maxTime;
        /// <summary>
        /// Category that SetAnimateClip(string) combines with a clip name to look the clip up
        /// through ResourcesSystem.
        /// </summary>
        [SerializeField] private string _categoryClips;
        [SerializeField] private TweenAnimateClip _animateClip;

        /// <summary>
        /// World-space points produced by CalculatePath and sampled by iTween.PointOnPath;
        /// ValidatePathChange counts the path as correct only with two or more points.
        /// </summary>
        private Vector3[] _path;

        /// <summary>
        /// Transform that gets moved; Move falls back to this component's own transform when it is
        /// null.
        /// </summary>
        [SerializeField] private Transform _target;
        /// <summary>
        /// Optional transforms that ValidatePathChange polls each Update, copying their positions
        /// into PointBegin and PointEnd.
        /// </summary>
        [SerializeField] private Transform _transformPointBegin;
        [SerializeField] private Transform _transformPointEnd;
        
        private TaskCoroutine _moveCorutine;

        /// <summary>
        /// Raised when a bound endpoint transform has moved; the same ValidatePathChange pass then
        /// calls CalculatePath and clears it.
        /// </summary>
        [SerializeField] private bool _pathChange;
        /// <summary>
        /// Callback that EndMove fires when a run ends, or that the next Play fires before it
        /// replaces the callback.
        /// </summary>
        private Action _onComplite;

        [SerializeField] private bool _useBackeBeginAngle;
        [SerializeField] private Vector3 _bakeBeginAngle;
        [SerializeField] private Vector3 _bakeEndAngle;

        public Vector3 PointBegin { get; private set; }

        public Vector3 PointEnd { get; private set; }

        /// <summary>
        /// Move refuses to start while this is false; CalculatePath sets it from the span lengths
        /// and ValidatePathChange from the point count.
        /// </summary>
        public bool PathCorrect { get; private set; }
        /// <summary>
        /// True from BeginPlay until Move reaches an end, or until Stop or EndMove clears it;
        /// Move's loop exits as soon as it is false.
        /// </summary>
        public bool IsPlay { get; private set; }

        internal void SetCompliteAction(Action p)
        {
            _onComplite = p;
        }
        internal void ControlObject(Transform _obj)
        {
            _target = _obj;
        }

        /// <summary>
        /// Jumps elapsed time to the end (_maxTime) for forward play and to 0 for reverse.
        /// </summary>
        internal void Comlete()
        {
            // On the next frame Move's clamp sees _delta at or past the bound for the current
            // direction, so the loop ends and EndMove runs.
            _delta = _speed > .0f ? _maxTime : .0f;
        }

        public TweenAnimator()
        {
        }

        public void SetSetting(SettingAnimator setting)
        {
            this.Setting = setting;
        }
        public void SetCategoryClip(string category)
        {
            _categoryClips = category;
        }

        public SettingAnimator Setting { get; private set; }

        private void Update()
        {
            ValidatePathChange();
        }

        private void ValidatePathChange()
        {
            // This is re-evaluated every Update, so it reflects only whether a path with at least
            // two points exists.
            PathCorrect = (_path != null && _path.Length > 1);

            // Comparing with the cached point means CalculatePath runs only on frames where a
            // bound transform actually moved.
            if (_transformPointBegin != null && _transformPointBegin.position != PointBegin)
            {
                _pathChange = true;
                PointBegin = _transformPointBegin.position;
            }

            if (_transformPointEnd != null && _transformPointEnd.position != PointEnd)
            {
                _pathChange = true;
                PointEnd = _transformPointEnd.position;
            }

            if (_pathChange)
            {
                CalculatePath();
            }
        }

        private static Quaternion GetAngle(Vector3 v1, Vector3 v2)
        {
            return Quaternion.FromToRotation(v1, v2);
        }

        public void Dispose()
        {
            StopMove();
        }

        /// <summary>
        /// Rotates the offset from pivot and scales it. Example: point (2,0,0), pivot (1,0,0), 90°
        /// about Y, scale 2 gives an offset of (1,0,0), then (0,0,-1), then (0,0,-2), so the result
        /// is (1,0,-2).
        /// </summary>
        private static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angles, float scale)
        {
            Vector3 dir = point - pivot;
            Vector3 newangles = angles.eulerAngles;
            dir = (Quaternion.Euler(newangles) * dir) * scale;
            point = dir + pivot;
            return point;
        }

        /// <summary>
        /// Clip points are treated as offsets from PointBegin, then rotated and scaled about
        /// PointBegin. Example: clip (0,0,0),(0,1,0),(2,0,0) with PointBegin (10,0,0) and PointEnd
        /// (10,0,4) gives scale 4/2 = 2 and a rotation taking +X to +Z, so the last point (12,0,0)
        /// lands on (10,0,4).
        /// </summary>
        public void CalculatePath()
        {
            _pathChange = false;
            // Without a clip of at least two points the previous _path is kept, but PathCorrect is
            // set to false so Move will not run it.
            if (_animateClip == null || _animateClip.CountPoints <= 1)
            {
                PathCorrect = false;
                return;
            }
            Vector3[] vectors = _animateClip.Points;
            float currentDistance = Vector3.Distance(PointBegin, PointEnd);

            float clipDistance = Vector3.Distance(vectors.First(), vectors.Last());

            // Both spans must exceed 0.5 units for the path to count as correct, yet _path is
            // still rebuilt below.
            PathCorrect = (currentDistance > 0.5f && clipDistance > 0.5f);

            Vector3 lastV = PointEnd - PointBegin;
            Vector3 firstV = vectors.Last() - vectors.First();

            float distScale = (currentDistance / clipDistance);

            Quaternion angle = GetAngle(firstV, lastV);

            Vector3 pivot = PointBegin;
            _path = vectors.Select(point => RotatePointAroundPivot(point + PointBegin, pivot, angle, distScale)).ToArray();
        }

        /// <summary>
        /// Passing recalculate = false lets a caller set both endpoints before making a single
        /// CalculatePath call.
        /// </summary>
        public void SetBeginPoint(Vector3 point, bool recalculate = true)
        {
            PointBegin = point;
            if (recalculate)
            {
                CalculatePath();
            }
        }

        public void SetEndPoint(Vector3 point, bool recalculate = true)
        {
            PointEnd = point;
            if (recalculate)
            {
                CalculatePath();
            }
        }

        /// <summary>
        /// These overloads also bind the transform, so ValidatePathChange keeps following it on
        /// later Updates.
        /// </summary>
        public void SetBeginPoint(Transform point, bool recalculate = true)
        {
            _transformPointBegin = point;
            PointBegin = _transformPointBegin.position;
            if (recalculate)
            {
                CalculatePath();
            }
        }

        public void SetEndPoint(Transform point, bool recalculate = true)
        {
            _transformPointEnd = point;
            PointEnd = _transformPointEnd.position;
            if (recalculate)
            {
                CalculatePath();
            }
        }

        /// <summary>
        /// A failed lookup is logged, but null is still passed on, which clears the current clip.
        /// </summary>
        public void SetAnimateClip(string nameClip)
        {
            var clip = ResourcesSystem.GetObject(new ElementCategory(_categoryClips, nameClip)) as TweenAnimateClip;

            if (clip == null)
            {
                SyrinoLogger.LogErrorFormat("TweenAnimator:: SetAnimateClip(nameClip == {0}) clip не найден", nameClip);
            }
            SetAnimateClip(clip);
        }

        public void SetAnimateClip(TweenAnimateClip animateClip)
        {
            // A null clip is logged and reported to GameRecorder but still stored, so BeginPlay
            // will then refuse to play.
            if (animateClip == null)
            {
                SyrinoLogger.LogError("TweenAnimator::SetAnimateClip() клип не найден");
                GameRecorder.CriticalError("TweenAnimator::SetAnimateClip: clip not found", LogType.Error);
            }

            _animateClip = animateClip;
        }

        private void StopMove()
        {
            if (_moveCorutine != null)
            {
                _moveCorutine.Stop();
            }
        }

        /// <summary>
        /// Only one deferred call can be pending: a later request stops the existing task and
        /// restarts it with the new condition and action, dropping the earlier action.
        /// </summary>
        private void PlayAfterWait(Func<bool> waitFunc, Action action)
        {
            if (_tweenWaitTask != null)
            {
                _tweenWaitTask.Stop();
                _tweenWaitTask
                    .UpdateCompleteAction(action)
                    .UpdateCondition(waitFunc)
                    .Start();
            }
            else
            {
                _tweenWaitTask = new Task(action, waitFunc, true);
                _tweenWaitTask.Start();
            }
        }

        public void Play(string nameAnimate, Vector3 beginPathPoint, Vector3 endPathPoint, float maxTime, float speed = 1f, Action onComplite = null, Func<bool> waitFunc = null)
        {
            if (waitFunc == null)
            {
                SetAnimateClip(nameAnimate);
                Play(beginPathPoint, endPathPoint, maxTime, speed, onComplite);
            }
            else
            {
                // The deferred lambda calls Play again without a waitFunc, so it runs right away
                // once the condition holds, including the clip lookup.
                this.PlayAfterWait(waitFunc, () => Play(nameAnimate, beginPathPoint, endPathPoint, maxTime, speed, onComplite));
            }
        }

        public void Play(Vector3 beginPathPoint, Vector3 endPathPoint, float maxTime, float speed = 1f, Action onComplite = null, Func<bool> waitFunc = null)
        {
            if (waitFunc == null)
            {
                // The running move is stopped and the previous callback is fired before being
                // replaced, so an interrupted animation still reports completion.
                StopMove();
                if (_onComplite != null)
                {
                    _onComplite.Invoke();
                }

                // When endpoint transforms are bound, the next Update overwrites these points with
                // the transforms' positions and rebuilds the path.
                PointBegin = beginPathPoint;
                PointEnd = endPathPoint;

                this._maxTime = maxTime;
                _onComplite = onComplite;
                BeginPlay(speed);
            }
            else
            {
                this.PlayAfterWait(waitFunc, () => Play(beginPathPoint, endPathPoint, maxTime, speed, onComplite));
            }
        }

        public void Play(string nameAnimate,float maxTime, float speed = 1f, Action onComplite = null, Func<bool> waitFunc = null)
        {
            if (waitFunc == null)
            {
                SetAnimateClip(nameAnimate);
                Play(maxTime, speed, onComplite);
            }
            else
            {
                this.PlayAfterWait(waitFunc, () => Play(nameAnimate, maxTime, speed, onComplite));
            }
        }

        public void Play(float maxTime, float speed = 1f, Action onComplite = null, Func<bool> waitFunc = null)
        {
            if (waitFunc == null)
            {
                StopMove();
                if (_onComplite != null)
                {
                    _onComplite.Invoke();
                }

                this._maxTime = maxTime;
                _onComplite = onComplite;
                BeginPlay(speed);
            }
            else
            {
                this.PlayAfterWait(waitFunc, () => Play(maxTime, speed, onComplite));
            }
        }

        /// <summary>
        /// BeginPlay needs a clip. It enables the component so that Update keeps tracking
        /// endpoints, and it starts reverse play from the end. Example: with _maxTime 2 and speed
        /// -1, _delta starts at 2, and after 0.5 s it is 1.5, giving parameter 0.75.
        /// </summary>
        private void BeginPlay(float speed)
        {
            if (_animateClip == null)
            {
                SyrinoLogger.LogError("TweenAnimator::Play() клип не найден");
                return;
            }
            CalculatePath();

            enabled = IsPlay = true;

            _delta = speed < .0f ? _maxTime : .0f;
            ChangeSpeed(speed);

            // The coroutine is created once, bound to Move, and reused for every later run.
            if (_moveCorutine == null)
            {
                _moveCorutine = new TaskCoroutine(Move);
            }
            _moveCorutine.Start();
        }
        /// <summary>
        /// Unlike Play, this neither calls StopMove nor fires the pending callback, so the callback
        /// from the last Play fires when this run ends.
        /// </summary>
        public void Replay(float speed, Func<bool> waitFunc = null)
        {
            if (waitFunc == null)
            {
                this.BeginPlay(speed);
            }
            else
            {
                this.PlayAfterWait(waitFunc, () => BeginPlay(speed));
            }
        }

        /// <summary>
        /// Can be called mid-run: the sign decides which bound Move stops at, and the size scales
        /// the time step.
        /// </summary>
        public void ChangeSpeed(float speed)
        {
             _speed = speed;
        }
        private float _speed;
        private Task _tweenWaitTask;

        private IEnumerator Move()
        {
            if (!PathCorrect || _path == null || _path.Length == 0)
            {
                SyrinoLogger.LogError("TweenAnimator:: Path not correct!");
                EndMove();
                yield break;
            }

            if (!enabled)
            {
                yield break;
            }

            if (_target == null)
            {
                _target = transform;
            }

            // The target is captured here so that replacing _target through ControlObject mid-run
            // ends this loop and triggers EndMove.
            var currTarget = _target;

            // The start angle is either the target's current rotation or the clip's angle at time
            // 0; the end angle is either EndAngleVector or the clip's angle at time 1.
            Vector3 beginAngle = Setting.StartBeginAngleUse ? currTarget.eulerAngles : _animateClip.GetAngleByTime(0);
            Vector3 endAngle = Setting.EndBeginAngleUse ? Setting.EndAngleVector : _animateClip.GetAngleByTime(1);

            // The target is placed at the starting point before the first yield, so it does not
            // sit one frame at its old position.
            this.SetTargetToPosition(currTarget, this._path, this._delta / this._maxTime);

            // The loop exits when the captured target is destroyed (Unity null), when _target is
            // replaced, or when IsPlay is cleared.
            while (currTarget != null && (currTarget == _target && IsPlay))
            {
                // Example: with _maxTime 2 and speed 1, reaching _delta 1.0 gives path parameter
                // 0.5; a speed of 2 reaches that point in half the time.
                _delta += Time.deltaTime * _speed;

                if (_speed > 0)
                {
                    if (_delta >= this._maxTime)
                    {
                        IsPlay = false;
                        // Clamping makes the final frame land exactly on parameter 1 (or 0 in
                        // reverse) rather than overshooting.
                        _delta = this._maxTime;
                    }
                }
                else if (_speed < 0)
                {
                    if (_delta <= 0)
                    {
                        IsPlay = false;
                        _delta = 0;
                    }
                }

                var delta = this._delta / this._maxTime;

                this.SetTargetToPosition(_target, this._path, this._delta / this._maxTime);

                if (Setting.UseAngle)
                {
                    SetTargetAngle(_target, beginAngle, endAngle, delta);
                }

                yield return null;
            }
            EndMove();
        }
        /// <summary>
        /// In edit mode, or with UseModRotate, the rotation between the clip's span and the current
        /// span is passed as an extra offset so angles follow the re-oriented path. A set
        /// EndAngleTarget overrides endAngle.
        /// </summary>
        private void SetTargetAngle(Transform target, Vector3 beginAngle, Vector3 endAngle, float delta)
        {
            if (Application.isPlaying == false || Setting.UseModRotate)
            {
                Quaternion angle = GetAngle(_animateClip.Points[_animateClip.CountPoints - 1] - _animateClip.Points[0], PointEnd - PointBegin);
                Vector3 beginMod = angle.eulerAngles;

                target.eulerAngles = _animateClip.GetAngleByTime(beginAngle, Setting.EndAngleTarget != null ? Setting.EndAngleTarget.eulerAngles : endAngle, delta, beginMod);
            }
            else
            {
                target.eulerAngles = _animateClip.GetAngleByTime(beginAngle, Setting.EndAngleTarget != null ? Setting.EndAngleTarget.eulerAngles : endAngle, delta);
            }
        }

        private void SetTargetAngle(Transform target, float delta)
        {
            Vector3 targetAngle = _animateClip.GetAngleByTime(delta);
            if (Application.isPlaying == false || Setting.UseModRotate)
            {
                Quaternion angle = GetAngle(_animateClip.Points[_animateClip.CountPoints - 1] - _animateClip.Points[0], PointEnd - PointBegin);
                Vector3 beginMod = angle.eulerAngles;
                // Indices 1 and 2 add only the Y and Z Euler components of the span rotation,
                // leaving X as the clip gives it.
                for (int i = 1; i < 3; i++)
                {
                    targetAngle[i] += beginMod[i];
                }
            }
            target.eulerAngles = targetAngle;
        }

        public void SetTargetToPosition(Transform target, Vector3[] path, float delta)
        {
            if (target != null)
            {
                target.position = iTween.PointOnPath(path, delta);
            }
        }

        private void EndMove()
        {
            // UnityEngine.Object reports a destroyed component as equal to null, so nothing runs
            // on a destroyed animator.
            if (this.Equals(null))
                return;
            
            
            if (this._onComplite != null)
            {
                // The field is cleared before invoking, so a callback that starts a new Play does
                // not have this same callback fired again.
                var onComplite = _onComplite;
                _onComplite = null;
                onComplite.Invoke();
            }
            enabled = IsPlay = false;
        }

        /// <summary>
        /// The pending callback is not fired here; it stays stored and the next Play fires it.
        /// </summary>
        public void Stop()
        {
            enabled = IsPlay = false;
            if (_moveCorutine != null)
            {
                _moveCorutine.Stop();
            }
        }

        /// <summary>
        /// Shifts both endpoints by the same offset, keeping the span. Example: begin (0,0,0), end
        /// (5,0,0) and point (1,2,0) give end (6,2,0).
        /// </summary>
        public void SetZeroPoint(Vector3 point)
        {
            if (PathCorrect)
            {
                Vector3 delta = point - this.PointBegin;
                PointBegin = point;
                this.PointEnd += delta;
                CalculatePath();
            }
        }

        /// <summary>
        /// Reapplies the pose for the current _delta without advancing time, for example after the
        /// endpoints changed.
        /// </summary>
        public void UpdateCurrentPosition()
        {
            if (_target != null && PathCorrect)
            {
                var delta = this._delta / this._maxTime;
                this.SetTargetToPosition(_target, this._path, delta);

                if(Setting.UseAngle)
                {
                    // With StartBeginAngleUse, the start angle is the target's rotation as it
                    // stands right now, read before SetTargetAngle overwrites it.
                    Vector3 beginAngle = Setting.StartBeginAngleUse ? _target.eulerAngles : _animateClip.GetAngleByTime(0);
                    Vector3 endAngle = Setting.EndBeginAngleUse ? Setting.EndAngleVector : _animateClip.GetAngleByTime(1);

                    SetTargetAngle(_target, beginAngle, endAngle, delta);
                }
            }
        }

        /// <summary>
        /// StartBeginAngleUse starts rotation from the target's current angles, EndBeginAngleUse
        /// ends at EndAngleVector, UseAngle enables any rotation, and UseModRotate adds the
        /// path-span rotation; all are false until SetSetting is called.
        /// </summary>
        public struct SettingAnimator
        {
            public bool StartBeginAngleUse;
            public bool EndBeginAngleUse;
            public bool UseAngle;
            public bool UseModRotate;

            public Vector3 EndAngleVector { get; set; }
            public Transform EndAngleTarget;
        }
    }
}
