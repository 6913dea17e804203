/*
 * Shows a countdown object and plays its timeline so that one full pass takes the requested number
 * of seconds. The _isPlaying flag makes StartAnimation and StopAndHide ignore repeated calls.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Assets.Scripts.GameTableCore.Components.ZonesOnTable
{
    class TransferTimeout : MonoBehaviour
    {
        [SerializeField]
        private PlayableDirector _director;

        private bool _isPlaying;

        public void StartAnimation(float time)
        {
            if (_isPlaying)
                return;

            gameObject.SetActive(true);

            _isPlaying = true;

            var graph = _director.playableGraph.GetRootPlayable(0);
            var duration = graph.GetDuration();
            // Speed is the timeline duration divided by the requested time. For example, a
            // 2-second timeline with time 4 plays at speed 0.5.
            graph.SetSpeed(duration / time);

            _director.Play();
        }

        public void StopAndHide()
        {
            if (!_isPlaying)
                return;

            _isPlaying = false;

            _director.Stop();

            gameObject.SetActive(false);
        }
    }
}
