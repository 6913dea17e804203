/*
 * Avatar view for a game-table seat that adds a role indicator, a turn timer, a league icon and a
 * profile button. Role and time calls are forwarded to the timer component, and the profile button
 * opens the player's own profile activity.
 */
using Assets.Scripts.LobbyUI.Header;
using Assets.Scripts.UI.Views.Lobby.Header;
using Assets.Scripts.UI.Views.Shared;
using model;
using Zentenex.Architecture.BaseClasses;
using Services.Ladder;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Activities.GameActivity
{
	class TableAvatarView : AvatarView
	{
		[Header("Роль")]
		[SerializeField] RoleIndicatorComponent _roleIndicator;
		[SerializeField] TimerComponent _timer;

		[Header("Служебные компоненты")]
		[SerializeField] Button _profileButton;
		[SerializeField] Image _leagueIcon;

		public override void Start()
		{
			// Removing the listener before adding it keeps a single registration even if Start
			// runs more than once.
			_profileButton.onClick.RemoveListener(OpenPlayerProfile);
			_profileButton.onClick.AddListener(OpenPlayerProfile);
		}

		private void OnDestroy()
		{
			_profileButton.onClick.RemoveListener(OpenPlayerProfile);
		}

		public void InitTimer(double time)
		{
			_timer.Init(time);
		}

		public void SetLeagueIcon(string league)
		{
			// Looking up and assigning the icon is left to the LadderManager singleton.
			InstanceBase<LadderManager>.Instance.SetLeagueIcon(league, _leagueIcon);
		}

		public void TimerSetActive(bool state)
		{
			_timer.gameObject.SetActive(state);
		}

		private void OpenPlayerProfile()
		{
			ShowViewHandler.ShowOwnProfileActivity();
		}

		public void UpdateRole(string role)
		{
			_roleIndicator.UpdateRole(role);
			// Each role update goes to both the indicator and the timer.
			_timer.UpdateRole(role);
		}

		public void UpdateTime(double time)
		{
			_timer.UpdateTime(time);
		}

		public double GetCurrentTime(double timeLeft, out bool isTimeChanged)
		{
			return _timer.GetCurrentTime(timeLeft, out isTimeChanged);
		}

		public void Reset()
		{
			_timer.Reset();
		}
	}
}
