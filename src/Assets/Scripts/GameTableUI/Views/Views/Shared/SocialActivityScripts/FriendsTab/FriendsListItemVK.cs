/*
 * Fills one row of a VK friends list and sends an invite when the row is tapped. Repaint binds a
 * profile: it stores the id and sets the name. It then shows the profile's own image, or a default
 * avatar while it subscribes to any pending avatar load task. AvatarLoadedCallback copies the
 * task's texture when the callback runs and drops the task. A click asks the VK platform to invite
 * the stored id and switches the row to its sent look, which the next Repaint resets to unsent.
 */
using Assets.Multiplayer;
using Assets.Scripts.Social;
using static Assets.Scripts.UI.AvatarsCache;
using Assets.VkApiForMobile.Scripts;
using Assets.VkApiForMobile.Scripts.Models;
using Zentenex.Architecture.BaseClasses;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.SocialActivityScripts.FriendsTab
{
    internal class FriendsListItemVK : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private TextMeshProUGUI _nameLabel;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private RawImage _avatarRawImage;

        [SerializeField]
        private Texture2D _defaultAvatar;

        [SerializeField]
        private GameObject _selectedIconObj;

        [SerializeField]
        private GameObject _notSelectedIconObj;

        [SerializeField]
        private GameObject _avatarFoggingObj;

        /// <summary>
        /// Pending avatar load for the current profile, or null; AvatarLoadedCallback applies a
        /// texture only while this is set.
        /// </summary>
        private LoadTextureTask _loadTextureTask;

        private string _userId;

        private void Start()
        {
            _button.onClick.AddListener(OnButtonClick);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnButtonClick);
        }

        public void Repaint(IUserProfile data)
        {
            _userId = data.id;
            _nameLabel.text = data.userName;
            // Drops the previous profile's task before binding the new one; nulling the field
            // makes AvatarLoadedCallback do nothing until a new task is attached.
            if (_loadTextureTask != null)
            {
                _loadTextureTask.Cancel(AvatarLoadedCallback);
                _loadTextureTask = null;
            }
            if (data.image != null)
            {
                _avatarRawImage.texture = (data.image != null) ? data.image : _defaultAvatar;
            }
            else
            {
                _avatarRawImage.texture = _defaultAvatar;
                // Profiles without an image are expected to be VkUser; any other IUserProfile
                // makes this cast throw InvalidCastException.
                VkUser vkUser = (VkUser)data;
                if (vkUser.AvatarLoadTask != null)
                {
                    _loadTextureTask = vkUser.AvatarLoadTask;
                    _loadTextureTask.AddListener(AvatarLoadedCallback);
                }
            }
            // Rows are rebound to new profiles, so the sent look from an earlier invite is cleared
            // here.
            RepaintSendState(false);
        }

        private void OnButtonClick()
        {
            if (InstanceBase<SocialManager>.IsCompleteItilialize)
            {
                VkSocialPlatform vkSocialPlatform = InstanceBase<SocialManager>.Instance.GetPlatform("VkSocialPlatform") as VkSocialPlatform;
                if (vkSocialPlatform != null)
                {
                    // Copied into a local so the callback records the id that was invited, even if
                    // Repaint changes _userId before the platform replies.
                    string userId = _userId;
                    vkSocialPlatform.InviteFriend(userId, delegate(bool isSuccess)
                    {
                        // The id is recorded with the multiplayer controller whenever the callback
                        // runs; isSuccess is only written to the log.
                        InstanceBase<MultiplayerController>.Instance.AddInvitedProviderId(AuthProvider.VK, userId);
                        Debug.Log("vkPlatform.InviteFriend() success == " + isSuccess);
                    });
                    // Switches to the sent look at once, without waiting for the platform's
                    // callback.
                    RepaintSendState(true);
                }
            }
        }

        /// <summary>
        /// Sent shows the selected icon and the fogging over the avatar; unsent shows only the
        /// not-selected icon.
        /// </summary>
        private void RepaintSendState(bool isSent)
        {
            _selectedIconObj.SetActive(isSent);
            _notSelectedIconObj.SetActive(!isSent);
            _avatarFoggingObj.SetActive(isSent);
        }

        private void AvatarLoadedCallback(Sprite sprite)
        {
            // The sprite argument is not used; the texture is read from the stored task, and the
            // task is released so its texture is applied once.
            if (_loadTextureTask != null)
            {
                _avatarRawImage.texture = _loadTextureTask.Texture;
                _loadTextureTask.Cancel(AvatarLoadedCallback);
                _loadTextureTask = null;
            }
        }
    }
}
