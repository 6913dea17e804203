using System.Collections;
using Assets.Multiplayer;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Views.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.DailyBonus
{
	/// <summary>
	/// Daily bonus screen: shows the player's bonus day and the days left to collect. Opened by the
	/// lobby when the server reports an active bonus, the take button collects the day's reward;
	/// opened from the header, it only shows the progress.
	/// </summary>
	public class DailyBonusActivity : BaseUIView
	{
		[SerializeField] private TextMeshProUGUI _dayLabel;
		[SerializeField] private TextMeshProUGUI _daysLeftLabel;
		[SerializeField] private Button _takeButton;

		/// <summary>
		/// Set by the lobby before showing when today's bonus is waiting to be taken.
		/// </summary>
		public bool NeedToShowDailyReward { get; set; }

		protected override IEnumerator LoadData()
		{
			if (_dayLabel != null)
			{
				_dayLabel.text = PlayerDataStorage.CurrentDailyBonusDay.ToString();
			}

			if (_daysLeftLabel != null)
			{
				_daysLeftLabel.text = PlayerDataStorage.DailyEndDays.ToString();
			}

			if (_takeButton != null)
			{
				_takeButton.interactable = NeedToShowDailyReward;
			}

			yield break;
		}

		/// <summary>
		/// Asks the server for the reward of the current bonus day; the reward comes back with the
		/// server's chips update. A second press before the screen closes sends nothing.
		/// </summary>
		public void OnTakeButtonClicked()
		{
			if (!NeedToShowDailyReward)
			{
				return;
			}

			NeedToShowDailyReward = false;
			if (_takeButton != null)
			{
				_takeButton.interactable = false;
			}

			MultiplayerController.Instance.ActivateDaily(PlayerDataStorage.CurrentDailyBonusDay);
			Close();
		}

		public void OnCloseButtonClicked()
		{
			Close();
		}

		public override IEnumerator Remove()
		{
			NeedToShowDailyReward = false;
			return base.Remove();
		}
	}
}
