/*
 * Shows an average frame rate measured over a window of frames with unscaled time. The value is
 * updated once per window, so time scale does not affect it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Helpers
{
    public class FPSLabel : MonoBehaviour
    {
        [SerializeField]
        private Text _lable;

        private float _timeLast;
        private int _frameLast;

        [SerializeField]
        private int _framePeriod;

        /// <summary>
        /// Resets the window on enable, so time spent disabled is not counted.
        /// </summary>
        private void OnEnable()
        {
            //инициализация
            _timeLast = Time.unscaledTime;
            _frameLast = Time.frameCount;
        }

        private void Update()
        {
            // Example: with _framePeriod 30 and 0.5 s elapsed, fps = 1 / (0.5 / 30) = 60.
            if (Time.frameCount - _frameLast > _framePeriod)
            {
                //если прошло достаточно кадров
                float t = Time.unscaledTime;

                //вычисляем фпс
                float fps = 1.0f / ((t - _timeLast) / _framePeriod);

                _lable.text = "FPS: " + fps.ToString("F2"); //выводим значение в текст

                //сбрасываем данные
                _timeLast = t; 
                _frameLast = Time.frameCount;
            }
        }
    }
}
