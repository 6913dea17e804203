/*
 * Report panel for one player. SetData records the player's id, nickname and avatar URL and sets
 * up the two buttons from the player's stored AbusedManager entry. Each button click sends a
 * ticket through MultiplayerController and then records the report locally. On show, the panel
 * first expands the parent SizeFitter by its own height.
 */
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM;
using Assets.Multiplayer;

namespace Assets.Scripts.UI.Views.BadNickNameTiket {
    public class BadNicknameTiketView : BaseUIView {
        [SerializeField]
        private ButtonClick _incorrectNicknameButton;
        [SerializeField]
        private ButtonClick _incorrectAvatarButton;

        private string _id;
        private string _nickname;
        private string _avatarURL;

        public string Id => _id;

        public override IEnumerator Show() {
            this.ExpandParent();
            yield return base.Show();
        }

        public void SetData(string id, string nickname, string avatarURL) {
            _id = id;
            _nickname = nickname;
            _avatarURL = avatarURL;

            AbusedManager.Abused abused = AbusedManager.Instance.GetAbused(_id);

            // The avatar button is hidden when the player has no avatar URL.
            _incorrectAvatarButton.gameObject.SetActive(avatarURL != null);

            // A nickname that was already reported for this player can't be reported again.
            _incorrectNicknameButton.Interactable = abused.BadNickname != _nickname;
            // The stored URL is compared directly, without the 128x128 rewrite that IsAvatarBad
            // applies. The button also stays clickable while nothing is reported.
            _incorrectAvatarButton.Interactable = abused.BadAvatarURL != _avatarURL || abused.BadAvatarURL == null;
        }

        public void OnIncorrectNicknameButtonClicked() {
            // The ticket is sent before the local entry changes; AbusedNickname then also raises
            // AbuseChanged.
            MultiplayerController.Instance.SendTiketBadNickname(Id);

            AbusedManager.Abused abused = AbusedManager.Instance.GetAbused(Id);
            abused.AbusedNickname(Id, _nickname);
        }

        public void OnIncorrectAvatarButtonClicked() {
            MultiplayerController.Instance.SendTiketBadAvatar(Id);

            AbusedManager.Abused abused = AbusedManager.Instance.GetAbused(Id);
            abused.AbusedAvatar(Id, _avatarURL);
        }
    }
}
