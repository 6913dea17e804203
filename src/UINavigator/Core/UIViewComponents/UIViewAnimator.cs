/*
 * Abstract base for view animators: Show, Hide and Pause are coroutines that a caller runs, the
 * force variants let subclasses skip animation, and AnimatorReset returns the view to its default
 * state.
 */
using System;
using System.Collections;
using UINavigator.Core.Exceptions;
using UnityEngine;
using UnityEngine.Events;

namespace UINavigator.Core.UIViewComponents
{
	/// <summary>
	/// UIView Animator
	/// </summary>
	public abstract class UIViewAnimator : MonoBehaviour
    {
	    public void ChainPause(bool pause, Action onComplete)
	    {
		    // Cancels every coroutine this component started, including an earlier ChainPause,
		    // before running Pause; onComplete is skipped when isStaticAndActive returns false for
		    // the object.
		    StopAllCoroutines();
            StartCoroutine(ChainDelegate());

            IEnumerator ChainDelegate()
            {
                yield return Pause(pause);

                if (!gameObject.isStaticAndActive())
                    yield break;
                
                onComplete?.Invoke();
            }
        }
        
        
        /// <summary>
        /// Show
        /// </summary>
        public abstract IEnumerator Show(bool force);

        /// <summary>
        /// Show
        /// </summary>
        public abstract IEnumerator Show();

        /// <summary>
        /// Hide
        /// </summary>
        public abstract IEnumerator Hide(bool force);

        /// <summary>
        /// Hide
        /// </summary>
        public abstract IEnumerator Hide();

        /// <summary>
        /// Pause
        /// </summary>
        public abstract IEnumerator Pause(bool pause);

        /// <summary>
        /// Reset to default
        /// </summary>
        internal abstract void AnimatorReset();
    }
}
