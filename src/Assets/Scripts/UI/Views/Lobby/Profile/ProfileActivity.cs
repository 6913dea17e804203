/*
 * Shows the local player's profile, and optionally an opponent's, as rows of an infinite scroll
 * list. LoadData switches the state to "Loading" and starts a reusable TaskCoroutine running
 * CompleteLoading. That coroutine builds Player, waits until every user's info is ready, then
 * creates or refreshes the adapter before switching to "Content". SetOponent must be called before
 * loading to get the two-user layout, and Remove clears Opponent again.
 */
using System.Collections;
using System.Linq;
using Assets.Multiplayer;
using Assets.Scripts.Collections;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Profile;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Views.Shared;
using Extensions.Tasks;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Multiplayer.EventArguments;
using UI.Views.Lobby.Profile;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.UI.Views.Lobby.Profile
{
    public class ProfileActivity : Shared.BaseUIView
    {
        [SerializeField]
        private PopupView _copyToClipboardPanel;
        [SerializeField]
        private InfiniteScrollRect _scroll;

        global::UI.Views.Lobby.Profile.ProfileAdapter _adapter;

        [SerializeField]
        private MultiComponentState _state;

        private TaskCoroutine _completeLoadingTask;

        public ProfileUserInfo Player { get; private set; }

        public ProfileUserInfo Opponent { get; private set; }

        public void ClipboardPanelActivate()
        {
            _copyToClipboardPanel.SetText("PROFILE_COPY_TO_CLIPBOARD_TEXT");
            _copyToClipboardPanel.SetActive(true, 1000);
        }
    
        public void ClipboardPanelActivate(string message)
        {
            _copyToClipboardPanel.SetText(message);
            _copyToClipboardPanel.SetActive(true, 1000);
        }

        public void SetOponent(string id, string userName, Sprite avatar)
        {
            // Passing the local player's own id clears Opponent, so only the player's profile is
            // shown.
            if (id == PlayerDataStorage.PlayerId)
            {
                Opponent = null;
                return;
            }

            Opponent = new ProfileUserInfo(id);
            Opponent.SetAvatar(avatar);
            Opponent.GetMissingInfo();
        }

        public void SetOponent(string id, string userName)
        {
            if (id == PlayerDataStorage.PlayerId)
            {
                Opponent = null;
                return;
            }

            Opponent = new ProfileUserInfo(id);
            Opponent.GetMissingInfo();
        }

        protected override IEnumerator LoadData()
        {
            _state.Activate("Loading");

            if (_completeLoadingTask == null)
            {
                // The task is created once and restarted on every load.
                _completeLoadingTask = new TaskCoroutine(CompleteLoading);
            }

            _completeLoadingTask.Start();

            yield break;
        }

        private IEnumerator CompleteLoading()
        {
            Player = new ProfileUserInfo(PlayerDataStorage.PlayerId);
            Player.SetAvatar(PlayerDataStorage.AvatarImage);
            Player.GetMissingInfo();

            // The array holds one entry for the player alone, or two when an opponent is set.
            var users = new ProfileUserInfo[Opponent == null ? 1 : 2];
            users[0] = Player;

            if (Opponent != null)
            {
                users[1] = Opponent;
            }

            // Collection items are listed only on the player's own profile; with an opponent the
            // list is empty.
            var items = Opponent == null ? PlayerDataStorage.Collection.GetAllItems() : new List<CollectionItem>();

            // Polls one frame at a time until every user's info reports ready.
            while (users.Any(user => !user.IsUserInfoReady))
            {
                yield return null;
            }

            // The first load creates the adapter and attaches it; later loads reuse it and reload
            // the scroll.
            if (_adapter == null)
            {
                _adapter = new global::UI.Views.Lobby.Profile.ProfileAdapter(_scroll, global::Zentenex.Modules.ResourcesSystem.ResourcesSystem.GetPrefab, users, items);
                _scroll.SetAdapter(_adapter);
            }
            else
            {
                _adapter.UpdapteData(users, items);
                _scroll.Reload();
            }

            _scroll.SetActive(true);

            _state.Activate("Content");
        }

        public override IEnumerator Remove()
        {
            // Stopping the task keeps a pending load from switching to "Content" after removal.
            if (_completeLoadingTask != null)
            {
                _completeLoadingTask.Stop();
            }

            // Clearing Opponent makes the next open show only the player unless SetOponent is
            // called again.
            Opponent = null;
            yield return base.Remove();
            // The scroll is hidden only after the base removal has finished.
            _scroll.SetActive(false);
        }

        public void OnCloseButtonClicked()
        {
            Close();
        }
    }
}
