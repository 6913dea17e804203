/*
 * Draws the first friends row, which can reserve its leading slot for an enter-code cell and fills
 * the remaining slots with friends. Repaint takes this row's slice of friends, paints them after
 * any reserved slot and hides the rest, while Start wires the referral and enter-code buttons to
 * FriendsList's static handlers.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.Social;
using Assets.Scripts.Extensions;
using Assets.Scripts.Logs;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Assets.Scripts.UI.Views.Shared.SocialActivity.Messages;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.SocialActivityScripts.FriendsTab
{
    internal class FriendsListRowSpecial : ViewHolder
    {
        public const int RowItemsCount = 2;

        [SerializeField]
        private Button _referralButton;

        [SerializeField]
        private CanvasGroup _enterCode;

        [SerializeField]
        private List<FriendsListItem> _items;

        private bool _showEnterCodeButton;

        /// <summary>
        /// Slots are filled in order: reserved cells first, then friends. With two items and
        /// showEnterCodeButton true, one friend goes to _items[1] and _items[0] is hidden. With no
        /// friends, both items are hidden. Friends beyond the free slots are not drawn.
        /// </summary>
        public virtual void Repaint(List<SocialPlayerInfo> data, ChatBlock chatBlock, Action<SocialPlayerInfo> onItemClickAction, bool showEnterCodeButton)
        {
            int availableSlotsCount = _items.Count;
            int additionalCellsCount = 0;

            if (showEnterCodeButton)
            {
                additionalCellsCount++;
            }

            availableSlotsCount -= additionalCellsCount;

            // Reached only when there are more reserved cells than items. The case is logged and
            // painting continues.
            if (availableSlotsCount < 0)
            {
                RemoteLogger.Instance.LogMessage("social_friends_list_row", "Repaint: available slots in a row count is less then data list count.");
                Debug.LogError("Available slots in a row count is less then data list count");
            }

            // This is an end index, not a count: the free slots capped by the data size, then
            // shifted past the reserved cells.
            int friendsCount = Mathf.Min(availableSlotsCount, data.Count) + additionalCellsCount;

            for (int i = additionalCellsCount, j = 0; i < friendsCount; i++, j++)
            {
                _items[i].Repaint(data[j], chatBlock, onItemClickAction);
            }

            for (int i = 0; i < additionalCellsCount; i++)
            {
                _items[i].Hide();
            }

            // Hides the slots after the last friend. When the data fills or exceeds the free
            // slots, this range is empty.
            for (int i = data.Count + additionalCellsCount; i < availableSlotsCount + additionalCellsCount; i++)
            {
                _items[i].Hide();
            }

            _enterCode.SetActive(showEnterCodeButton);
            _showEnterCodeButton = showEnterCodeButton;
        }

        private void OnReferralButtonClick()
        {
            FriendsList.OnAddFriendButtonClick();
        }

        private void OnFriendEnterCodeButtonClick()
        {
            FriendsList.OnFriendEnterCodeButtonClick();
        }

        /// <summary>
        /// Clearing first leaves exactly one handler per button, dropping any listeners already
        /// attached.
        /// </summary>
        private void Start()
        {
            Button enterCode = _enterCode.GetComponent<Button>();

            _referralButton.onClick.RemoveAllListeners();
            enterCode.onClick.RemoveAllListeners();

            _referralButton.onClick.AddListener(OnReferralButtonClick);
            enterCode.onClick.AddListener(OnFriendEnterCodeButtonClick);
        }

        private void OnDestroy()
        {
            Button enterCode = _enterCode.GetComponent<Button>();

            _referralButton.onClick.RemoveAllListeners();

            // Only the enter-code Button is null-checked, since it is fetched with GetComponent
            // rather than serialized.
            if (enterCode != null)
            {
                enterCode.onClick.RemoveAllListeners();
            }
        }
    }
}
