/*
 * Two UIViewAnimator implementations that run a view's show, hide and pause as coroutines.
 * DOTweenAnimatorAdapter does not animate itself: it raises serialized events and then waits until
 * OnAnimationFinished is called. DOTweenLiteAnimatorAdapter fades a CanvasGroup's alpha with
 * DOTween and toggles blocksRaycasts, keeping one current tweener and an _isShow flag so repeated
 * calls wait for the running fade and skip a fade to the state already reached.
 */
using System;
using System.Collections;
using DG.Tweening;
using Zentenex.Architecture.BaseClasses;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using Assets.Scripts.Extensions;
using Assets.Scripts.Logs;
using ByteSheep.Events;

namespace Assets.Demigiant.DOTweenPro
{
    public class DOTweenAnimatorAdapter : UIViewAnimator
    {
        /// <summary>
        /// True from the moment a show or hide raises its event until OnAnimationFinished clears
        /// it; every entry point waits on it first, so a Hide called during a Show starts only
        /// after that Show has finished.
        /// </summary>
        private bool _isAnimationLasts;

        [SerializeField]
        private AdvancedEvent _onShowBegined;

        [SerializeField]
        private AdvancedEvent _onHideBegined;

        [SerializeField]
        private AdvancedEvent<bool> _onPaused;

        public override IEnumerator Show(bool force)
        {
            while (_isAnimationLasts)
                yield return null;

            yield return Show();
        }

        public override IEnumerator Show()
        {
            while (_isAnimationLasts)
                yield return null;

            if (_onShowBegined != null)
                _onShowBegined.Invoke();

            // Set after the event and then polled each frame, so the coroutine stays suspended
            // until OnAnimationFinished sets it back to false.
            _isAnimationLasts = true;
            while (_isAnimationLasts)
                yield return null;
        }

        public override IEnumerator Hide(bool force)
        {
            while (_isAnimationLasts)
                yield return null;

            yield return Hide();
        }

        public override IEnumerator Hide()
        {
            while (_isAnimationLasts)
                yield return null;

            if (_onHideBegined != null)
                _onHideBegined.Invoke();

            _isAnimationLasts = true;
            while (_isAnimationLasts)
                yield return null;
        }

        public override IEnumerator Pause(bool pause)
        {
            if (_onPaused != null)
                _onPaused.Invoke(pause);

            yield break;
        }

        internal override void AnimatorReset()
        {
        }

        /// <summary>
        /// Must be called to release the running Show or Hide; until then both stay suspended.
        /// </summary>
        public void OnAnimationFinished()
        {
            _isAnimationLasts = false;
        }
    }

    [RequireComponent(typeof(CanvasGroup))]
    public class DOTweenLiteAnimatorAdapter : UIViewAnimator
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;

        [NonSerialized]
        private Tweener _currenTweener;

        /// <summary>
        /// Whether the group ended visible; Show and Hide check it after waiting, to skip a fade to
        /// the current state.
        /// </summary>
        [NonSerialized]
        private bool _isShow;

        [SerializeField]
        private float _timeAnimation = 0.3f;

        private void OnEnable()
        {
            if (_canvasGroup == null)
                _canvasGroup = GetComponent<CanvasGroup>();
        }

        public override IEnumerator Show(bool force)
        {
            if (force)
            {
                CancelCurrent();
                
                _canvasGroup.alpha = 1f;
                _canvasGroup.blocksRaycasts = true;
                _isShow = true;
            }
            else
            {
                yield return Show();
            }
        }

        /// <summary>
        /// Waits for any earlier fade first, so a Hide in progress reaches alpha 0 before this fade
        /// to 1 begins; raycasts are enabled as the fade starts.
        /// </summary>
        public override IEnumerator Show()
        {
            yield return WaitComplete();

            if (_isShow)
                yield break;

            _currenTweener = _canvasGroup.DOFade(1f, _timeAnimation);
            _canvasGroup.blocksRaycasts = true;

            yield return WaitComplete();

            _isShow = true;
        }

        public override IEnumerator Hide(bool force)
        {
            if (force)
            {
                // Unlike the forced Show, this checks the group for null; when it is missing, a
                // remote log names the parent view, or "null" if there is no UIView, and _isShow
                // is still cleared.
                CancelCurrent();
                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = 0f;
                    _canvasGroup.blocksRaycasts = false;
                }
                else
                {
                    var view = GetComponent<UIView>();
                    var name = view == null ? "null" : view.MapName;
                    RemoteLogger.Instance.LogMessage("UI_System_animations",
                        $"DOTweenLiteAnimatorAdapter::Hide() _canvasGroup == null; ParentName {name}", null);
                }
                _isShow = false;
            }
            else
            {
                yield return Hide();
            }
        }

        public override IEnumerator Hide()
        {
            yield return WaitComplete();

            if (!_isShow || _canvasGroup.IsDestroy())
                yield break;

            _currenTweener = _canvasGroup.DOFade(0f, _timeAnimation);

            yield return WaitComplete();

            // Raycasts are blocked only after the fade ends, so the view stays clickable while it
            // fades out.
            if (!_canvasGroup.IsDestroy())
                _canvasGroup.blocksRaycasts = false;

            _isShow = false;
        }

        /// <summary>
        /// If a tween exists, this waits one frame and then every frame while it plays; a
        /// CancelCurrent call in the meantime ends the loop because the field becomes null.
        /// </summary>
        private IEnumerator WaitComplete()
        {
            if (_currenTweener != null)
            {
                yield return null;

                while (_currenTweener != null && _currenTweener.IsPlaying())
                    yield return null;
            }

            _currenTweener = null;
        }

        /// <summary>
        /// Pauses rather than kills the tween, leaving alpha where it stopped until the caller sets
        /// it.
        /// </summary>
        private void CancelCurrent()
        {
            if (_currenTweener != null)
                _currenTweener.Pause();

            _currenTweener = null;
        }

        public override IEnumerator Pause(bool pause)
        {
            yield break;
        }

        internal override void AnimatorReset()
        {
            CancelCurrent();

            _canvasGroup.alpha = 0f;
            _canvasGroup.blocksRaycasts = false;

            _isShow = false;
        }

        private void OnDestroy()
        {
            if (_currenTweener != null)
                _currenTweener.Kill();
        }
    }
}
