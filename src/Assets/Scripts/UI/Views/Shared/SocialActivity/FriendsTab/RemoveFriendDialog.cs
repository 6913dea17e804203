/*
 * Confirmation dialog for removing a friend. Repaint must be called with the friend's id before
 * the yes button is used. It stores the id and fills the question with the friend's name. The yes
 * button passes that id to RemoveFriend and closes the dialog, while the no button only closes it.
 */
using Assets.Multiplayer.Social;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using System.Collections;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab
{
    internal class RemoveFriendDialog : BaseUIView
    {
        [SerializeField]
        private Text _questionLabel;
        [SerializeField]
        private Button _yesButton;
        [SerializeField]
        private Button _noButton;

        private const string QuestionLocalizationKey = "FRIENDS_REMOVE_POPUP_QUESTION";

        private string _friendId;

        public override IEnumerator Show()
        {
            ViewExtensions.ExpandParent(this);

            return base.Show();
        }

        public void Repaint(string friendId)
        {
            // The displayed name comes from AbusedManager's GetName, given the friend's stored
            // name.
            SocialPlayerInfo playerData = InstanceBase<SocialModel>.Instance.GetFriendDataById(friendId);
            _friendId = friendId;
            AbusedManager.Abused abused = InstanceBase<AbusedManager>.Instance.GetAbused(friendId);

            _questionLabel.text = string.Format(ResourcesService.Translate(QuestionLocalizationKey), abused.GetName(playerData.Name));
        }

        private void Start()
        {
            // Clearing first leaves one handler per button.
            ClearEvents();

            _yesButton.onClick.AddListener(OnYesButtonClick);
            _noButton.onClick.AddListener(OnNoButtonClick);
        }

        private void OnDestroy()
        {
            ClearEvents();
        }

        private void ClearEvents()
        {
            _yesButton.onClick.RemoveListener(OnYesButtonClick);
            _noButton.onClick.RemoveListener(OnNoButtonClick);
        }

        private void OnYesButtonClick()
        {
            // Uses the id stored by the last Repaint.
            InstanceBase<MultiplayerController>.Instance.RemoveFriend(_friendId);

            Close();
        }

        private void OnNoButtonClick()
        {
            Close();
        }
    }
}
