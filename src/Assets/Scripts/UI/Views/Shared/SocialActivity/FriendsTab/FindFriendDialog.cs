/*
 * Runs a two-step friend search: text typed or pasted from the clipboard is trimmed and sent to
 * the multiplayer controller as a referral-code lookup. The first id returned is stored, and a
 * player-info request is then made for it. Replies arrive through callbacks registered on the
 * social model, and each outcome repaints the result block as loading, no results or player found.
 * While a request is pending the input field and search button are locked. Every reply path that
 * ends the search unlocks them, and so does a new connection.
 */
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;
using System.Collections;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab
{
    internal class FindFriendDialog : BaseUIView
    {
        [SerializeField] private InputField _inputField;
        [SerializeField] private Button _searchButton;
        [SerializeField] private Button _insertIdButton;
        [SerializeField] private FindFriendDialogResult _resultBlock;

        /// <summary>
        /// Id from the latest successful referral lookup; GetPlayerInfoCallback only paints a found
        /// player whose id matches it.
        /// </summary>
        private string _foundPlayerId;

        public void OnCloseButtonClicked()
        {
            Close();
        }

        /// <summary>
        /// Resets the dialog on every show: empty text, search disabled until something is typed,
        /// result block hidden.
        /// </summary>
        public override IEnumerator Show()
        {
            _inputField.text = string.Empty;
            _searchButton.interactable = false;
            _resultBlock.Hide();

            // Installs the empty OnClose handler only when no closed action exists, so an action
            // already set is kept.
            if (Closed == null)
            {
                SetClosedAction(OnClose);
            }

            return base.Show();
        }

        private void Start()
        {
            // Removing before adding leaves each handler registered exactly once.
            UnsubscribeUIEvents();
            SubscribeUIEvents();

            UnsubscribeServerEvents();
            SubscribeServerEvents();
        }

        private void OnDestroy()
        {
            UnsubscribeUIEvents();
            UnsubscribeServerEvents();
        }

        private void SubscribeUIEvents()
        {
            _inputField.onValueChanged.AddListener(OnInputValueChanged);
            _insertIdButton.onClick.AddListener(OnInsertIdButtonClick);
            _searchButton.onClick.AddListener(OnSearchButtonClick);
        }

        private void UnsubscribeUIEvents()
        {
            _inputField.onValueChanged.RemoveListener(OnInputValueChanged);
            _insertIdButton.onClick.RemoveListener(OnInsertIdButtonClick);
            _searchButton.onClick.RemoveListener(OnSearchButtonClick);
        }

        private void SubscribeServerEvents()
        {
            SocialModel.Instance.AddCallback("FindByReferralCode", FindByReferralCodeCallback, false);
            SocialModel.Instance.AddCallback("GetPlayerInfo", GetPlayerInfoCallback, false);
            MultiplayerController.Instance.Connected += OnConnected;
        }

        private void UnsubscribeServerEvents()
        {
            // Each singleton is checked with IsInitialized before Instance is touched, so teardown
            // only unregisters from singletons that report themselves initialized.
            if (SocialModel.IsInitialized)
            {
                SocialModel.Instance.RemoveCallback("FindByReferralCode", FindByReferralCodeCallback);
                SocialModel.Instance.RemoveCallback("GetPlayerInfo", GetPlayerInfoCallback);
            }

            if (MultiplayerController.IsInitialized)
            {
                MultiplayerController.Instance.Connected -= OnConnected;
            }
        }

        private void GetPlayerInfoCallback(System.EventArgs obj)
        {
            // The cast assumes GetPlayerInfo replies always carry SocialGetPlayerInfoEventArgs.
            var mE = (SocialGetPlayerInfoEventArgs)obj;

            if (mE.IsSuccess)
            {
                // A successful reply for another id leaves the block showing Loading, but the
                // controls below are still unlocked.
                if (mE.PlayerId == _foundPlayerId)
                {
                    _resultBlock.Repaint(FindFriendDialogResult.State.PlayerFound, mE.PlayerInfo);
                }
            }
            else
            {
                _resultBlock.Repaint(FindFriendDialogResult.State.NoResults);
            }

            _searchButton.interactable = true;
            _inputField.interactable = true;
        }

        private void FindByReferralCodeCallback(System.EventArgs obj)
        {
            var mE = (SocialIdsListEventArgs)obj;

            // Only the first id is used, so Ids ["a", "b"] requests info for "a". A failed or
            // empty reply counts as no results.
            if (mE.IsSuccess && mE.Ids.Count > 0)
            {
                _foundPlayerId = mE.Ids[0];

                // The controls stay locked until GetPlayerInfoCallback unlocks them.
                MultiplayerController.Instance.GetPlayerInfo(_foundPlayerId);
            }
            else
            {
                _resultBlock.Repaint(FindFriendDialogResult.State.NoResults);
                _searchButton.interactable = true;
                _inputField.interactable = true;
            }
        }

        private void OnSearchButtonClick()
        {
            // Input made only of whitespace trims to empty and sends nothing, even though
            // OnInputValueChanged enabled the button for it.
            var inputValue = _inputField.text.Trim();

            if (inputValue != string.Empty)
            {
                MultiplayerController.Instance.FindByReferralCode(inputValue);
                // Shows Loading and locks input until a callback or OnConnected releases it.
                _resultBlock.Repaint(FindFriendDialogResult.State.Loading);

                _searchButton.interactable = false;
                _inputField.interactable = false;
            }
        }

        private void OnInsertIdButtonClick()
        {
            var clipboardText = UniClipboard.GetText();

            // An empty clipboard clears the field. Otherwise the text is trimmed, so " AB12 "
            // becomes "AB12".
            if (!string.IsNullOrEmpty(clipboardText))
            {
                clipboardText = clipboardText.Trim();
                _inputField.text = clipboardText;
            }
            else
            {
                _inputField.text = string.Empty;
            }
        }

        /// <summary>
        /// Ends any search left pending across a reconnect by unlocking the controls and showing
        /// NoResults.
        /// </summary>
        private void OnConnected(object sender, System.EventArgs e)
        {
            _searchButton.interactable = true;
            _inputField.interactable = true;

            _resultBlock.Repaint(FindFriendDialogResult.State.NoResults);
        }

        private void OnClose(UIView uiView) { }

        private void OnInputValueChanged(string inputValue)
        {
            // Tests the raw text, not trimmed text, so a single space enables the button.
            _searchButton.interactable = !string.IsNullOrEmpty(inputValue);
        }
    }
}
