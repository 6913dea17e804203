/*
 * Drives a countdown indicator from one normalized value between 0 and 1. The value goes to an
 * AnimationLerp, switches the back image and a child renderer on or off, and shows the remaining
 * whole seconds in a label. The seconds are scaled by the turn timeout, which is read lazily from
 * the game model. The colour setters retint every front image while keeping each image's own
 * alpha, and set the back image's colour in full.
 */
using Assets.GameMode;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class RoleEnergy : MonoBehaviour
    {
        public AnimationLerp _animation;
        public Image[] IndicatorImagesFront;
        public Image IndicatorImageBack;

        [SerializeField]
        private Text _time;

        private Color _color;
        private Color _colorBack;
        
        private Adapters.RenderChildrens.BaseRenderChildrens _render;
        /// <summary>
        /// Cached turn timeout; stays 0 until MaxTime first returns a positive value.
        /// </summary>
        private float _maxTime;
        private float MaxTime
        {
            get
            {
                // Re-queries the model on every read while the cached value is 0 or less, so a
                // positive timeout is cached once and then kept.
                if (_maxTime <= 0f)
                {
                    _maxTime = GameLogicSelector.Model.GetTurnTimeout();
                }
                return _maxTime;
            }
        }

        public Color ColorIndicator
        {
            get { return _color; }
            set
            {
                _color = value;
                SetColors(value);
            }
        }

        public Color ColorIndicatorBack
        {
            get { return _colorBack; }
            set
            {
                _colorBack = value;
                SetColorBack(value);
            }
        }

        public float Value
        {
            get
            {
                return _animation.NormalizeValue;
            }
            set
            {
                // Out-of-range input is pinned, e.g. 1.3 becomes 1 and -0.2 becomes 0, before
                // anything else reads it.
                value = Mathf.Clamp01(value);
                _animation.NormalizeValue = value;

                if (IndicatorImageBack != null)
                {
                    // Hidden exactly when the clamped value is 0.
                    IndicatorImageBack.enabled = value > 0;
                }

                // _render is null until Start runs or when no such component exists, so a value
                // set earlier skips this toggle.
                if (_render != null)
                {
                    _render.Visable = value > 0;
                }

                // The MaxTime check must run first because it fills _maxTime, which the next line
                // reads directly. Example: value 0.42 with a 30 second timeout gives 12.6, shown
                // as 13; value 0 shows an empty label.
                if (_time != null && MaxTime > 0f)
	            {
		            _time.text = Mathf.Approximately(value, 0f) 
                                    ? string.Empty
			                        : Mathf.CeilToInt(value * _maxTime).ToString();
                }
            }
        }

        private void Start()
        {
            _render = GetComponent<Adapters.RenderChildrens.BaseRenderChildrens>();
        }

        private void SetColors(Color color)
        {
            if (IndicatorImagesFront == null)
            {
                return;
            }

            foreach (var indicatorImage in IndicatorImagesFront)
            {
                if (indicatorImage != null)
                {
                    // Only RGB comes from the new colour; the image's existing alpha is kept so
                    // fades driven elsewhere survive a retint.
                    indicatorImage.color = new Color(color.r, color.g, color.b, indicatorImage.color.a);
                }
            }
        }

        private void SetColorBack(Color color)
        {
            if (IndicatorImageBack == null)
            {
                return;
            }
            IndicatorImageBack.color = color;
        }
    }
}
