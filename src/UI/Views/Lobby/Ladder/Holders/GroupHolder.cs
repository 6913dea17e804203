/*
 * Scroll row for one ladder group: a "TOP n%" header, an optional reward strip and a height that
 * depends on whether rewards exist. SetData sorts the reward content's existing children into
 * per-type view queues and a separator queue, reuses them for the new rewards, instantiates only
 * what the queues lack, and then hides everything left over. The queues are rebuilt from the
 * children on every call, so a recycled row keeps and reuses the views it created before.
 */
using System.Collections.Generic;

using Zentenex.Modules.InfiniteScroll;
using Services.Ladder;
using Services.Rewards;
using Assets.Scripts.Services.Resources;
using Services.Rewards.DrawElementsLogic;

using UnityEngine;

using UnityEngine.UI;

namespace UI.Views.Lobby.Ladder.Holders
{
    public class GroupHolder : ViewHolder
    {
        [SerializeField]
        private Text _topValue;

        [SerializeField]
        private Transform _rewardContent;

        [SerializeField]
        private GameObject _separatorLink;

        [SerializeField]
        private CanvasGroup _canvasGroupRewards;

        [SerializeField]
        private LayoutElement _layoutElementRewards;

        [SerializeField]
        private Text _messageReward;

        [SerializeField]
        private float _size;

        private readonly Dictionary<string, Queue<IDrawLogic>> _drawElements = new Dictionary<string, Queue<IDrawLogic>>();
        private readonly Queue<GameObject> _separators = new Queue<GameObject>();

        public override bool IsVariableSize
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A group with rewards takes the full _size; without rewards the reward block's preferred
        /// height is taken off and 20 added back, e.g. 300 - 120 + 20 = 200. A null value falls
        /// back to the base size.
        /// </summary>
        public override float GetSize(object value, RectTransform viewRect, int axis)
        {
            if(value == null)
            {
                return base.GetSize(null, viewRect, axis);
            }
            else
            {
                return ((UsersGroup)value).Rewards.Elements.Length > 0
                    ? _size
                    : _size - _layoutElementRewards.preferredHeight + 20f;
            }
        }

        public void SetData(UsersGroup group, int top)
        {
            // A top of exactly 100 uses a translated label instead of "TOP 100%".
            if (top == 100)
            {
                _topValue.text = ResourcesService.Translate("LADDER_LOOSERS");
            }
            else
            {
                _topValue.text = "TOP " + top + "%";
            }

            var rewardsData = group.Rewards.Elements;
            bool haveRewards = rewardsData.Length > 0;

            _canvasGroupRewards.alpha = haveRewards ? 1f : 0f;
            // The reward block is hidden by alpha, input and layout together; the rect is
            // refreshed before its height is set from GetSize on the vertical axis.
            _layoutElementRewards.ignoreLayout = !(_canvasGroupRewards.blocksRaycasts = haveRewards);
            rectTransform.ForceUpdateRectTransforms();
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, GetSize(group, rectTransform, 1));

            if (haveRewards)
            {
                // The message depends on whether the rewards contain a leagueDown element.
                _messageReward.text = ResourcesService.Translate(group.Rewards.HaveElement("leagueDown") ? "LADDER_LOOSERS_REWARD" : "LADDER_NORMAL_REWARD");
            }

            GameObject separator = null;

            var allowSeparators = _separatorLink != null;
            if (allowSeparators)
            {
                _separators.Clear();
            }

            // Queues are emptied, not removed, so the dictionary keeps its type keys between
            // calls.
            foreach (KeyValuePair<string, Queue<IDrawLogic>> element in _drawElements)
            {
                element.Value.Clear();
            }

            for (int i = 0; i < _rewardContent.childCount; i++)
            {
                Transform child = _rewardContent.GetChild(i);
                // Separators are recognised by name, which GetSeparator gives every separator it
                // instantiates.
                if (child.name.Equals("Separator"))
                {
                    _separators.Enqueue(child.gameObject);
                    continue;
                }

                IDrawLogic drawLogic = child.GetComponent<IDrawLogic>();
                if (drawLogic == null)
                {
                    continue;
                }

                string type = drawLogic.Type;

                if (!_drawElements.ContainsKey(type))
                {
                    _drawElements[type] = new Queue<IDrawLogic>();
                }

                _drawElements[type].Enqueue(drawLogic);
            }

            int size = rewardsData.Length;
            int last = size - 1;
            for (int i = 0; i < size; i++)
            {
                RewardElement rewardElement = rewardsData[i];

                GameObject link = RewardManager.Instance.GetView(rewardElement, PositionUsed.LadderTable);
                if(link == null)
                {
                    continue;
                }

                string type = link.GetComponent<IDrawLogic>().Type;

                IDrawLogic logic;
                // A queued view of the same draw type is reused; otherwise the prefab is cloned
                // under the content.
                if (_drawElements.ContainsKey(type) && _drawElements[type].Count > 0)
                {
                    logic = _drawElements[type].Dequeue();
                }
                else
                {
                    GameObject obj = Instantiate(link, _rewardContent, false);
                    logic = obj.GetComponent<IDrawLogic>();
                }

                logic.Draw(rewardElement.Value);
                // Moving each drawn view to the end puts the drawn rewards in data order after any
                // unused views.
                logic.transform.SetAsLastSibling();

                if(logic.CanvasGroup != null)
                {
                    logic.CanvasGroup.alpha = 1f;
                }

                if(logic.LayoutElement != null)
                {
                    logic.LayoutElement.ignoreLayout = false;
                }

                if (allowSeparators)
                {
                    // A separator follows every reward but the last index, so rewards A, B and C
                    // get two separators.
                    separator = i != last
                        ? GetSeparator()
                        : null;

                    if (separator != null)
                    {
                        separator.transform.SetAsLastSibling();
                    }
                }
            }

            // If trailing rewards had no view, the separator taken after the last drawn reward is
            // still held here; queuing it again lets the loop below hide it.
            if (separator != null)
            {
                _separators.Enqueue(separator);
            }

            // Whatever is still queued went unused this time and is hidden.
            foreach (GameObject sep in _separators)
            {
                sep.GetComponent<CanvasGroup>().alpha = 0f;
            }

            foreach (Queue<IDrawLogic> elementsQueue in _drawElements.Values)
            {
                foreach (IDrawLogic element in elementsQueue)
                {
                    if(element.CanvasGroup != null)
                    {
                        element.CanvasGroup.alpha = 0f;
                    }

                    if (element.LayoutElement != null)
                    {
                        element.LayoutElement.ignoreLayout = true;
                    }
                }
            }
        }

        /// <summary>
        /// Takes a queued separator and makes it visible, or clones the prefab and names it so
        /// later calls find it among the content's children.
        /// </summary>
        private GameObject GetSeparator()
        {
            if(_separators.Count > 0)
            {
                GameObject separator = _separators.Dequeue();
                separator.GetComponent<CanvasGroup>().alpha = 1f;
                return separator;
            }

            GameObject result = Instantiate(_separatorLink, _rewardContent, false);
            result.name = "Separator";

            return result;
        }
    }
}
