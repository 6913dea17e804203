// Stand-in for DG.Tweening (DOTween Pro): DOTweenAnimation, the component that builds a tween from its fields and plays it.
using System.Collections.Generic;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public enum TargetType { Unset, Camera, CanvasGroup, Image, Light, RectTransform, Renderer, SpriteRenderer, Rigidbody, Rigidbody2D, Text, Transform, tk2dBaseSprite, tk2dTextMesh, TextMeshPro, TextMeshProUGUI }

    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public UpdateType updateType;
        public bool isSpeedBased;
        public bool hasOnStart, hasOnPlay, hasOnUpdate, hasOnStepComplete, hasOnComplete, hasOnTweenCreated, hasOnRewind;
        public UnityEvent onStart, onPlay, onUpdate, onStepComplete, onComplete, onTweenCreated, onRewind;
        [System.NonSerialized] public Tween tween;

        public abstract void DOPlay();
        public abstract void DOPlayBackwards();
        public abstract void DOPlayForward();
        public abstract void DOPause();
        public abstract void DOTogglePause();
        public abstract void DORewind();
        public abstract void DORestart();
        public abstract void DORestart(bool fromHere);
        public abstract void DOComplete();
        public abstract void DOKill();
    }
}

namespace DG.Tweening
{
    [AddComponentMenu("DOTween/DOTween Animation")]
    public class DOTweenAnimation : ABSAnimationComponent
    {
        public enum AnimationType
        {
            None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation, PunchScale,
            ShakePosition, ShakeRotation, ShakeScale, CameraAspect, CameraBackgroundColor, CameraFieldOfView, CameraOrthoSize, CameraPixelRect, CameraRect, UIWidthHeight, FillAmount
        }

        public bool targetIsSelf = true;
        public GameObject targetGO;
        public bool tweenTargetIsTargetGO = true;
        public float delay;
        public float duration = 1;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoKill = true;
        public bool autoGenerate = true;
        public bool isActive = true;
        public bool isValid;
        public Component target;
        public AnimationType animationType;
        public TargetType targetType;
        public TargetType forcedTargetType;
        public bool autoPlay = true;
        public bool useTargetAsV3;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1, 1, 1, 1);
        public string endValueString = "";
        public Rect endValueRect = new Rect(0, 0, 0, 0);
        public Transform endValueTransform;
        public bool optionalBool0, optionalBool1;
        public float optionalFloat0;
        public int optionalInt0;
        public RotateMode optionalRotationMode = RotateMode.Fast;
        public ScrambleMode optionalScrambleMode = ScrambleMode.None;
        public string optionalString;

        private bool _tweenAutoGenerationCalled;
        private int _playCount = -1;

        protected virtual void Awake()
        {
            if (!isActive || !autoGenerate) return;
            if (animationType != AnimationType.Move || !useTargetAsV3)
            {
                CreateTween(false, autoPlay);
                _tweenAutoGenerationCalled = true;
            }
        }

        protected virtual void Start()
        {
            if (_tweenAutoGenerationCalled || !isActive || !autoGenerate) return;
            CreateTween(false, autoPlay);
            _tweenAutoGenerationCalled = true;
        }

        protected virtual void OnDestroy()
        {
            if (tween != null && tween.active) tween.Kill();
            tween = null;
        }

        private GameObject GetTweenGO() { return targetIsSelf ? gameObject : targetGO; }
        private GameObject GetTweenTarget() { return targetIsSelf || !tweenTargetIsTargetGO ? gameObject : targetGO; }

        // Builds the tween for animationType on the target component (with the fields' end values, delay, loops and ease).
        public void CreateTween(bool regenerateIfExists = false, bool andPlay = true)
        {
            if (!isValid) return;
            if (tween != null)
            {
                if (tween.active) { if (regenerateIfExists) tween.Kill(); else return; }
                tween = null;
            }
            GameObject tweenGO = GetTweenGO();
            if (target == null || tweenGO == null)
            {
                if (targetIsSelf && target == null) Debug.LogWarning(string.Format("{0} :: This DOTweenAnimation's target is NULL, because the animation was created with a DOTween Pro version older than 0.9.255. To fix this, exit Play mode then simply select this object, and it will update automatically", gameObject.name), gameObject);
                else Debug.LogWarning(string.Format("{0} :: This DOTweenAnimation's target/GameObject is unset: the tween will not be created.", gameObject.name), gameObject);
                return;
            }
            // A Rigidbody or Rigidbody2D target is moved and rotated through its Transform here,
            // whereas DOTween Pro tweens the body itself.
            var targetTransform = target as Transform ?? target.transform;
            switch (animationType)
            {
                case AnimationType.Move:
                    if (useTargetAsV3 && endValueTransform != null) endValueV3 = endValueTransform.position;
                    tween = target is RectTransform rtMove ? (Tween)rtMove.DOAnchorPos3D(endValueV3, duration, optionalBool0) : targetTransform.DOMove(endValueV3, duration, optionalBool0);
                    break;
                case AnimationType.LocalMove: tween = targetTransform.DOLocalMove(endValueV3, duration, optionalBool0); break;
                case AnimationType.Rotate: tween = targetTransform.DORotate(endValueV3, duration, optionalRotationMode); break;
                case AnimationType.LocalRotate: tween = targetTransform.DOLocalRotate(endValueV3, duration, optionalRotationMode); break;
                case AnimationType.Scale: tween = targetTransform.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration); break;
                case AnimationType.UIWidthHeight:
                    if (target is RectTransform rtSize) tween = rtSize.DOSizeDelta(optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2, duration);
                    break;
                case AnimationType.Color:
                    isRelative = false;
                    if (target is Graphic gColor) tween = gColor.DOColor(endValueColor, duration);
                    else if (target is TMP_Text tmpColor) tween = tmpColor.DOColor(endValueColor, duration);
                    break;
                case AnimationType.Fade:
                    isRelative = false;
                    if (target is CanvasGroup cg) tween = cg.DOFade(endValueFloat, duration);
                    else if (target is Graphic gFade) tween = gFade.DOFade(endValueFloat, duration);
                    break;
                case AnimationType.Text:
                    if (target is Text txt) tween = txt.DOText(endValueString, duration, optionalBool0, optionalScrambleMode, optionalString);
                    else if (target is TMP_Text tmpText) tween = tmpText.DOText(endValueString, duration, optionalBool0, optionalScrambleMode, optionalString);
                    break;
                case AnimationType.FillAmount:
                    if (target is Image img) tween = img.DOFillAmount(endValueFloat, duration);
                    break;
                case AnimationType.PunchPosition: tween = targetTransform.DOPunchPosition(endValueV3, duration, optionalInt0, optionalFloat0, optionalBool0); break;
                case AnimationType.PunchScale: tween = targetTransform.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0); break;
                case AnimationType.PunchRotation: tween = targetTransform.DOPunchRotation(endValueV3, duration, optionalInt0, optionalFloat0); break;
                case AnimationType.ShakePosition: tween = targetTransform.DOShakePosition(duration, endValueV3, optionalInt0, optionalFloat0, optionalBool0, optionalBool1); break;
                case AnimationType.ShakeScale: tween = targetTransform.DOShakeScale(duration, endValueV3.magnitude, optionalInt0, optionalFloat0, optionalBool1); break;
                case AnimationType.ShakeRotation: tween = targetTransform.DOShakeRotation(duration, endValueV3.magnitude, optionalInt0, optionalFloat0, optionalBool1); break;
            }
            // Some cases leave tween null, so this returns without making a tween. These are the
            // Camera animation types, which have no case here, and Color or Fade on a
            // SpriteRenderer, Renderer or Light. DOTween Pro builds tweens for these.
            if (tween == null) return;

            if (isFrom) ((Tweener)tween).From(isRelative);
            else tween.SetRelative(isRelative);
            GameObject setTarget = GetTweenTarget();
            tween.SetTarget(setTarget).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).OnKill(() => tween = null);
            if (isSpeedBased) tween.SetSpeedBased();
            if (easeType == Ease.INTERNAL_Custom) tween.SetEase(easeCurve);
            else tween.SetEase(easeType);
            if (!string.IsNullOrEmpty(id)) tween.SetId(id);
            tween.SetUpdate(isIndependentUpdate);
            tween.SetUpdate(updateType, isIndependentUpdate);

            if (hasOnStart) { if (onStart != null) tween.OnStart(onStart.Invoke); } else onStart = null;
            if (hasOnPlay) { if (onPlay != null) tween.OnPlay(onPlay.Invoke); } else onPlay = null;
            if (hasOnUpdate) { if (onUpdate != null) tween.OnUpdate(onUpdate.Invoke); } else onUpdate = null;
            if (hasOnStepComplete) { if (onStepComplete != null) tween.OnStepComplete(onStepComplete.Invoke); } else onStepComplete = null;
            if (hasOnComplete) { if (onComplete != null) tween.OnComplete(onComplete.Invoke); } else onComplete = null;
            if (hasOnRewind) { if (onRewind != null) tween.OnRewind(onRewind.Invoke); } else onRewind = null;

            if (andPlay) tween.Play(); else tween.Pause();
            if (hasOnTweenCreated && onTweenCreated != null) onTweenCreated.Invoke();
        }
        public void CreateTween() { CreateTween(false, true); }

        public List<Tween> GetTweens()
        {
            var result = new List<Tween>();
            foreach (var anim in GetComponents<DOTweenAnimation>())
                if (anim.tween != null && anim.tween.active) result.Add(anim.tween);
            return result;
        }

        public void SetAnimationTarget(Component tweenTarget, bool useTweenTargetGameObjectForGroupOperations = true)
        {
            target = tweenTarget;
            targetGO = tweenTarget == null ? null : tweenTarget.gameObject;
            tweenTargetIsTargetGO = useTweenTargetGameObjectForGroupOperations;
        }

        public override void DOPlay() { DOTween.Play(GetTweenTarget()); }
        public override void DOPlayBackwards() { DOTween.PlayBackwards(GetTweenTarget()); }
        public override void DOPlayForward() { DOTween.PlayForward(GetTweenTarget()); }
        public override void DOPause() { DOTween.Pause(GetTweenTarget()); }
        public override void DOTogglePause() { DOTween.TogglePause(GetTweenTarget()); }
        public override void DORewind()
        {
            _playCount = -1;
            foreach (var anim in GetComponents<DOTweenAnimation>())
                if (anim.tween != null && anim.tween.active) anim.tween.Rewind();
        }
        public override void DORestart() { DORestart(false); }
        public override void DORestart(bool fromHere)
        {
            _playCount = -1;
            if (tween == null) return;
            if (fromHere && isRelative) ReEvaluateRelativeTween();
            DOTween.Restart(GetTweenTarget());
        }
        public override void DOComplete() { DOTween.Complete(GetTweenTarget()); }
        public override void DOKill() { DOTween.Kill(GetTweenTarget()); tween = null; }

        public void DOPlayById(string id) { DOTween.Play(GetTweenTarget(), id); }
        public void DOPlayAllById(string id) { DOTween.Play(id); }
        public void DOPauseAllById(string id) { DOTween.Pause(id); }
        public void DOPlayBackwardsById(string id) { DOTween.PlayBackwards(GetTweenTarget(), id); }
        public void DOPlayBackwardsAllById(string id) { DOTween.PlayBackwards(id); }
        public void DOPlayForwardById(string id) { DOTween.PlayForward(GetTweenTarget(), id); }
        public void DOPlayForwardAllById(string id) { DOTween.PlayForward(id); }
        public void DORestartById(string id) { _playCount = -1; DOTween.Restart(GetTweenTarget(), id); }
        public void DORestartAllById(string id) { _playCount = -1; DOTween.Restart(id); }
        public void DORewindAllById(string id) { _playCount = -1; DOTween.Rewind(id); }
        public void DOKillById(string id) { DOTween.Kill(GetTweenTarget(), id); }
        public void DOKillAllById(string id) { DOTween.Kill(id); }

        // Plays the next animation of this object, in component order, that is not already playing.
        public void DOPlayNext()
        {
            var anims = GetComponents<DOTweenAnimation>();
            while (_playCount < anims.Length - 1)
            {
                _playCount++;
                var anim = anims[_playCount];
                if (anim != null && anim.tween != null && anim.tween.active && !anim.tween.IsPlaying() && !anim.tween.IsComplete()) { anim.tween.Play(); break; }
            }
        }

        public void DORewindAndPlayNext()
        {
            _playCount = -1;
            DOTween.Rewind(GetTweenTarget());
            DOPlayNext();
        }

        public void RecreateTween() { CreateTween(true, false); }
        public void RecreateTweenAndPlay() { CreateTween(true, true); }

        private void ReEvaluateRelativeTween()
        {
            GameObject tweenGO = GetTweenGO();
            if (tweenGO == null) return;
            var tc = tween as TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>;
            if (tc == null) return;
            if (animationType == AnimationType.Move) tc.ChangeEndValue(tweenGO.transform.position + endValueV3, true);
            else if (animationType == AnimationType.LocalMove) tc.ChangeEndValue(tweenGO.transform.localPosition + endValueV3, true);
        }
    }
}
