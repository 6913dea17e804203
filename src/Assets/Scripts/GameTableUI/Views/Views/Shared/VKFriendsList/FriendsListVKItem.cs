/*
 * Draws one friend cell in a grid of social-platform friends and sends that friend an invite when
 * tapped. Repaint fills the avatar and name from a profile and resets the cell to the not-sent
 * look, because the same cell is repainted with different friends as rows are rebound. Show and
 * Hide switch the cell's visibility through its canvas group and keep the object active. A click
 * asks the social manager for the VK platform, sends the invite, and at once switches the cell to
 * the sent look; the callback then records the invited id with the multiplayer controller.
 */
using Assets.Scripts.Services;
using Assets.Scripts.Social;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Assets.Multiplayer;
using Assets.VkApiForMobile.Scripts;
using TMPro;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.VKFriendsList
{
    internal class FriendsListVKItem : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _selectedIconObj;
        [SerializeField] private GameObject _notSelectedIconObj;
        [SerializeField] private GameObject _avatarFoggingObj;
        [SerializeField] private RawImage _avatar;
        [SerializeField] private Texture2D _defaultAvatar;
        [SerializeField] private TextMeshProUGUI _nameLabel;

        /// <summary>
        /// Set by each Repaint; the click handler sends the invite to whichever friend was painted
        /// last.
        /// </summary>
        private string _userId;

        #region MonoBehavoir
        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so each button has one listener for
            // the object's lifetime.
            _button.onClick.AddListener(OnButtonClick);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnButtonClick);
        }
        #endregion

        public void Repaint([NotNull] IUserProfile data)
        {
            _userId = data.id;

            // A profile with no image falls back to the serialized default texture, so the slot
            // never keeps a previous friend's picture.
            _avatar.texture = data.image != null ? data.image : _defaultAvatar;
            _nameLabel.text = data.userName;

            // Reset on every repaint so a reused cell does not keep the sent mark of the friend it
            // showed before.
            RepaintSendState(isSent: false);
        }

        public void Hide()
        {
            // Alpha 0 with raycasts blocked hides the cell and makes its button unclickable while
            // it keeps its place in the row layout.
            _canvasGroup.alpha = 0f;
            _canvasGroup.blocksRaycasts = false;
        }

        public void Show()
        {
            _canvasGroup.alpha = 1f;
            _canvasGroup.blocksRaycasts = true;
        }

        private void OnButtonClick()
        {
            // Before initialization, or when the platform is not a VkSocialPlatform, the click
            // does nothing and the cell stays in the not-sent look.
            if (SocialManager.IsCompleteItilialize)
            {
                var vkPlatform = SocialManager.Instance.GetPlatform("VkSocialPlatform") as VkSocialPlatform;
                if (vkPlatform != null)
                {
                    // Copied to a local so the callback keeps the id from click time even if the
                    // cell is repainted before the callback runs.
                    string userId = _userId;
                    vkPlatform.InviteFriend(userId, (isSuccess) =>
                    {
                        // Runs on every callback; isSuccess is only logged.
                        MultiplayerController.Instance.AddInvitedProviderId(AuthProvider.VK, userId);
                        Debug.Log("vkPlatform.InviteFriend() success == " + isSuccess);
                    });
                    // Switched to the sent look right after the request, without waiting for the
                    // callback.
                    RepaintSendState(isSent: true);
                }
               
            }
        }

        /// <summary>
        /// Sent shows the selected icon and the avatar fog; not sent shows only the not-selected
        /// icon.
        /// </summary>
        private void RepaintSendState(bool isSent)
        {
            _selectedIconObj.SetActive(isSent);
            _notSelectedIconObj.SetActive(!isSent);
            _avatarFoggingObj.SetActive(isSent);
        }
    }
}
