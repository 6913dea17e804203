/*
 * Lobby ladder screen that lists user groups in an infinite scroll. Loading subscribes to ladder
 * state updates, binds the adapter once, draws any cached state at once and then requests the
 * leaderboard. Every state update replaces the adapter's data and redraws. Removal unsubscribes
 * before the view is torn down.
 */
using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.UI.Views.Shared;

using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Architecture.BaseClasses;

using Services.Ladder;

using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Ladder
{
    using global::UI.Views.Lobby.Ladder;

    public class LadderActivity : BaseUIView
    {
        [SerializeField]
        private InfiniteScrollRect _scroll;

        private LadderRaitingAdapter _adapter;

        public void OnCloseButtonClicked()
        {
            Close();
        }

        protected override IEnumerator LoadData()
        {
            // Unsubscribing first keeps a single handler when LoadData runs more than once.
            LadderManager.Instance.LadderStateUpdated -= OnLadderStateUpdated;
            LadderManager.Instance.LadderStateUpdated += OnLadderStateUpdated;

            if(_adapter == null)
            {
                _adapter = new LadderRaitingAdapter(_scroll, ResourcesSystem.GetPrefab);
                _scroll.SetAdapter(_adapter);
            }

            _scroll.SetActive(true);

            if (LadderManager.Instance.CurrenLadderState != null)
            {
                OnLadderStateUpdated(LadderManager.Instance.CurrenLadderState);
            }

            LadderManager.Instance.GetLadderLeaderboard();

            yield break;
        }

        public override IEnumerator Remove()
        {
            LadderManager.Instance.LadderStateUpdated -= OnLadderStateUpdated;
            yield return base.Remove();
            _scroll.SetActive(false);
        }

        private void OnLadderStateUpdated(LadderState ladderState)
        {
            if(ladderState == null)
            {
                return;
            }

            Debug.Log("Users: " + ladderState.AllUsersCount);

            // The adapter's own list is cleared and refilled in place, so a state with null Groups
            // shows an empty list.
            List<UsersGroup> data = _adapter.GetData();
            data.Clear();

            if (ladderState.Groups != null)
            {
                data.AddRange(ladderState.Groups);
            }

            _adapter.Notify(BaseScrollNotify.RedrawAndClear, typeof(BaseScrollNotify));
        }
    }
}
