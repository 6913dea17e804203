/*
 * Plays the winner title's appearing or fading timeline on its own director, and each coroutine
 * ends once the director is no longer playing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Assets.Scripts.GameTableUI.Components.EndGame
{
    class GameResultTitleComponent : MonoBehaviour
    {
        [SerializeField] private PlayableDirector _mainPlayableDirector = default;
        [SerializeField] private TimelineAsset _appearingTimeline = default;
        [SerializeField] private TimelineAsset _fadeTimeline = default;

        /// <summary>
        /// GameResultComponent yields this only when the local player won, after activating the
        /// title object.
        /// </summary>
        public IEnumerator StartAppearanceAnimation()
        {
            _mainPlayableDirector.Play(_appearingTimeline);

            while (_mainPlayableDirector.state == PlayState.Playing)
                yield return null;
        }

        public IEnumerator StartFadeAnimation()
        {
            _mainPlayableDirector.Play(_fadeTimeline);

            while (_mainPlayableDirector.state == PlayState.Playing)
                yield return null;
        }
    }
}
