/*
 * Plays an emoji animation through the Animator's "Play" bool and tracks whether it is running.
 * Play sets the bool, while Stop, ComplitePlay and disabling clear it; Stop raises StopEvent and
 * ComplitePlay raises CompliteEvent. UpdateSize scales the RectTransform to match a target size.
 */
using System;
using UnityEngine;

namespace UI.CustomComponents {
    [RequireComponent(typeof(Animator))]
    public class SmileEmoji : MonoBehaviour {
        public Action CompliteEvent;
        public Action StopEvent;

        public string Name { get { return _emoji; } }

        public bool IsRun => _isRun;

#pragma warning disable 0649
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private string _skin;

        [SerializeField]
        private string _emoji;
#pragma warning restore 0649

        private bool _isRun = false;

        public string Skin => _skin;

        /// <summary>
        /// Disabling clears the running state without raising StopEvent.
        /// </summary>
        private void OnDisable() {
            StopLogic();
        }

        public void Play() {
            _animator.SetBool("Play", true);
            _isRun = true;
        }

        public void Stop() {
            StopLogic();
            StopEvent?.Invoke();
        }

        private void ComplitePlay() {
            StopLogic();
            CompliteEvent?.Invoke();
        }

        private void StopLogic() {
            _animator.SetBool("Play", false);
            _isRun = false;
        }

        public void UpdateSize(RectTransform parant) {
            UpdateSize(parant.rect.size);
        }

        public void UpdateSize(Vector2 size) {
            RectTransform trans = GetComponent<RectTransform>();
            // yScale makes the height match the target height, and xScale is derived from it. For
            // example, a 200x100 target on a 50x50 rect gives yScale 100/50 = 2 and xScale (2 *
            // 200) / 50 = 8.
            float yScale = (size.y / trans.sizeDelta.y);
            float xScale = (yScale * size.x) / trans.rect.width;
            trans.localScale = new Vector3(xScale, yScale, 1);
        }
    }
}
