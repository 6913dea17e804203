/*
 * Drives a Unity Animator through an "IsShow" bool and lets coroutines wait until the animation
 * reports that it is done. Show and Hide first wait for any running animation, then set the bool,
 * raise _isAnimationLasts and wait until OnAnimationFinished clears it. Nothing in this class
 * calls OnAnimationFinished, so the wait ends only when an outside caller, such as an animation
 * event, does. Pause freezes the animator through its speed, and AnimatorReset returns it to the
 * hidden state.
 */
using System.Collections;
using UINavigator.Core.Helpers.Extensions;
using UINavigator.Core.UIViewComponents.Attributes;
using UnityEngine;

namespace UINavigator.Core.UIViewComponents.AnimatorAdapters
{
    [RequireComponent(typeof(Animator))]
    public class UnityAnimatorAdapter : UIViewAnimator
    {
        [SerializeField] private Animator _animator;

        /// <summary>
        /// True from the start of a Show or Hide until OnAnimationFinished; it also makes
        /// overlapping Show and Hide calls wait their turn.
        /// </summary>
        private bool _isAnimationLasts;
        private bool _activateAnimator;


        /// <summary>
        /// Clearing the flags on disable ends the waits of any coroutines still polling them.
        /// </summary>
        private void OnDisable()
        {
            _activateAnimator = false;
            _isAnimationLasts = false;
        }

        /// <summary>
        /// force is not used; this behaves like Show().
        /// </summary>
        public override IEnumerator Show(bool force)
        {
            while (_isAnimationLasts)
            {
                yield return null;
            }

            yield return Show();
        }

        public override IEnumerator Show()
        {
            while (_isAnimationLasts)
            {
                yield return null;
            }

            // A destroyed or inactive object ends at once with no change.
            if (this.IsNullOrDestroy() || !gameObject.activeInHierarchy)
            {
                yield break;
            }

            // If the Animator is missing, the flag is still raised below, and the wait still
            // depends on OnAnimationFinished.
            if(!_animator.IsNullOrDestroy())
                _animator.SetBool("IsShow", true);
            _activateAnimator = true;
            
            _isAnimationLasts = true;
            
            while (_isAnimationLasts)
            {
                yield return null;
            }
        }

        public override IEnumerator Hide(bool force)
        {
            while (_isAnimationLasts)
            {
                yield return null;
            }

            yield return Hide();
        }

        public override IEnumerator Hide()
        {
            while (_isAnimationLasts)
            {
                yield return null;
            }

            if (this.IsNullOrDestroy() || !gameObject.activeInHierarchy)
            {
                yield break;
            }

            if(!_animator.IsNullOrDestroy())
                _animator.SetBool("IsShow", false);
            _activateAnimator = true;

            _isAnimationLasts = true;
            
            while (_isAnimationLasts)
            {
                yield return null;
            }
        }

        public override IEnumerator Pause(bool pause)
        {
            if (_animator.IsNullOrDestroy())
            {
                yield break;
            }
            
            // 0 freezes the animator and 1 restores normal speed, so any custom speed is lost
            // after resuming.
            _animator.speed = pause ? 0 : 1;
        }

        /// <summary>
        /// Sets the bool to hidden and fires the "Reset" trigger.
        /// </summary>
        internal override void AnimatorReset()
        {
            if (!_animator.IsNullOrDestroy())
            {
                _animator.SetBool("IsShow", false);
                _animator.SetTrigger("Reset");
            }
        }

        [UsedImplicitly]
        public void OnAnimationFinished()
        {
            _isAnimationLasts = false;
        }

        [UsedImplicitly]
        public void OnAnimationCompleteWork()
        {
            _activateAnimator = false;
        }
    }
}
