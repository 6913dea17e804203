/*
 * Carries the result of a finished ladder season from a server notification to the lobby dialog.
 * LadderManager.Init registers a LadderNotification built with itself. The notification accepts
 * only "LadderReward" notifications that arrive in the lobby while no game is waiting to be
 * continued. It reads score, rank, reward and league from the JSON payload into a
 * LadderCompleteData and queues the completed-ladder dialog. It then stores the league's index and
 * clears the stored ladder rank.
 */
using Assets.Scripts.UI;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Ladder;
using Assets.Multiplayer.Service;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Services.ServerNotifications;
using Services.Rewards;

namespace Assets.Scripts.Services.Ladder
{
    /// <summary>
    /// Immutable bundle handed to the lobby dialog; the setters are private, so values are fixed by
    /// the constructor.
    /// </summary>
    public struct LadderCompleteData
    {
        public LadderCompleteData(long score, int rank, RewardObject reward, string leagueName) : this()
        {
            Score = score;
            Rank = rank;
            Rewards = reward;
            LeagueName = leagueName;
        }

        public long Score { get; private set; }
        public int Rank { get; private set; }
        public RewardObject Rewards { get; private set; }
        public string LeagueName { get; private set; }
    }
}

namespace Services.Ladder
{
    /// <summary>
    /// Класс обреабатывающий данные о выигрыше в лиге для вывода на экран информацию о выигрыше
    /// </summary>
    public sealed class LadderNotification : BaseNotification
    {
        /// <summary>
        /// The same value is used for validation and for matching incoming notification types.
        /// </summary>
        public const string Key = "LadderReward";

        private readonly LadderManager _ladderManager;

        public LadderNotification(LadderManager ladderManager)
        {
            _ladderManager = ladderManager;
        }

        public override string Id
        {
            get
            {
                return "LadderNotification";
            }
        }

        public override void Validate(ServerNotificationsManager service)
        {
            // Validation is done by the base class against Key.
            InternalValidate(service, Key);
        }

        public override bool OnNotificationRecived(ServerNotification notification)
        {
            // The notification is refused when a continuable game id is stored, when its type is
            // not Key, or when the lobby is not the current scene; nothing in PlayerDataStorage
            // changes in that case.
            if (!string.IsNullOrEmpty(PlayerDataStorage.ContinueGameId) || notification.Type != Key || !SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Lobby))
            {
                return false;
            }
            SyrinoLogger.Log("LadderNotification::OnNotificationRecived");
            SyrinoLogger.Log(System.Environment.StackTrace);
            var data = notification.Data;
            // The league name is read once and used both for the dialog and for the index lookup
            // below.
            var league = data["league"].ToString();
            ShowLadderCompleteActivity(notification.Id,
                                       new LadderCompleteData(data["score"].ToLong(),
                                                              data["rank"].ToInt(),
                                                              new RewardObject((JObject)data["reward"]),
                                                              league));
            // The index stays -1 when no manager was supplied; GetLeagueIndex also returns -1 for
            // an unknown league name.
            var index = -1;
            if (_ladderManager != null)
            {
                index = _ladderManager.GetLeagueIndex(league);
            }

            PlayerDataStorage.CurrentLeagueIndex = index;
            // The rank is cleared because the season the rank belonged to has ended.
            PlayerDataStorage.LadderRank = 0;
            return true;
        }
        private void ShowLadderCompleteActivity(string id, LadderCompleteData data)
        {
            LobbyManager.Execute(() =>
                                  {
                                      // The notification id goes to the dialog together with the
                                      // season data.
                                      LobbyManager.Instance.ShowLadderCompletedDialog(id, data);
                                  });
        }
    }
}
