/*
 * View holder that ties the league controller to its own enabled state, so hiding the holder also
 * stops the controller's tip animation. Both button clicks are forwarded to the UnityEvent passed
 * to SetData.
 */
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Lobby.SelectTabelActivityV2
{
    internal class LobbyLeaguesHolderV2 : ViewHolder
    {
        private UnityEvent _onCreateTable;

        [SerializeField]
        private LobbyLeaguesControllerV2 _leagueController;

        public LobbyLeaguesControllerV2 LeagueController => _leagueController;

        private void OnEnable()
        {
            _leagueController.enabled = true;
        }

        private void OnDisable()
        {
            _leagueController.enabled = false;
        }

        public void CreateTableButtonClick()
        {
            _onCreateTable?.Invoke();
        }

        public void QuickGameButtonClick()
        {
            _onCreateTable?.Invoke();
        }

        public void SetData(UnityEvent onCreateTable)
        {
            _onCreateTable = onCreateTable;

            // A new event also reopens league switching on the controller.
            if (LeagueController != null)
                LeagueController.LockChangeLeague(false);
        }
    }
}
