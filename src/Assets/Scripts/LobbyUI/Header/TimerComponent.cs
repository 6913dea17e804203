/*
 * Shows the turn countdown as a whole-second label and a slider, colored by the local player's
 * role. GetCurrentTime takes the server's remaining time and reports whether it changed; a change
 * resets the interpolation timer that UpdateTime uses each frame to ease the slider down by one
 * second's worth. UpdateTime also counts the label down locally and pulls it back when it runs
 * ahead of the server value.
 */
using Assets.GameMode;
using model;
using GameTableCore.Systems;
using Zentenex.Modules.ResourcesSystem;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Header
{
    internal class TimerComponent : MonoBehaviour
    {
        [SerializeField] private Text _timeLabel;
        [SerializeField] private Slider _timeSlider;
        [SerializeField] private Image _sliderBackImage;
        [SerializeField] private Image _sliderFrontImage;
        [SerializeField] private Image _sliderBorderImage;
        
        private double _currentTimeLeft;
        private float _updateTimer;
        private double _lastTimeLeft;

        public void Init(double time)
        {
            _currentTimeLeft = time;
            _lastTimeLeft = time;
        }

        public void UpdateRole(string role)
        {
            if (role != RoleType.Spectator)
            {
                var frontColor = (Color)ResourcesSystem.GetObject(new ElementCategory(categoryTable: "DurakRoleColors", elementKey: role));
                var backColor = (Color)ResourcesSystem.GetObject(new ElementCategory(categoryTable: "DurakRoleColors", elementKey: $"{role}Back"));

                _sliderFrontImage.color = frontColor;
                _sliderBorderImage.color = frontColor;
                _sliderBackImage.color = backColor; 
            }
            else
            {
                _sliderBackImage.color = new Color(0,0,0,0);
            }
        }
        
        /// <summary>
        /// Returns 0 with isTimeChanged false when nothing changed. Example after Init(30):
        /// timeLeft 29 returns 29 and true, leaving current 30 and last 29; while the local counter
        /// stays above 29, later calls keep returning 29 and true.
        /// </summary>
        public double GetCurrentTime(double timeLeft, out bool isTimeChanged)
        {
            double currentTime = 0;
            isTimeChanged = false;

            if (_currentTimeLeft > _lastTimeLeft)
            {
                isTimeChanged = true;
                currentTime = _lastTimeLeft;
            }
            else if (Math.Abs(timeLeft - _lastTimeLeft) > 0)
            { 
                _updateTimer = 0;
                isTimeChanged = true;
                currentTime = timeLeft;
                _currentTimeLeft = _lastTimeLeft;
                _lastTimeLeft = currentTime;
            }

            return currentTime;
        }

        public void UpdateTime(double newTime)
        {
            int timeout = GameTableSystem.Instance.GetTurnTimeOut();
            float timeoutProc = timeout > 0 ? (float)(newTime / timeout) : 0;

            if (timeoutProc >= 1)
            {
                _timeSlider.value = 1;
                _timeLabel.text = timeout.ToString();
                return;
            }

            _updateTimer += Time.smoothDeltaTime;

            _currentTimeLeft -= Time.smoothDeltaTime;

            // Corrects only downward: with newTime 20, a counter at 21.5 snaps to 20, while 20.8
            // keeps counting on its own.
            if (_currentTimeLeft - newTime > 1)
                _currentTimeLeft = newTime;

            if (_currentTimeLeft > 0)
            {
                _timeLabel.text = ((int)_currentTimeLeft).ToString();
            }
            // Moves over one second of _updateTimer from the current fraction to one second less;
            // with a 30 s timeout and newTime 15 that is 0.5 easing to about 0.467.
            float value = Mathf.Lerp(timeoutProc, timeoutProc - (1f / timeout), Mathf.Min(_updateTimer, 1));
            _timeSlider.value = value;
        }

        public void Reset()
        {
            _updateTimer = 0;
            _currentTimeLeft = 0;
            _lastTimeLeft = 0;
            _timeLabel.text = GameLogicSelector.Model.GetTurnTimeout().ToString();
            _timeSlider.value = 1;
        }
    }
}
