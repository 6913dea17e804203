/*
 * Sits beside an Animator and wraps a few calls on it and its GameObject: playing a state by name,
 * setting a trigger, destroying the object, and a loop counter that callers step and reset.
 */
using UnityEngine;

namespace Assets.Scripts.Extensions
{
    [RequireComponent(typeof(Animator))]
    public class AnimatorMonoBehaviourExtensions : MonoBehaviour
    {
        /// <summary>
        /// Number of LoopIter calls since the last ResetLoop; Awake starts it at zero.
        /// </summary>
        public int CountLoop { get; private set; }

        /// <summary>
        /// False until Awake has fetched the Animator, which Play and SetTriger use.
        /// </summary>
        public bool IsInit
        {
            get { return _animator!=null; }
        }
        

        private Animator _animator;
        
        
        private void Awake()
        {
            _animator = GetComponent<Animator>();
            ResetLoop();
        }      
        
        public void LoopIter()
        {
            ++CountLoop;
        }

        public void ResetLoop()
        {
            CountLoop = 0;
        }

        public void Play(string clipName)
        {
            _animator.Play(clipName);
        }

        public void DestroyGo()
        {
            Destroy(gameObject);
        }

        public void SetTriger(string triger)
        {
            _animator.SetTrigger(triger);
        }
    }
}
