/*
 * Drives a loading bar by growing a RectTransform's width from _minValue toward the share of
 * _maxValue given by _currentProgress, a percentage raised through AddPersents and capped at 100.
 * Update widens the bar by _speed units per second only while it is below that target, so the bar
 * never shrinks.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Preloader
{
    class Progress : MonoBehaviour
    {
        public float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
        }

        public float Speed
        {
            get
            {
                return _speed;
            }
        }

        [SerializeField]
        private RectTransform _progress;
        [SerializeField]
        private float _minValue;
        [SerializeField]
        private float _maxValue;
        [SerializeField]
        private float _currentProgress;
        [SerializeField]
        private float _speed;

        public void Start()
        {
            _progress.sizeDelta = new Vector2(_minValue, _progress.sizeDelta.y);
        }

        public void Update()
        {
            if (_progress.sizeDelta.x < _maxValue * _currentProgress/100)
            {
                // The step is capped at _maxValue rather than at the target, so the width can pass
                // the target by up to one frame's step.
                _progress.sizeDelta = new Vector2(Math.Min(_progress.sizeDelta.x + Time.deltaTime * _speed, _maxValue), _progress.sizeDelta.y);
            }
        }

        public void AddPersents(float persents)
        {
            _currentProgress = Math.Min(_currentProgress + persents, 100);
        }
    }
}
