// Stand-in for DG.Tweening (DOTween and its UI/TextMesh Pro modules): the DO... shortcut extensions on Unity components.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform ----
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.position, x => target.position = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.ToAxis(() => target.position, x => target.position = x, endValue, duration, AxisConstraint.X); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.ToAxis(() => target.position, x => target.position = x, endValue, duration, AxisConstraint.Y); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.ToAxis(() => target.position, x => target.position = x, endValue, duration, AxisConstraint.Z); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.ToAxis(() => target.localPosition, x => target.localPosition = x, endValue, duration, AxisConstraint.X); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.ToAxis(() => target.localPosition, x => target.localPosition = x, endValue, duration, AxisConstraint.Y); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.ToAxis(() => target.localPosition, x => target.localPosition = x, endValue, duration, AxisConstraint.Z); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { var t = DOTween.To(() => target.rotation, x => target.rotation = x, endValue, duration); t.plugOptions.rotateMode = mode; return t.SetTarget(target); }
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { var t = DOTween.To(() => target.localRotation, x => target.localRotation = x, endValue, duration); t.plugOptions.rotateMode = mode; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) { return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) { return DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration).SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) { return DOTween.ToAxis(() => target.localScale, x => target.localScale = x, endValue, duration, AxisConstraint.X).SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) { return DOTween.ToAxis(() => target.localScale, x => target.localScale = x, endValue, duration, AxisConstraint.Y).SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleZ(this Transform target, float endValue, float duration) { return DOTween.ToAxis(() => target.localScale, x => target.localScale = x, endValue, duration, AxisConstraint.Z).SetTarget(target); }
        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, which rounds the punched
        /// position to whole numbers when it is true.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        { return DOTween.Punch(() => target.localPosition, x => target.localPosition = x, punch, duration, vibrato, elasticity).SetTarget(target); }
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        { return DOTween.Punch(() => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity).SetTarget(target); }
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        { return DOTween.Punch(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), punch, duration, vibrato, elasticity).SetTarget(target); }
        /// <summary>
        /// In this stub, snapping and fadeOut are not passed on, unlike DOTween, which uses fadeOut
        /// to let the shake die down toward the end and snapping to round the position to whole
        /// numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        { return DOTween.Shake(() => target.localPosition, x => target.localPosition = x, duration, new Vector3(strength, strength, strength), vibrato, randomness).SetTarget(target); }
        /// <summary>
        /// As in the float overload, snapping and fadeOut are ignored here, while DOTween applies
        /// both.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        { return DOTween.Shake(() => target.localPosition, x => target.localPosition = x, duration, strength, vibrato, randomness).SetTarget(target); }
        /// <summary>
        /// fadeOut is ignored in this stub, unlike DOTween, which passes it on to the shake.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        { return DOTween.Shake(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), duration, new Vector3(strength, strength, strength), vibrato, randomness).SetTarget(target); }
        /// <summary>
        /// fadeOut is ignored in this stub, unlike DOTween, which passes it on to the shake.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        { return DOTween.Shake(() => target.localScale, x => target.localScale = x, duration, new Vector3(strength, strength, strength), vibrato, randomness).SetTarget(target); }

        // ---- Control by target ----
        public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target, withCallbacks); }
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOFlip(this Component target) { return DOTween.Flip(target); }
        public static int DOGoto(this Component target, float to, bool andPlay = false) { return DOTween.Goto(target, to, andPlay); }
        public static int DOPause(this Component target) { return DOTween.Pause(target); }
        public static int DOPlay(this Component target) { return DOTween.Play(target); }
        public static int DOPlayBackwards(this Component target) { return DOTween.PlayBackwards(target); }
        public static int DOPlayForward(this Component target) { return DOTween.PlayForward(target); }
        public static int DORestart(this Component target, bool includeDelay = true) { return DOTween.Restart(target, includeDelay); }
        public static int DORewind(this Component target, bool includeDelay = true) { return DOTween.Rewind(target, includeDelay); }
        public static int DOTogglePause(this Component target) { return DOTween.TogglePause(target); }
        public static int DOComplete(this Material target, bool withCallbacks = false) { return DOTween.Complete(target, withCallbacks); }
        public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }

        // ---- Material ----
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration) { return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target); }
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration)
        { var t = DOTween.To(() => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration); t.plugOptions.alphaOnly = true; return t.SetTarget(target); }

        // ---- UI (DOTween's UI module) ----
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) { return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target); }
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) { return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target); }
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        { var t = DOTween.To(() => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration); t.plugOptions.alphaOnly = true; return t.SetTarget(target); }
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) { return DOColor((Graphic)target, endValue, duration); }
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) { return DOFade((Graphic)target, endValue, duration); }
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        { return DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration).SetTarget(target); }
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Text target, Color endValue, float duration) { return DOColor((Graphic)target, endValue, duration); }
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration) { return DOFade((Graphic)target, endValue, duration); }
        public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            var t = DOTween.To(() => target.text, x => target.text = x, endValue, duration);
            t.SetOptions(richTextEnabled, scrambleMode, scrambleChars);
            return t.SetTarget(target);
        }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(endValue, 0), duration); t.plugOptions.axisConstraint = AxisConstraint.X; t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0, endValue), duration); t.plugOptions.axisConstraint = AxisConstraint.Y; t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOPivot(this RectTransform target, Vector2 endValue, float duration) { return DOTween.To(() => target.pivot, x => target.pivot = x, endValue, duration).SetTarget(target); }
        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, which rounds the punched
        /// anchored position to whole numbers when it is true.
        /// </summary>
        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        { return DOTween.Punch(() => target.anchoredPosition, x => target.anchoredPosition = x, punch, duration, vibrato, elasticity).SetTarget(target); }
        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.value, x => target.value = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.normalizedPosition, x => target.normalizedPosition = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<float, float, FloatOptions> DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.verticalNormalizedPosition, x => target.verticalNormalizedPosition = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }
        public static TweenerCore<float, float, FloatOptions> DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        { var t = DOTween.To(() => target.horizontalNormalizedPosition, x => target.horizontalNormalizedPosition = x, endValue, duration); t.plugOptions.snapping = snapping; return t.SetTarget(target); }

        // ---- TextMesh Pro (DOTween Pro's module) ----
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this TMP_Text target, Color endValue, float duration) { return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target); }
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration)
        { var t = DOTween.To(() => target.color, x => target.color = x, new Color(0, 0, 0, endValue), duration); t.plugOptions.alphaOnly = true; return t.SetTarget(target); }
        public static TweenerCore<Color, Color, ColorOptions> DOFaceColor(this TMP_Text target, Color32 endValue, float duration) { return DOTween.To(() => (Color)target.faceColor, x => target.faceColor = x, (Color)endValue, duration).SetTarget(target); }
        public static TweenerCore<float, float, FloatOptions> DOFontSize(this TMP_Text target, float endValue, float duration) { return DOTween.To(() => target.fontSize, x => target.fontSize = x, endValue, duration).SetTarget(target); }
        public static TweenerCore<string, string, StringOptions> DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            var t = DOTween.To(() => target.text, x => target.text = x, endValue, duration);
            t.SetOptions(richTextEnabled, scrambleMode, scrambleChars);
            return t.SetTarget(target);
        }
    }
}
