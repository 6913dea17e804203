/*
 * A tutorial view that places a message panel at one of four fixed heights and points an arrow at
 * a given UI object. ChangeArrowPosition reads the target's world corners, picks the middle of the
 * edge the arrow comes from, rotates the arrow to match and converts the point into the overlay
 * canvas's pixels when needed. _maskReciver is found among the children in Start and receives the
 * preclick action that pages set later.
 */
using System;
using Assets.Scripts.Extensions;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class InstructionView : TutorialView
    {
        /// <summary>
        /// Local y offsets of the content panel for each ContentPosition; Bottom sits 780 units
        /// below the centre, Top 690 above.
        /// </summary>
        private const float ContentMiddleTopPosition = 450;
        private const float ContentTopPosition = 690;
        private const float ContentMiddlePosition = 0f;
        private const float ContentBottomPosition = -780f;
        [SerializeField] private RectTransform _dialogMask;
        [SerializeField] private VerticalLayoutGroup _dialogVerticalLayout;
        [SerializeField] private Transform _arrow;
        [SerializeField] private Transform _content;
        private TutorialMaskReciver _maskReciver;

        [BindProperty(typeof(Text), nameof(Message), "text")]
        protected string Message
        {
            get => GetPropertyValue(() => Message);
            set => OnPropertyChanged(() => Message, value);
        }

        public override void Start()
        {
            base.Start();
            _maskReciver = GetComponentInChildren<TutorialMaskReciver>();
        }

        public override void ChangeMainText(string text)
        {
            Message = text;
        }

        public override void ChangeContentPosition(ContentPosition contentPosition)
        {
            // Each case writes x as 0, so the panel stays horizontally centred on its parent's
            // origin.
            var rectTransform = (RectTransform) _content.transform;
            switch (contentPosition)
            {
                case ContentPosition.Middle:
                    rectTransform.localPosition = new Vector2(0, ContentMiddlePosition);
                    break;
                case ContentPosition.MiddleTop:
                    rectTransform.localPosition = new Vector2(0, ContentMiddleTopPosition);
                    break;
                case ContentPosition.Top:
                    rectTransform.localPosition = new Vector2(0, ContentTopPosition);
                    break;
                case ContentPosition.Bottom:
                    rectTransform.localPosition = new Vector2(0, ContentBottomPosition);
                    break;
                default:
                    // Any value outside the four cases throws instead of leaving the panel where
                    // it was.
                    throw new ArgumentOutOfRangeException("contentPosition", contentPosition, null);
            }
        }

        public override void ChangeArrowPosition(GameObject specifiedObject, ArrowDirection direction)
        {
            // GetWorldCorners fills the array in the order bottom-left, top-left, top-right,
            // bottom-right, and the indices below rely on that order.
            Vector3[] vectors = new Vector3[4];
            (specifiedObject.transform as RectTransform).GetWorldCorners(vectors);
            ((_arrow as RectTransform)).localRotation = Quaternion.identity;
            float posX, posY;
            // The rotation was reset to identity just before, so each case's single Rotate gives
            // the final angle rather than adding to an earlier call's. Example: target corners
            // from x 100 to 300 with a top edge at y 500 and FromTopToBottom give an arrow point
            // of (200, 500) and no rotation.
            switch (direction)
            {
                case ArrowDirection.FromTopToBottom:
                    posX = (vectors[2].x + vectors[1].x) / 2;
                    posY = vectors[1].y;
                    break;
                case ArrowDirection.FromBottomToTop:
                    posX = (vectors[2].x + vectors[1].x) / 2;
                    posY = vectors[0].y;
                    (_arrow as RectTransform).Rotate(0, 0, 180f);
                    break;
                case ArrowDirection.FromLeftToRight:
                    posX = vectors[0].x;
                    posY = (vectors[1].y + vectors[0].y) / 2;
                    (_arrow as RectTransform).Rotate(0, 0, 90f);
                    break;
                case ArrowDirection.FromRightToLeft:
                    posX = vectors[2].x;
                    posY = (vectors[1].y + vectors[0].y) / 2;
                    (_arrow as RectTransform).Rotate(0, 0, 270f);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("direction", direction, null);
            }

            // The target's own z is kept so the point stays in its plane.
            var pos = new Vector3(posX, posY, specifiedObject.transform.position.z);

            // The root canvas is used so the camera comes from the top of the hierarchy, not from
            // a nested canvas.
            var canvas = specifiedObject.GetComponentInParent<Canvas>();
            if (canvas != null && canvas.rootCanvas != null)
            {
                canvas = canvas.rootCanvas;
            }

            // An overlay canvas with a camera: the world point is turned into a viewport fraction
            // and scaled by the pixel rect; without a camera the point is already in pixels.
            if (canvas != null && canvas.worldCamera != null && this.transform.GetComponentInParent<Canvas>().renderMode == RenderMode.ScreenSpaceOverlay)
            {
                // Example: a viewport point of (0.5, 0.25) on a pixel rect of 1080 by 1920 at the
                // origin puts the arrow at (540, 480).
                pos = canvas.worldCamera.WorldToViewportPoint(pos);
                var pixelRect = this.transform.GetComponentInParent<Canvas>().pixelRect;
                _arrow.position =
                    new Vector3(pos.x * pixelRect.size.x + pixelRect.position.x,
                        pos.y * pixelRect.size.y + pixelRect.position.y, 0);
            }
            else
            {
                _arrow.position = pos;
            }
            ((RectTransform) _arrow).ForceUpdateRectTransforms();
        }

        public override void ChangeArrowVisibility(bool isActive)
        {
            // SetActive runs only when IsDestroyGameObjectOrScr returns false for the arrow.
            if (!_arrow.IsDestroyGameObjectOrScr())
            {
                _arrow.gameObject.SetActive(isActive);
            }
        }

        public override void SetMaskPreclickAction(Func<System.Collections.IEnumerator> action)
        {
            // _maskReciver is assigned in Start, so Start must have run before a page sets the
            // action.
            _maskReciver.PreclickAction = action;
        }
    }
}
