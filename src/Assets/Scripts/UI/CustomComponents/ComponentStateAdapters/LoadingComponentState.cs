/*
 * State that restarts a DOTween animation when applied and rewinds it when the component is
 * disabled, skipping both outside play mode or without an animation. When MultiComponentState
 * disables this adapter for another state, that triggers the rewind.
 */
using UnityEngine;

namespace Assets.Scripts.UI.CustomComponents.ComponentStateAdapters {
    public class LoadingComponentState : ComponentStateAdapter {
        [SerializeField]
        private DG.Tweening.DOTweenAnimation _animation;

        public override void Apply() {
            if (_animation != null && Application.isPlaying) {
                _animation.DORestart(true);
            }
        }

        private void OnDisable() {
            if (_animation != null && Application.isPlaying) {
                _animation.DORewind();
            }
        }
    }
}
