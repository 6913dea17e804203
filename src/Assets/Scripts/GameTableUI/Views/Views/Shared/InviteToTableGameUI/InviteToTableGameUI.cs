/*
 * Drives the table's invite panel from two sources: the game state binding of TableUISystem and
 * the social model messages in RepaintMessages. OnShow subscribes to both, and OnHideOrRemove
 * unsubscribes and hides the panel. The _isShown flag turns a repeated call of either into a
 * no-op, so listeners are never added twice or removed without having been added. Every notice
 * leads to a full Repaint, which checks CanInvite, filters the social model's friends and hands
 * them to a scroll adapter that is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Social;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.GameTable;
using GameTableUI.Systems;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI
{
    /// <summary>
    /// Panel of the online table that lists the friends who can be invited while seats are free,
    /// with the state of each invite. The creator of a private table can also open it to everyone.
    /// </summary>
    public class InviteToTableGameUI : MonoBehaviour
    {
        /// <summary>
        /// Localization key of the header text that goes to the adapter; it is translated again on
        /// each Repaint.
        /// </summary>
        private const string BlockNameLocalizationKey = "FRIENDS_BLOCK_BY_ONLINE_NAME";

        /// <summary>
        /// Social model messages after which the friend list or the invite states may differ; each
        /// one causes a full Repaint.
        /// </summary>
        private static readonly string[] RepaintMessages =
        {
            "GetSocialInfo", "PlayerStatus", "RoomInviteResult", "RoomInviteCB", "RoomInvitesStatus", "MakeRoomPublic"
        };

        /// <summary>
        /// Set by the lobby when the player creates a table, true when it was created private.
        /// </summary>
        public static bool IsPrivateRoomCreator { get; set; }

        /// <summary>
        /// Scene references. The panel, the empty marker and the button are checked for null before
        /// use; the scroll is not.
        /// </summary>
        [SerializeField] private GameObject _panel;
        [SerializeField] private InfiniteScrollRect _scroll;
        [SerializeField] private GameObject _emptyObj;
        [SerializeField] private Button _makePublicButton;

        /// <summary>
        /// Created by the first Repaint that passes CanInvite and kept for the life of this
        /// component.
        /// </summary>
        private InviteToTableScrollAdapter _adapter;
        private bool _isShown;
        /// <summary>
        /// The last state received from the game state binding; CanInvite only lets the panel show
        /// while it is WaitingOtherPlayers.
        /// </summary>
        private UIGameState _gameState;

        public void OnShow()
        {
            if (_isShown)
                return;
            _isShown = true;

            if (_makePublicButton != null)
            {
                _makePublicButton.interactable = true;
                // Re-enabling here undoes the lock set by an earlier make-public click. The
                // _isShown guard above keeps a second OnShow from adding the listener twice.
                _makePublicButton.onClick.AddListener(OnMakePublicButtonClick);
            }

            // Callbacks are registered only if the social model exists at this moment; a model
            // created later is not heard until the next OnShow.
            if (InstanceBase<SocialModel>.IsInitialized)
            {
                foreach (var message in RepaintMessages)
                    SocialModel.Instance.AddCallback(message, OnSocialDataChanged);
            }

            TableUISystem.Instance.GameState.Bind(OnGameStateChanged);
        }

        public void OnHideOrRemove()
        {
            if (!_isShown)
                return;
            _isShown = false;

            if (_makePublicButton != null)
                _makePublicButton.onClick.RemoveListener(OnMakePublicButtonClick);

            if (InstanceBase<SocialModel>.IsInitialized)
            {
                foreach (var message in RepaintMessages)
                    SocialModel.Instance.RemoveCallback(message, OnSocialDataChanged);
            }

            // Checked for null here but not in OnShow, so hiding does not depend on the table UI
            // system still existing.
            if (TableUISystem.Instance != null)
                TableUISystem.Instance.GameState.DetachAction(OnGameStateChanged);

            // Hidden directly, because no Repaint can run once the listeners above are gone.
            SetPanelVisible(false);
        }

        private void OnGameStateChanged(UIGameState state)
        {
            _gameState = state;
            Repaint();
        }

        private void OnSocialDataChanged(EventArgs args)
        {
            Repaint();
        }

        /// <summary>
        /// Invites make sense only at an online table that still waits for players.
        /// </summary>
        private bool CanInvite(out Room room)
        {
            room = PlayerDataStorage.CurrentRoom;
            // The seat check, for example, allows invites with PlayersExpected 4 and 3 players
            // seated (3 < 4), but not with 4 seated. A null player list counts as an empty table.
            return _isShown
                   && GameLogicSelector.GameMode == GameModeType.Multiplayer
                   && _gameState == UIGameState.WaitingOtherPlayers
                   && room != null
                   && InstanceBase<SocialModel>.IsInitialized
                   && (room.Players == null || room.Players.Count < room.PlayersExpected);
        }

        private void Repaint()
        {
            Room room;
            if (!CanInvite(out room))
            {
                SetPanelVisible(false);
                return;
            }

            SetPanelVisible(true);

            if (_makePublicButton != null)
                _makePublicButton.gameObject.SetActive(IsPrivateRoomCreator && room.IsPrivate);

            // Ids of seated players, so friends already at this table are left out of the list.
            var seated = new HashSet<string>();
            if (room.Players != null)
            {
                foreach (var player in room.Players)
                    seated.Add(player.Id);
            }

            // Online friends who are not playing elsewhere and not at this table already.
            List<SocialPlayerInfo> friends = SocialModel.Instance.Friends
                .Where(friend => friend.IsOnline && !friend.IsInGame && !seated.Contains(friend.PlayerId))
                .ToList();

            // When no friend qualifies, the empty marker is shown, while the adapter still draws
            // its header row.
            if (_emptyObj != null)
                _emptyObj.SetActive(friends.Count == 0);

            if (_adapter == null)
            {
                _adapter = new InviteToTableScrollAdapter(_scroll, ResourcesSystem.GetPrefab);
                _scroll.SetAdapter(_adapter);
            }

            // A new list is passed on every Repaint, and the adapter redraws all of its rows from
            // it.
            _adapter.Repaint(ResourcesService.Translate(BlockNameLocalizationKey), friends);
        }

        private void SetPanelVisible(bool isVisible)
        {
            // SetActive is called only when the state differs, so frequent Repaints do not toggle
            // the panel needlessly.
            if (_panel != null && _panel.activeSelf != isVisible)
                _panel.SetActive(isVisible);
        }

        /// <summary>
        /// Opens the private table to everyone; the server's MakeRoomPublic answer updates the room.
        /// </summary>
        private void OnMakePublicButtonClick()
        {
            var room = PlayerDataStorage.CurrentRoom;
            if (room == null || !room.IsPrivate || !InstanceBase<MultiplayerController>.IsInitialized)
                return;

            // Locked before the request so repeated clicks do not send it again; only OnShow
            // unlocks it.
            if (_makePublicButton != null)
                _makePublicButton.interactable = false;
            MultiplayerController.Instance.MakeRoomPublic(room.Id);
        }
    }
}
