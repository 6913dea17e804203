/*
 * Drives the lobby's banner tile: it shows the free-chips amount and league icon, plus a countdown
 * while the Banner timer runs, and a click opens the shop activity. With "AdvChipsValues" in the
 * server config, UpdateLayout picks the amount and icon for the current league; it runs on Start,
 * OnEnable and each ladder state update. Otherwise Start shows the first "FreeAdvChips" amount,
 * without the "+ " prefix. Timer ticks show and fill the countdown, a stop hides it, and OnDestroy
 * drops both subscriptions.
 */
using Assets.Scripts.Config;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Timers;
using Assets.Scripts.UI.Views.Lobby.Activity;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Services.Ladder;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Banner
{
	internal class LobbyBannerView : View<ModelView>, IOfferTimerSubscriber
	{

		[BindProperty(typeof(TextMeshProUGUI), "ChipsText", "text", "", true)]
		protected string ChipsText
		{
			get
			{
				return GetPropertyValue<string>(() => ChipsText);
			}
			set
			{
				OnPropertyChanged(() => ChipsText, value);
			}
		}

		[BindProperty(typeof(TextMeshProUGUI), "TimerText", "text", "", true)]
		protected string TimerText
		{
			get
			{
				return GetPropertyValue<string>(() => TimerText);
			}
			set
			{
				OnPropertyChanged(() => TimerText, value);
			}
		}

		[BindProperty(typeof(Transform), "Timer", "transform", "", true)]
		protected Transform Timer
		{
			get
			{
				return GetPropertyValue<Transform>(() => Timer);
			}
			set
			{
				OnPropertyChanged(() => Timer, value);
			}
		}
		/// <summary>
		/// Bound to the onClick of the "Button" child; the click opens the shop rather than playing
		/// an ad.
		/// </summary>
		[BindAction(typeof(Button), typeof(UnityEngine.Events.UnityAction), "Button", "onClick", "", true)]
		public virtual void Click()
		{
			LobbyShowViewHandler.ShowShopActivity(null);
		}
		public override void Start()
		{
			base.Start();
			TimersManager.Instance.AddSubscribtion(Timers.TimerType.Banner, this);
			// The countdown object is shown only while time remains; the text is filled in the
			// same case.
			Timer.gameObject.SetActive(TimersManager.Instance.GetTimerTimeLeft(Timers.TimerType.Banner) > 0L);
			if (TimersManager.Instance.GetTimerTimeLeft(Timers.TimerType.Banner) > 0L)
			{
				TimerText = TimersManager.Instance.GetTimerFormattedTimeLeft(Timers.TimerType.Banner);
			}
			if (ConfigManager.Instance.ServerConfigs.ContainsKey("AdvChipsValues"))
			{
				UpdateLayout();
			}
			else
			{
				JToken jtoken = ConfigManager.Instance.ServerConfigs["FreeAdvChips"][0];
				if (jtoken["amount"] != null)
				{
					ChipsText = jtoken["amount"].ToString();
				}
			}
			// Ladder updates can change the league, so the amount and icon are refreshed; removed
			// in OnDestroy.
			LadderManager.Instance.LadderStateUpdated += this.OnLadderStateUpdated;
		}
		private void OnLadderStateUpdated(LadderState obj)
		{
			UpdateLayout();
		}
		public void OnEnable()
		{
			// Refreshes on each enable, so a league change made while the tile was hidden shows
			// up.
			UpdateLayout();
		}
		public void UpdateLayout()
		{
			// Does nothing without "AdvChipsValues", which leaves the "FreeAdvChips" text set in
			// Start.
			if (ConfigManager.Instance.ServerConfigs.ContainsKey("AdvChipsValues"))
			{
				JArray jarray = ConfigManager.Instance.ServerConfigs["AdvChipsValues"];
				ChipsText = "+ " + BigNumberToShortString.GetCompleteFormattedString(jarray[PlayerDataStorage.CurrentLeagueIndex].ToString());
				LadderManager.Instance.SetLeagueIcon(PlayerDataStorage.CurrentLeagueIndex, _iconLeague);
			}
		}
		public void OnDestroy()
		{
			if (TimersManager.IsInitialized)
			{
				TimersManager.Instance.RemoveSubscription(Timers.TimerType.Banner, this);
			}
			if (LadderManager.IsInitialized)
			{
				LadderManager.Instance.LadderStateUpdated -= this.OnLadderStateUpdated;
			}
		}
		public void OfferTimerElapsed(Timers.TimerType timerKey, string time)
		{
			// A tick after a stop shows the countdown again, e.g. when the timer is restarted.
			if (!Timer.gameObject.activeInHierarchy)
			{
				Timer.gameObject.SetActive(true);
			}
			TimerText = time;
		}
		public void OfferTimerStopped(Timers.TimerType timerKey)
		{
			Timer.gameObject.SetActive(false);
		}
		[SerializeField]
		private Image _iconLeague;
	}
}
