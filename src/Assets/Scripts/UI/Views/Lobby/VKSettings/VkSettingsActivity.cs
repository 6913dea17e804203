/*
 * Drives the VK settings screen: a login/logout button, the signed-in user's name and avatar, and
 * two community buttons whose label and action depend on whether the user is a member. LoadData
 * resolves the VK platform and builds _groupButtons keyed by the two group ids, then refreshes the
 * login state and starts one membership request per group. Membership and join requests complete
 * asynchronously. Their handlers recover the group id from the request URL, update the matching
 * GroupButton and relabel its text. Joining while signed out starts authentication and stores the
 * group in _onAuthJoinToGroup, and OnVkLogin repeats the join after a successful sign-in.
 */
using Assets.Multiplayer.Service;
using Assets.Scripts.Logs;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Activity;
using Assets.Scripts.UI.Views.Lobby.Header;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using Assets.VkApiForMobile.Scripts.Requests;
using Assets.VkApiForMobile.Scripts.Requests.Api;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core.Helpers.Extensions;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.VKSettings
{
    using Assets.VkApiForMobile.Scripts;

    /// <summary>
    /// Class that handles the Vk Settings Activity
    /// </summary>
    public class VkSettingsActivity : BaseUIView
    {
        #region fields

        /// <summary>
        /// Key into _groupButtons and group_id of the requests; SetLable maps it to _gameGroupText.
        /// </summary>
        private static readonly int GAME_GROUP_ID = 140415383;

        /// <summary>
        /// Key for the second button; SetLable maps it to _developerGroupText.
        /// </summary>
        private static readonly int DEVELOPER_GROUP_ID = 78616012;

        [SerializeField]
        private AvatarView _avatarView;

        [SerializeField]
        private GameObject _userInfoContainer;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _gameGroupText;

        [SerializeField]
        private Text _developerGroupText;

        [SerializeField]
        private Text _loginStatusText;

        /// <summary>
        /// Built in LoadData with exactly the two group ids as keys; looking up any other id
        /// throws.
        /// </summary>
        private Dictionary<int, GroupButton> _groupButtons;

        /// <summary>
        /// Resolved in LoadData; the handlers and callbacks below use it without a null check, so
        /// LoadData must run first.
        /// </summary>
        private VkSocialPlatform _vkSocial;

        // id группы на которую хотим записаться после авторизации
        private int _onAuthJoinToGroup = -1;

        #endregion

        #region public methods

        /// <summary>
        /// On click handler for the login logout button.
        /// </summary>
        public void OnVKLoginLogoutButtonClicked()
        {
            // Toggles: signs out when authenticated, otherwise starts authentication.
            Auth();
        }

        /// <summary>
        /// On click handler for the game group button.
        /// </summary>
        public void OnGameGroupButtonClicked()
        {
            // Opens the group page if the user is already a member, otherwise sends a join
            // request, signing in first when needed.
            Join(GAME_GROUP_ID);
        }

        /// <summary>
        /// On click handler for the developer group button.
        /// </summary>
        public void OnDeveloperGroupButtonClicked()
        {
            Join(DEVELOPER_GROUP_ID);
        }

        /// <summary>
        /// On click handler for the help button.
        /// </summary>
        public void OnHelpButtonClicked()
        {
            Application.OpenURL("https://community.example/write-game-group");
        }

        /// <summary>
        /// On click handler for the invite button.
        /// </summary>
        public void OnInviteButtonClicked()
        {
            LobbyShowViewHandler.ShowFriendsActivity();
        }

        /// <summary>
        /// On click handler for the close button.
        /// </summary>
        public void OnCloseButtonClicked()
        {
            this.Close();
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <returns> all necessary data. </returns>
        protected override IEnumerator LoadData()
        {
            _vkSocial = SocialManager.UnsafeGetPlatform<VkSocialPlatform>("VkSocialPlatform");
            // Both labels are translated once here; GroupButton.Lable only chooses between them.
            _groupButtons = new Dictionary<int, GroupButton>() {
            {
                GAME_GROUP_ID,
                new GroupButton(
                    linkToGroup: "https://community.example/game-group",
                    lableGotoGroup: ResourcesService.Translate("VK_GROUP_GAME"),
                    lableJoinToGroup: ResourcesService.Translate("VK_GROUP_JOIN_GAME"))},
            {
                DEVELOPER_GROUP_ID,
                new GroupButton(
                    linkToGroup: "https://vk.com/vkgames",
                    lableGotoGroup: ResourcesService.Translate("VK_GROUP_VK_GAMES"),
                    lableJoinToGroup: ResourcesService.Translate("VK_GROUP_JOIN_VK_GAMES"))}
        };

            // Sets the login button text and fetches or hides the user info before the membership
            // checks start.
            CheckLogin();

            // When not signed in, these mark both groups as member without sending a request.
            CheckMemberGroupRequest(GAME_GROUP_ID);
            CheckMemberGroupRequest(DEVELOPER_GROUP_ID);

            return base.LoadData();
        }
        #endregion

        #region NETWORK

        private void OnVkLogin()
        {
            // With no token and an expired one, the sign-in is treated as failed: the platform is
            // signed out if it still reports authenticated, and the screen is left unchanged.
            if (VkToken.HaveToken == false && VkToken.IsExpiresToken)
            {
                if (_vkSocial.IsAuthenticated)
                    _vkSocial.SingOut(null);

                return;
            }

            // Runs before the visibility check, so the lobby's VK state is updated even if this
            // view has since closed.
            LobbyManager.Instance.CheckVkInitStatus();

            // Authentication finishes asynchronously, and the view may be gone or hidden by then,
            // so in that case the UI is not touched.
            if (this.IsNullOrDestroy() || gameObject.activeSelf == false || this.ViewState == UIView.State.Hidden)
                return;

            CheckLogin();

            CheckMemberGroupRequest(GAME_GROUP_ID);
            CheckMemberGroupRequest(DEVELOPER_GROUP_ID);

            // A join requested while signed out is completed now, and it replaces the welcome
            // message.
            if (_onAuthJoinToGroup != -1)
            {
                Join(_onAuthJoinToGroup);
                return;
            }

            ShowMessage(titleKey: "VK_ACTIVITY_MESSAGE_JOIN_TITLE", text: ResourcesService.Translate("VK_ACTIVITY_MESSAGE_JOIN_MESSAGE"));
        }

        /// <summary>
        /// After sign-out, CheckMemberGroupRequest marks both groups as member, so both buttons
        /// show their go-to label again.
        /// </summary>
        private void OnVkLogout()
        {
            LobbyManager.Instance.CheckVkInitStatus();

            CheckLogin();

            CheckMemberGroupRequest(GAME_GROUP_ID);
            CheckMemberGroupRequest(DEVELOPER_GROUP_ID);

            ShowMessage(titleKey: "VK_ACTIVITY_MESSAGE_LOGOUT_TITLE", text: ResourcesService.Translate("VK_ACTIVITY_MESSAGE_LOGOUT_MESSAGE"));
        }

        private void ShowMessage(string titleKey, string text)
        {
            // The callback fills the dialog's CommonMessageView with the text and turns the
            // spinner off.
            ShowViewHandler.ShowContentDialog<CommonMessageView>("VkMessageDialog", titleKey, (contentDialog, go) =>
            {
                go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>()
                {
                    { "Text", text },
                    { "ShowSpinner", false }
                });
            }, true);
        }

        /// <summary>
        /// Проверка на то, что программ является учасником группы или просто подписан
        /// </summary>
        private void OnGameGroupJoin(VkRequestModel request)
        {
            // Failed join requests are ignored here, and the labels stay as they were.
            if (!request.IsSuccess) return;

            // This handler serves both group buttons, so the group id is taken from the request
            // URL; int.Parse throws if the parameter is not a number.
            string param = request.GetUrlParam("group_id=");
            int groupId = int.Parse(param);
            JObject response = request.JsonResult;

            // A response value of 1 marks the user as a member, which switches the label to the
            // go-to text.
            _groupButtons[groupId].IsMember = response["response"].ToInt() == 1;
            SetLable(groupId);

            // The confirmation is shown only when the join took effect.
            if (_groupButtons[groupId].IsMember)
            {
                ShowMessage(
                        titleKey: "VK_ACTIVITY_MESSAGE_JOIN_TO_GROUP_TITLE",
                        text: ResourcesService.Translate("VK_ACTIVITY_MESSAGE_JOIN_TO_GROUP_MESSAGE"));
            }
        }

        private void CheckLogin()
        {
            bool isAuth = _vkSocial.IsAuthenticated;
            // The button shows the logout text when signed in and the login text otherwise.
            _loginStatusText.text = ResourcesService.Translate(isAuth ? "VK_ACTIVITY_MESSAGE_LOGOUT_BTN" : "VK_ACTIVITY_MESSAGE_JOIN_BTN");

            if (isAuth)
            {
                // User info arrives asynchronously in OnGetUserInfo, which shows the container;
                // when signed out, the container is hidden at once.
                _vkSocial.LocalUser.GetUserInfo(OnGetUserInfo);
                return;
            }

            _userInfoContainer.SetActive(false);
        }

        private void OnGetUserInfo(VkLocalUser userInfo)
        {
            // Same guard as in OnVkLogin, since the view may have closed while the user info was
            // loading.
            if (this.IsNullOrDestroy() || gameObject.activeSelf == false || this.ViewState == UIView.State.Hidden)
                return;

            _nameText.text = userInfo.userName;

            _avatarView.LoadAvatar(userInfo.photo200);
            _userInfoContainer.SetActive(true);
        }

        private void SetLable(int groupId)
        {
            // Only the two known ids have a text field; any other id changes nothing.
            if (groupId == GAME_GROUP_ID)
                _gameGroupText.text = _groupButtons[groupId].Lable;
            else if (groupId == DEVELOPER_GROUP_ID)
                _developerGroupText.text = _groupButtons[groupId].Lable;
        }

        private void CheckMemberGroupRequest(int groupId)
        {
            if (!_vkSocial.IsAuthenticated)
            {
                // When signed out, membership is unknown. Setting it to true shows the go-to
                // label, and Join still signs in first because it checks authentication before
                // IsMember.
                _groupButtons[groupId].IsMember = true;
                SetLable(groupId);
                return;
            }

            VkRequestModel rMem = Groups.IsMember(groupId, _vkSocial.LocalUser.id, false);

            // The handler is attached before the request begins, so its completion reaches
            // CheckMemberGroupResponse.
            rMem.OnCompleteRequest += CheckMemberGroupResponse;
            _vkSocial.BeginExecuteRequest(rMem);
        }

        private void CheckMemberGroupResponse(VkRequestModel request)
        {
            // The group id is recovered from the URL, as in OnGameGroupJoin.
            string param = request.GetUrlParam("group_id=");
            int groupId = int.Parse(param);

            if (request.IsSuccess)
            {
                JObject response = request.JsonResult;
                _groupButtons[groupId].IsMember = response["response"].ToInt() == 1;
            }
            else
            {
                // A failed check counts as not a member, so the join label appears, and the error
                // text is sent to RemoteLogger under the event "check_vk_member_error".
                _groupButtons[groupId].IsMember = false;
                RemoteLogger.Instance.LogMessage(
                       eventType: "check_vk_member_error",
                       message: request.LastError);
            }

            SetLable(groupId);
        }

        private void Auth()
        {
            // Sign-out ends in OnVkLogout; sign-in calls OnVkLogin only on success, so a failed
            // sign-in leaves any pending join stored.
            if (_vkSocial.IsAuthenticated)
                _vkSocial.LocalUser.SignOut(OnVkLogout);
            else
                _vkSocial.LocalUser.Authenticate((success) =>
                {
                    if (success)
                        OnVkLogin();
                });
        }

        private void Join(int groupId)
        {
            if (!_vkSocial.IsAuthenticated)
            {
                // The group is remembered so OnVkLogin can call Join again once sign-in succeeds;
                // this call does nothing more.
                Auth();
                _onAuthJoinToGroup = groupId;
                return;
            }
            // The user is signed in, so any pending join is cleared before acting.
            _onAuthJoinToGroup = -1;

            // A member gets the group's link opened; otherwise a join request is sent and handled
            // in OnGameGroupJoin.
            if (_groupButtons[groupId].IsMember)
                Application.OpenURL(_groupButtons[groupId].LinkToGroup);
            else
            {
                VkRequestModel rJoin = Groups.Join(groupId);

                rJoin.OnCompleteRequest += OnGameGroupJoin;
                _vkSocial.BeginExecuteRequest(rJoin);
            }
        }
        #endregion

        /// <summary>
        /// Holds a group's link and both translated labels; Lable follows IsMember, so after a
        /// successful join (IsMember true) it returns the go-to text instead of the join text.
        /// </summary>
        private class GroupButton
        {
            private string _lableGotoGroup;

            private string _lableJointoGroup;

            public GroupButton(
                string linkToGroup,
                string lableGotoGroup,
                string lableJoinToGroup)
            {
                LinkToGroup = linkToGroup;
                _lableGotoGroup = lableGotoGroup;
                _lableJointoGroup = lableJoinToGroup;
            }

            public bool IsMember { get; set; }

            public string LinkToGroup { get; set; }

            public string Lable => IsMember ? _lableGotoGroup : _lableJointoGroup;
        }
    }
}
