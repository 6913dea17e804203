/*
 * Abstract contract for the view animations that UIView drives through its Show and Hide
 * coroutines, with force variants, a pause and a reset. Subclasses report progress through
 * OnStateChange, which stores the new state and raises StateChanged.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UINavigator.Core.UIViewComponents
{
    public abstract class UIViewAnimator : MonoBehaviour
    {
        public bool ForceDefault { get; protected set; }
        public AnimatorState AnimatorState { get; protected set; }

        public abstract IEnumerator Show(bool force);

        public abstract IEnumerator Show();

        public abstract IEnumerator Hide(bool force);

        public abstract IEnumerator Hide();
        
        public abstract IEnumerator Pause(bool pause);
        
        public event Action<AnimatorState> StateChanged;

        /// <summary>
        /// The property is updated before listeners run, so they read the new state.
        /// </summary>
        protected void OnStateChange(AnimatorState state)
        {
            AnimatorState = state;
            if (StateChanged != null)
                StateChanged(state);
        }

        /// <summary>
        /// Internal, so only this assembly can reset an animator.
        /// </summary>
        internal abstract void AnimatorReset();
    }
}
