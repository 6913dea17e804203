/*
 * Exposes this object's Animator, and its private handlers turn appear and disappear animation
 * events, received by method name, into C# events that TutorialView waits on.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial
{
    public class TutorialAnimatorHandler : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;

        public event System.Action AppearFinished;
        public event System.Action DisappearFinished;

        public Animator Animator { get { return _animator; } }

        public void Awake()
        {
            // Replaces any inspector-assigned animator with the one on this same object.
            _animator = GetComponent<Animator>();
        }

        #region AnimationEvents

        private void OnAppearAnimationFinished()
        {
            AppearFinished?.Invoke();
        }

        private void OnDisappearAnimationFinished()
        {
            DisappearFinished?.Invoke();
        }

        #endregion // AnimationEvents
    }
}
