/*
 * Base for cells that a scroll adapter reuses across data indices. The adapter sets Viewport and
 * ExpectedIndex. The visibility tracker is created from Viewport on the first IsVisible read, so
 * Viewport must be set before that; later Viewport assignments do not reach the existing tracker.
 */
using Zentenex.Helper.UI;
using UnityEngine;

namespace Assets.Scripts.UI.ScrollAdapter
{
    abstract class Cell : MonoBehaviour
    {
        private UIVisableObject _visibleObject;
        
        public RectTransform Viewport { get; set; }

        public int ExpectedIndex { get; set; }

        public bool IsVisible
        {
            get
            {
                if (_visibleObject == null)
                {
                    _visibleObject = new UIVisableObject(transform as RectTransform, Viewport);
                }
                return _visibleObject.CurretVisable;
            }
        }

        public abstract void TurnOnLogic();

        public abstract void TurnOffLogic();
    }
}
