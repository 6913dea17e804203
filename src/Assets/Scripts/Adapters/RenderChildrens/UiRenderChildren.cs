/*
 * Visibility is the CanvasGroup's alpha, 1 for shown and 0 for hidden. Interactivity and raycast
 * blocking are left as they are.
 */
using UnityEngine;

namespace Assets.Scripts.Adapters.RenderChildrens
{
    public class UiRenderChildren : BaseRenderChildrens
    {
        #region Variables

        [SerializeField] private CanvasGroup _canvasGroup;

        #endregion

        #region Properties
        
        /// <summary>
        /// Индикатор видимости отображаемых объектов
        /// </summary>
        public override bool Visable
        {
            // Any alpha not about 1, such as 0.5, reads as hidden, and a missing group always
            // reads as hidden.
            get { return this._canvasGroup != null && Mathf.Approximately(_canvasGroup.alpha, 1f); }
            set 
            {
                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = value ? 1f : 0f;
                }
            }
        }

        #endregion
    }
}
