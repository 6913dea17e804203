/*
 * Runs the rewarded-ad free-chips banner: on Start it builds the tips text and chip label from
 * server config, then shows either the take button or a countdown, based on the Banner timer.
 * Clicking take plays a rewarded video. A finished view waits for authorization, asks LobbyManager
 * to activate the chips and, once the reply event arrives, re-registers a local reminder for when
 * the timer runs out. TimersManager pushes ticks and stops through IOfferTimerSubscriber, and an
 * ad error stops the timer and brings back the button. The tips block's height follows the tips
 * text through a dirty-layout callback held between OnEnable and OnDisable.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Assets.Multiplayer;
using Assets.Scripts.Advertisements;
using Assets.Scripts.Timers;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Assets.Scripts.Config;
using Assets.Scripts.Extensions;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Services.Ladder;
using Services.LocalNotifications;
using Services.LocalNotifications.Notifications;
using UI.Extensions.UIAnimateEffects.Effects;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Banner
{
	internal class BannerView : View<ModelView>, IOfferTimerSubscriber
	{
		protected GameObject TakeButton
		{
			get
			{
				return this._takeButton;
			}
		}
		protected GameObject TimerPanel
		{
			get
			{
				return this._timerPanel;
			}
		}

		/// <summary>
		/// The setter raises a change so the binding copies the value into the text of the
		/// "ChipsText" Text child.
		/// </summary>
		[BindProperty(typeof(Text), "ChipsText", "text", "", true)]
		protected string Chips
		{
			get
			{
				return GetPropertyValue<string>(() => Chips);
			}
			set
			{
				OnPropertyChanged(() => Chips, value);
			}
		}

		[BindProperty(typeof(Text), "TimerText", "text", "", true)]
		protected string Timer
		{
			get
			{
				return GetPropertyValue<string>(() => Timer);
			}
			set
			{
				OnPropertyChanged(() => Timer, value);
			}
		}
		public override void Start()
		{
			// None matches neither Take nor Wait, so the SwitchState call at the end of Start is
			// not skipped by its same-state check.
			_state = BannerView.State.None;
			TimersManager.Instance.AddSubscribtion(Timers.TimerType.Banner, this);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(ResourcesService.Translate("NOT_CHIPS_ACTIVITY_GET_CHIPS_TIPS"));
			stringBuilder.Append('\n');
			string arg = ResourcesService.Translate("NOT_CHIPS_ACTIVITY_GET_CHIPS_TIPS_LINE");
			// Two config shapes are read: "AdvChipsValues" is an array with one chip amount per
			// league, and "FreeAdvChips" holds a single entry whose "amount" applies to all.
			if (ConfigManager.Instance.ServerConfigs.ContainsKey("AdvChipsValues"))
			{
				JArray jarray = ConfigManager.Instance.ServerConfigs["AdvChipsValues"];
				LadderManager instance = LadderManager.Instance;
				// If the current league index gives no league, the icon falls back to the league
				// at index 0.
				string league = instance.GetLeagueByIndex(PlayerDataStorage.CurrentLeagueIndex) ?? instance.GetLeagueByIndex(0);
				instance.SetLeagueIcon(league, this._icon);
				for (int i = 0; i < jarray.Count; i++)
				{
					// Each row is formatted with its 1-based position and the chip value, so the
					// entry at index 0 fills the first placeholder with 1.
					stringBuilder.Append(string.Format(arg, i + 1, jarray[i]));
					stringBuilder.Append('\n');
				}
				// The label reads the array directly at CurrentLeagueIndex, not the fallback
				// league, so that index has to lie inside the array.
				Chips = "+ " + BigNumberToShortString.GetCompleteFormattedString(jarray[PlayerDataStorage.CurrentLeagueIndex].ToString());
			}
			else
			{
				JToken jtoken = ConfigManager.Instance.ServerConfigs["FreeAdvChips"][0];
				// Without an "amount", the chip label stays unset and the tips hold only the
				// header line.
				if (jtoken["amount"] != null)
				{
					Chips = "+ " + jtoken["amount"];
					stringBuilder.Append(string.Format(arg, 1, jtoken["amount"]));
					stringBuilder.Append('\n');
				}
			}
			this._tips.text = stringBuilder.ToString();
			this._tips.CalculateLayoutInputVertical();
			Timer = TimersManager.Instance.GetTimerFormattedTimeLeft(Timers.TimerType.Banner);
			// Any time left means Wait (countdown shown); zero or less means Take (button shown).
			this.SwitchState((TimersManager.Instance.GetTimerTimeLeft(Timers.TimerType.Banner) > 0L) ? BannerView.State.Wait : BannerView.State.Take);
			MultiplayerModel.Instance.AddCallback("AdError", new Action<EventArgs>(this.OnAdErrorOccurred), false);
		}
		private void OnEnable()
		{
			// Equals(null) uses Unity's object equality, so a destroyed view or text counts as
			// null here.
			if (this.Equals(null) || this._tips.Equals(null))
			{
				return;
			}
			this._tips.RegisterDirtyLayoutCallback(new UnityAction(this.UpdateSizeTipsBlock));
		}
		private void OnDisable()
		{
			if (this.Equals(null) || this._tips.Equals(null))
			{
				return;
			}
			// A new delegate for the same method on the same instance compares equal, so this
			// removes the one added in OnEnable.
			this._tips.UnregisterDirtyLayoutCallback(new UnityAction(this.UpdateSizeTipsBlock));
		}
		private void UpdateSizeTipsBlock()
		{
			if (this.Equals(null))
			{
				return;
			}
			// Only the height changes: preferred text height plus 70, so text needing 200 gives a
			// block 270 high, with the width kept.
			this._tipsBlock.sizeDelta = new Vector2(this._tipsBlock.sizeDelta.x, this._tips.preferredHeight + 70f);
		}
		public void ShowTips()
		{
			// The VisibleController is created on the first call; each call then toggles the
			// block.
			if (this._tipsVisible == null)
			{
				this._tipsVisible = VisibleController.Create(this._tipsBlock, 0.3f, true, null);
			}
			this._tipsVisible.Toogle();
		}
		private void OnAdErrorOccurred(EventArgs args)
		{
			// On an ad error the button returns and the Banner timer is stopped, so no countdown
			// stays running.
			this.SwitchState(BannerView.State.Take);
			TimersManager.Instance.StopTimer(Timers.TimerType.Banner);
		}
		public void OnDestroy()
		{
			// The IsInitialized checks keep teardown from reaching managers that are not set up.
			if (TimersManager.IsInitialized)
			{
				TimersManager.Instance.RemoveSubscription(Timers.TimerType.Banner, this);
			}
			if (MultiplayerModel.IsInitialized)
			{
				MultiplayerModel.Instance.RemoveCallback("AdError", null);
			}
		}
		public void OnTakeButtonClicked()
		{
			AnalyticsManager.Instance.SendAdEvent("Banner", AnalyticsManager.AdEvent.WatchAdBegin);
			AdsManager.Show(AdsTypes.RewardedVideo, new Action<ShowResult>(this.AdvWatchCallback));
		}
		private void AdvWatchCallback(ShowResult showResult)
		{
			// Only a finished view grants chips; any other result returns without changing state.
			if (showResult != ShowResult.Finished)
			{
				return;
			}
			AnalyticsManager.Instance.SendAdEvent("Banner", AnalyticsManager.AdEvent.WatchAdFinished);
			base.StartCoroutine(this.WaitAuthorization());
		}
		private IEnumerator WaitAuthorization()
		{
			// Polls once per frame until AuthManager exists and reports authorization.
			while (!AuthManager.IsInitialized || !AuthManager.Instance.IsAuthorized)
			{
				yield return null;
			}
			// The reminder is registered once the server's answer has reset the cooldown.
			Action onChipsActivated = null;
			// The local variable is declared first so the delegate can refer to itself and
			// unsubscribe, which makes it run for one reply only.
			onChipsActivated = delegate()
			{
				LobbyManager.Instance.FreeAdvChipsInfoObtained -= onChipsActivated;
				LocalNotificationsManager.Execute(delegate()
				{
					LocalNotificationsManager.Instance.UnregisterNotification("BannerFreeChipsNotification");
					// The old reminder is removed first so one stays under this id; it fires at
					// UTC now plus the Banner timer's remaining milliseconds, e.g. 3,600,000 left
					// gives one hour from now.
					LocalNotificationsManager.Instance.RegisterNotification(new BannerNotification("BannerFreeChipsNotification", DateTime.UtcNow.AddMilliseconds((double)TimersManager.Instance.GetTimerTimeLeft(Timers.TimerType.Banner))));
				});
			};
			LobbyManager.Instance.FreeAdvChipsInfoObtained += onChipsActivated;
			// The request is sent after subscribing, so the reply event cannot come before the
			// handler is attached.
			LobbyManager.Instance.ActivateFreeAdvChips();
			yield break;
		}
		private void SwitchState(BannerView.State state)
		{
			// Re-entering the current state or calling on a destroyed view does nothing.
			if (this._state == state || this.IsDestroy())
			{
				return;
			}
			this._state = state;
			switch (state)
			{
			case BannerView.State.Take:
				this.TakeButton.SetActive(true);
				this.TimerPanel.SetActive(false);
				return;
			case BannerView.State.Wait:
				this.TakeButton.SetActive(false);
				this.TimerPanel.SetActive(true);
				return;
			default:
				// None and any other value throw; None is only the starting value.
				throw new ArgumentOutOfRangeException("state", state, null);
			}
		}
		public void OfferTimerElapsed(Timers.TimerType timerKey, string time)
		{
			// The time arrives already formatted and goes straight into the bound label.
			this.Timer = time;
		}
		public void OfferTimerStopped(Timers.TimerType timerKey)
		{
			this.SwitchState(BannerView.State.Take);
		}
		private const string NotificationId = "BannerFreeChipsNotification";
		private BannerView.State _state;
		[SerializeField]
		[HideInInspector]
		[BindUnityObject("TakeButton")]
		private GameObject _takeButton;
		[SerializeField]
		[HideInInspector]
		[BindUnityObject("TimerPanel")]
		private GameObject _timerPanel;
		[SerializeField]
		private Image _icon;
		[SerializeField]
		private Text _tips;
		[SerializeField]
		private RectTransform _tipsBlock;
		private VisibleController _tipsVisible;

		private enum State
		{
			None,
			Take,
			Wait
		}
	}
}
