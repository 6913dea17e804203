/*
 * Controls centring for the lobby scroll. While the user drags, the content's movement is turned
 * into a smoothed speed. When the drag ends, that speed, clamped to CentringCurve's range, is
 * mapped through the curve to a number of items to skip. A coroutine then finds the element centre
 * nearest the content, steps that many items in the drag direction, and eases the content there.
 * It stops when a new drag starts or the content is within twice the lossy scale of the target.
 */
using System.Collections;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.InfiniteScroll
{
    public sealed class LobbyScroll : InfiniteScrollRect
    {
        /// <summary>
        /// Maps a drag speed, given as key times, to a number of items. The time of its last key
        /// caps the speed that is used.
        /// </summary>
        public AnimationCurve CentringCurve;

        /// <summary>
        /// Smoothed drag speed along the move axis, written by SmoothDamp. A negative value is
        /// passed to CentringTo as a move to the right.
        /// </summary>
        private float _forceCentring;

        protected override void CentringCalculate(ref Vector2 position, float deltaTime)
        {
        }

        protected override void CentringPostCalculate()
        {
            if (CurrentState != States.Drag)
            {
                return;
            }

            // The SmoothDamp result is discarded; the call is made for the velocity it writes into
            // _forceCentring while moving from PrevPosition toward the current content position.
            // Speeds under 1 are zeroed.
            int axis = MoveAxis;
            float deltaTime = Time.unscaledDeltaTime;
            Mathf.SmoothDamp(
                PrevPosition,
                ((Transform) Content.RectTransform).position[axis],
                ref _forceCentring, 0.125f, float.PositiveInfinity, deltaTime
            );

            if (Mathf.Abs(_forceCentring) < 1)
            {
                _forceCentring = 0;
                return;
            }

            Debug.LogFormat("Force: {0}", _forceCentring);
        }

        protected override void BeginCalculateCentring(bool velocityDir)
        {
            _forceCentring = 0;
        }

        protected override void OnEndDrug_CalculateCentring()
        {
            Debug.LogFormat("Force EndDrug: {0}", _forceCentring);
            bool direction = _forceCentring < 0;
            float value = Mathf.Abs(_forceCentring);
            // Example: if the curve's last key time is 500 and the speed is -800, value clamps to
            // 500 and direction is true. The curve's value at 500, truncated, becomes the item
            // count.
            float maxForceCurve = CentringCurve.keys[CentringCurve.length - 1].time;

            if (value > maxForceCurve)
            {
                value = maxForceCurve;
            }

            int fixTime = (int) CentringCurve.Evaluate(value);

            StartCoroutine(CentringTo(direction, fixTime));
        }

        private IEnumerator CentringTo(bool right, int items)
        {
            int moveAxis = MoveAxis;
            RectTransform content = Content.RectTransform;

            // Counts positions while their distance to the content keeps shrinking, so when
            // distances fall and then rise, targetIndex ends one past the nearest centre. Example:
            // nearest index 3 gives 4. Moving right 2 items then gives 5, moving right 0 items
            // gives 3, and moving left 2 items gives 1.
            int targetIndex = 0;
            float minDist = float.MaxValue;
            foreach (float position in PositionsElementsCenter)
            {
                float tmpDist = Mathf.Abs(content.position[moveAxis] - position);
                if (tmpDist < minDist)
                {
                    minDist = tmpDist;
                    targetIndex += 1;
                }
                else
                {
                    break;
                }
            }

            if (right)
            {
                if (items == 0)
                {
                    items = -1;
                }

                targetIndex += items > 0 ? items - 1 : items; //-1 т.к вправо отрицательные значения индексов
                if (targetIndex > PositionsElementsCenter.Length - 1)
                {
                    targetIndex = PositionsElementsCenter.Length - 1; //Если влзанием за границу
                }
            }
            else
            {
                targetIndex -= items + 1;

                if (targetIndex < 0)
                {
                    targetIndex = 0; //Если влзанием за границу
                }
            }


            // deltaTime is read once, so every step uses the frame time from the start of the
            // coroutine. speed starts from the scroll's horizontal velocity. The loop ends at once
            // if a new drag starts, since it runs only while the state is None.
            float deltaTime = Time.unscaledDeltaTime;
            float target = PositionsElementsCenter[targetIndex];
            float lossyScale = transform.lossyScale[moveAxis];
            float speed = Velocity.x;
            while (CurrentState == States.None &&
                   Mathf.Abs(content.position[moveAxis] - target) > (2f * lossyScale))
            {
                yield return null;

                Vector3 currentPosition = content.position;
                currentPosition[moveAxis] = Mathf.SmoothDamp(
                    currentPosition[moveAxis],
                    target,
                    ref speed,
                    CentringForce,
                    float.PositiveInfinity,
                    deltaTime
                );
                content.position = currentPosition;
            }
        }
    }
}
