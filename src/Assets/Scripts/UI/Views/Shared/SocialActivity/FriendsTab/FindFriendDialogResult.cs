/*
 * Shows the outcome of a friend search as one of three panels: a loading indicator, a no-results
 * message, or the found player's avatar. Repaint makes the block visible and switches the panels.
 */
using Assets.Multiplayer.Social;
using Assets.Scripts.Logs;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab
{
    public class FindFriendDialogResult : HideableView
    {
        [SerializeField] private GameObject _loadingObj;
        [SerializeField] private GameObject _noResultsObj;
        [SerializeField] private GameObject _avatarObj;

        [SerializeField] private SocialFriendAvatar _avatar;

        public enum State
        {
            Loading,
            NoResults,
            PlayerFound
        }

        /// <summary>
        /// Exactly one of the three panels ends up active. For PlayerFound with null info, the
        /// avatar panel is shown but left unrepainted, and a remote log message is sent instead.
        /// </summary>
        public void Repaint(State state, SocialPlayerInfo playerInfo = null)
        {
            Show();

            _loadingObj.SetActive(state == State.Loading);
            _noResultsObj.SetActive(state == State.NoResults);
            _avatarObj.SetActive(state == State.PlayerFound);

            if (state == State.PlayerFound)
            {
                if (playerInfo != null)
                {
                    _avatar.Repaint(playerInfo, false);
                }
                else
                {
                    RemoteLogger.Instance.LogMessage("social_find_friend_error", "Attempt to pass null into social friend avatar", null);
                }
            }
        }
    }
}
