/*
 * Steps one object along a ProgramAnimation from a start to an end pose, one call per frame. It
 * drives either a live Transform or a ZonesData.TransformData record, depending on the constructor
 * used; the other stays null and every write checks for it. Each UpdateTransform call picks a LOD
 * index from the start-to-end distance, writes position, rotation and scale for the progress
 * reached so far, then advances progress by elapsed time or by speed. Progress and the
 * eased-rotation curves persist between calls, so a new move needs Clear called first; after
 * completion _lerpTime stays at 1.
 */
using GameTableCore;
using UnityEngine;
using Assets.Scripts.Sound;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;

public class ProgramAnimationController
{
    private readonly ZonesData.TransformData _transformData;
    private readonly Transform _animatedTransform;

    private AnimationCurve _autoRotationX;
    private AnimationCurve _autoRotationY;
    private AnimationCurve _autoRotationZ;
    private AnimationCurve _autoRotationW;

    private float _lerpTime;
    private float _offsetTime;
    private float _offsetDistance;

    /// <summary>
    /// Drives a live Transform. Its current pose is re-read as the start on each call.
    /// </summary>
    public ProgramAnimationController(Transform animatedTransform)
    {
        _animatedTransform = animatedTransform;
    }

    /// <summary>
    /// Drives a data record, as DeckSystem builds for each deck slot, instead of a scene object.
    /// </summary>
    public ProgramAnimationController(ZonesData.TransformData transformData)
    {
        _transformData = transformData;
    }

    public void Clear()
    {
        _autoRotationX = null;
        _autoRotationY = null;
        _autoRotationZ = null;
        _autoRotationW = null;
        _lerpTime = 0;
        _offsetTime = 0;
        _offsetDistance = 0;
    }

    /// <summary>
    /// Null or empty sound names play nothing.
    /// </summary>
    public void OnStartMoveSound(ProgramAnimation anim)
    {
        if (!string.IsNullOrEmpty(anim.OnStartSound))
            SoundManager.Instance.Play(new ElementCategory("GameSounds", anim.OnStartSound));
    }

    public void OnEndMoveSound(ProgramAnimation anim)
    {
        if (!string.IsNullOrEmpty(anim.OnEndSound))
            SoundManager.Instance.Play(new ElementCategory("GameSounds", anim.OnEndSound));
    }
    
    /// <summary>
    /// True only for a record-based controller whose record's OneCardIndex equals index.
    /// </summary>
    public bool ContainsCardIndex(int index)
    {
        return _transformData != null && _transformData.OneCardIndex == index;
    }

    /// <summary>
    /// The start pose is read fresh each call from whichever target is set, falling back to zero
    /// and identity if neither is. The distance therefore shrinks as the target moves.
    /// </summary>
    public bool UpdateTransform(Vector3 endPos, Quaternion endRot, bool isOneFrame, float deltaTime, ProgramAnimation anim)
    {
        var startPos = Vector3.zero;
        var startRot = Quaternion.identity;
        if (_animatedTransform != null)
        {
            startPos = _animatedTransform.position;
            startRot = _animatedTransform.rotation;
        }

        if (_transformData != null)
        {
            startPos = _transformData.Position;
            startRot = _transformData.Rotation;
        }

        return UpdateTransform(startPos, endPos, startRot, endRot, isOneFrame, deltaTime, anim);
    }

    /// <summary>
    /// Both rotation endpoints are identity, so an animation with rotation enabled turns toward
    /// identity.
    /// </summary>
    public bool UpdateTransform(Vector3 startPos, Vector3 endPos, bool isOneFrame, float deltaTime, ProgramAnimation anim)
    {
        return UpdateTransform(startPos, endPos, Quaternion.identity, Quaternion.identity,
            isOneFrame, deltaTime, anim);
    }

    public bool UpdateTransform(Vector3 startPos, Vector3 endPos, Quaternion startRot, Quaternion endRot, bool isOneFrame, float deltaTime, ProgramAnimation anim)
    {
        var distance = (startPos - endPos).magnitude;
        // The LOD index chosen from the distance indexes every per-LOD array of the animation.
        var indexLod = anim.GetLodIndexByDistance(distance);
        
        var isComplete = CheckLerpTimeFromAnim(anim, indexLod, isOneFrame);
        // The pose is written before progress advances, so each call shows the progress computed
        // on the previous call, and the first call writes progress 0. Example with a 0.5 s
        // duration and 0.1 s frames: calls write 0, 0.2, 0.4, 0.6, 0.8, and the sixth call writes
        // 1 and returns true.
        SetDataFromAnimation(anim, indexLod, startPos, endPos, startRot, endRot, _lerpTime, distance);
        
        if (!isComplete)
        {
            UpdateLerpTime(deltaTime, anim, indexLod, distance);
        }

        return isComplete;
    }

    private bool CheckLerpTimeFromAnim(ProgramAnimation anim, int indexLod, bool isOneFrame)
    {
        // One-frame moves complete on this call and are written at their end pose.
        if (isOneFrame)
        {
            _lerpTime = 1;
        }

        // A time-driven LOD with zero duration also completes at once.
        if (anim.IsSpeedController.Length > indexLod && !anim.IsSpeedController[indexLod] && anim.TimeController[indexLod] < float.Epsilon)
        {
            _lerpTime = 1;
        }

        if (_lerpTime >= 1)
        {
            // Clear resets the progress and curves for the next move, then _lerpTime is set back
            // to 1 so this call writes the end pose.
            Clear();
            _lerpTime = 1;
            return true;
        }
        return false;
    }

    private void UpdateLerpTime(float deltaTime, ProgramAnimation anim, int indexLod, float distance)
    {
        // Speed mode: the curve gives units per second at the current progress. Example: speed 2,
        // a 0.1 s frame and distance 1 add 0.2 to _offsetDistance, giving progress 0.2.
        if (anim.IsSpeedController[indexLod])
        {
            var deltaSpeed = anim.SpeedCurve[indexLod].Evaluate(_lerpTime);
            var deltaDistance = deltaTime * deltaSpeed;
            var freeUpdateDistance = deltaDistance;
            
            _offsetDistance += freeUpdateDistance;
            distance = Mathf.Max(distance, 0.0001f); // fix when the distance is 0 (division by zero)
            _lerpTime = _offsetDistance / distance;
        }
        else
        {
            // Time mode: progress is elapsed time over the LOD's duration.
            _offsetTime += deltaTime;
            
            if (anim.TimeController[indexLod] > float.Epsilon)
            {
                _lerpTime = _offsetTime / anim.TimeController[indexLod];
            }
            else
            {
                _lerpTime = 1;
            }
        }
    }

    private void SetDataFromAnimation(ProgramAnimation anim, int indexLod, Vector3 startDataPosition, Vector3 targetDataPosition, Quaternion startRot, Quaternion endRot, float time, float distance)
    {
        var movedSpline = anim.MovedSplines[indexLod];
        if (movedSpline != null)
        {
            // At completion the position snaps exactly to the target instead of sampling the
            // spline.
            if (time >= 1)
            {
                if (_animatedTransform != null)
                {
                    _animatedTransform.position = targetDataPosition;
                }

                if (_transformData != null)
                {
                    _transformData.Position = targetDataPosition;
                }
            }
            else
            {
                // At zero distance before completion, the position is left untouched.
                if (distance > 0f)
                {
                    if (_animatedTransform != null)
                    {
                        _animatedTransform.position = movedSpline.GetPoint(time, startDataPosition, targetDataPosition);
                    }
                    if (_transformData != null)
                    {
                        _transformData.Position = movedSpline.GetPoint(time, startDataPosition, targetDataPosition);
                    }
                }
            }
        }
        else SyrinoLogger.LogError($"Anim:{anim.name} MovedSplines == null");

        // Rotation is applied only when both arrays exist and this LOD's flag is set. At
        // completion it snaps to endRot.
        if (anim.UseRotation != null && anim.RotationCurves != null)
        {
            if (anim.UseRotation[indexLod])
            {
                if (time >= 1)
                {
                    if (_animatedTransform != null) _animatedTransform.rotation = endRot;
                    if (_transformData != null) _transformData.Rotation = endRot;
                }
                else
                {
                    switch (anim.AutoRotation[indexLod])
                    {
                        case ProgramAnimation.AutoAnimationType.None:
                            {
                                var rotation = anim.GetRotateByTime(time, indexLod, startRot, endRot);
                                if (_animatedTransform != null) _animatedTransform.rotation = rotation;
                                if (_transformData != null) _transformData.Rotation = rotation;
                                break;
                            }
                        case ProgramAnimation.AutoAnimationType.Linear:
                            {
                                var rotation = Quaternion.Lerp(startRot, endRot, time);
                                if (_animatedTransform != null) _animatedTransform.rotation = rotation;
                                if (_transformData != null) _transformData.Rotation = rotation;
                                break;
                            }
                        // Each quaternion component gets its own ease curve from 0 to 1. The
                        // curves are built on the first call of a move and kept until Clear, so
                        // they hold that call's start rotation.
                        case ProgramAnimation.AutoAnimationType.EaseInOut:
                            {
                                if (_autoRotationX == null)
                                {
                                    _autoRotationX = AnimationCurve.EaseInOut(0, startRot.x, 1, endRot.x);
                                }
                                if (_autoRotationY == null)
                                {
                                    _autoRotationY = AnimationCurve.EaseInOut(0, startRot.y, 1, endRot.y);
                                }
                                if (_autoRotationZ == null)
                                {
                                    _autoRotationZ = AnimationCurve.EaseInOut(0, startRot.z, 1, endRot.z);
                                }
                                if (_autoRotationW == null)
                                {
                                    _autoRotationW = AnimationCurve.EaseInOut(0, startRot.w, 1, endRot.w);
                                }

                                var x = _autoRotationX.Evaluate(time);
                                var y = _autoRotationY.Evaluate(time);
                                var z = _autoRotationZ.Evaluate(time);
                                var w = _autoRotationW.Evaluate(time);

                                if (_animatedTransform != null)
                                {
                                    _animatedTransform.rotation = new Quaternion(x, y, z, w);
                                }

                                if (_transformData != null)
                                {
                                    _transformData.Rotation = new Quaternion(x, y, z, w);
                                }
                                break;
                            }
                        // Constant jumps straight to the end rotation at the start of the move.
                        case ProgramAnimation.AutoAnimationType.Constant:
                            {
                                if (_animatedTransform != null)
                                {
                                    _animatedTransform.rotation = endRot;
                                }

                                if (_transformData != null)
                                {
                                    _transformData.Rotation = endRot;
                                }
                                break;
                            }
                    }
                }
            }
        }
        else SyrinoLogger.LogError($"Anim:{anim.name} UseRotation or RotationCurves == null");

        // When enabled, the scale curves set an absolute local scale at every progress value,
        // including completion.
        if (anim.UseScale != null && anim.ScaledCurves != null)
        {
            if (anim.UseScale[indexLod])
            {
                var scaledCurves = anim.ScaledCurves[indexLod];
                if (scaledCurves != null)
                {
                    var x = scaledCurves.X.Evaluate(time);
                    var y = scaledCurves.Y.Evaluate(time);
                    var z = scaledCurves.Z.Evaluate(time);
                    if (_animatedTransform != null) _animatedTransform.localScale = new Vector3(x, y, z);
                    if (_transformData != null) _transformData.Scale = new Vector3(x, y, z);
                }
            }
        }
        else SyrinoLogger.LogError($"Anim:{anim.name} UseScale or ScaledCurves == null");
    }
}
