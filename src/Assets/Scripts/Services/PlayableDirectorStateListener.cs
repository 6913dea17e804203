/*
 * Polls a PlayableDirector every frame and raises StateChanged with the new PlayState whenever it
 * differs from the last one seen. Start records the starting state, so the state the director
 * already has at startup never raises the event.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Playables;

namespace Assets.Scripts.Services
{
    class PlayableDirectorStateListener : MonoBehaviour
    {
        [SerializeField]
        private PlayableDirector _playableDirector;
        public event Action<PlayState> StateChanged;
        PlayState _prevState;



        // Use this for initialization
        void Start()
        {
            _prevState = _playableDirector.state;
        }

        // Update is called once per frame
        void Update()
        {
            if (_playableDirector.state != _prevState)
            {
                if (StateChanged != null)
                {
                    StateChanged(_playableDirector.state);
                }
                // The new state is stored even when nobody is subscribed, so a subscriber added
                // later only hears about changes from then on.
                _prevState = _playableDirector.state;
            }
        }
    }
}
