/*
 * Draws a row of chest rewards from a JSON array. Each Draw destroys the children from an earlier
 * draw, then creates one RewardChest prefab per array item under this transform. Each chest is
 * filled from its item and scaled by the configured factor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Services.Rewards.DrawElementsLogic;

namespace Assets.Scripts.Services.Rewards.DrawElementsLogic
{
    internal class ChestDrawElement : MonoBehaviour, IDrawLogic
    {
        [SerializeField] private RewardChest _chestRewardPrefab;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private LayoutElement _layoutElement;
        [SerializeField] private float _scale;
        public string Type => "ChestDrawElement";
        public CanvasGroup CanvasGroup => _canvasGroup;
        public LayoutElement LayoutElement => _layoutElement;

        public void Draw(JToken data)
        {
            JArray chestData = data as JArray;
            // A scale below 0.01 in size counts as unset and becomes 1, so 0.005 draws at 1. The
            // field is overwritten, so later draws reuse the corrected value.
            _scale = Math.Abs(_scale) < 0.01 ? 1 : _scale;

            // Data that is not an array draws nothing and leaves the old children in place.
            if (chestData != null)
            {
                // Remove old Data if draw again
                if (transform.childCount > 0)
                {
                    // Unity's Destroy waits until the end of the frame, so childCount does not
                    // shrink during this loop and every old child is reached.
                    for (int i = 0; i < transform.childCount; i++)
                    {
                        Destroy(transform.GetChild(i).gameObject);
                    }
                }

                foreach (var chest in chestData)
                {
                    var chestView = Instantiate(_chestRewardPrefab, transform, false);
                    chestView.GetComponent<RewardChest>().Init(chest);
                    if (chestView.transform is RectTransform rect)
                    {
                        rect.localScale = new Vector2(_scale, _scale);
                    }
                }
            }
        }

        /// <summary>
        /// Gives IDrawLogic the component's own transform through an explicit interface member.
        /// </summary>
        Transform IDrawLogic.transform => transform;
    }
}
