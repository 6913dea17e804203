/*
 * Fills one player's win rate, game count and league position from a ProfileUserInfo.
 */
using Assets.Multiplayer.Service;
using Assets.Scripts.Models.Profile;
using UnityEngine;
using UnityEngine.UI;


namespace UI.ProfileView.View
{
	public class StatisticsView : MonoBehaviour
	{
		[SerializeField]
		private Text _procentWinGamesLabel;
		[SerializeField]
		private Text _gameCount;

		[SerializeField]
		private PositionInRaiting _postionInRaiting;

		public void SetData(ProfileUserInfo user)
		{
			Statistics statistics = user.Statistics;

			// The division runs even for zero games, giving NaN or infinity without an exception,
			// but the label then falls back to "0%". Otherwise 2 wins of 3 games gives 66.666… and
			// shows "66.67%", and 5 of 10 shows "50%".
			var procentWinGames = (float)statistics.Wins / (float)statistics.Games * 100f;
			_procentWinGamesLabel.text = statistics.Games != 0 ? procentWinGames.ToString("0.##") + "%" : "0%";
			_gameCount.text = statistics.Games.ToString();

			_postionInRaiting.SetData(user.League, user.LeagueRank);
		}
	}
}
