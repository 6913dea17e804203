/*
 * Shop row that grants free chips for watching a rewarded video. It runs a state machine of None,
 * Take, Wait and Hold, and each new state's name is forwarded to a CustomEventHelper as a custom
 * event. The state follows the banner timer from TimersManager (through UpdateState and the
 * IOfferTimerSubscriber callbacks), ad errors reported by MultiplayerModel, the ad's show result
 * and the lobby's free-chips info event. A finished ad lowers
 * PlayerDataStorage.AdvViewsWithoutTimeout and, once the player is authorized, asks LobbyManager
 * to activate the chips. The info event then schedules a local notification for when the timer
 * ends.
 */
using System;
using System.Collections;
using System.Text;
using Assets.Multiplayer;
using Assets.Multiplayer.Service;
using Assets.Scripts.Advertisements;
using Assets.Scripts.Config;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Timers;
using Extensions;
using Extensions.Tasks.Manager;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Services.Ladder;
using Services.LocalNotifications;
using Services.LocalNotifications.Notifications;
using TMPro;
using UI.Extensions.UIAnimateEffects.Effects;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Shop
{
	public class AdShopHolder : ViewHolder, IOfferTimerSubscriber
	{
		private const string NotificationId = "BannerFreeChipsNotification";

		/// <summary>
		/// Reset to None in OnDisable so that the next UpdateState always raises a custom event,
		/// since SwitchState ignores repeats.
		/// </summary>
		[NonSerialized] private State _state;

		[SerializeField] private TextMeshProUGUI _chipsCount;
		[SerializeField] private TextMeshProUGUI _timer;
		[SerializeField] private Image _league;
		[SerializeField] private CustomEventHelper _stateHelper;

		// tips
		[SerializeField] private RectTransform _tipsBlock;
		[SerializeField] private Text _tips;
		private VisibleController _tipsVisible;

		private enum State
		{
			None,
			Take,
			Wait,
			Hold
		}

		private void Start()
		{
			// Builds the tips text: a heading, then one formatted line per AdvChipsValues entry
			// with a 1-based index and the value. With two entries a and b, it reads heading,
			// line(1, a), line(2, b) on separate lines.
			var sb = new StringBuilder();
			sb.Append(ResourcesService.Translate("NOT_CHIPS_ACTIVITY_GET_CHIPS_TIPS"));
			sb.Append('\n');
			string line = ResourcesService.Translate("NOT_CHIPS_ACTIVITY_GET_CHIPS_TIPS_LINE");
			if (InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("AdvChipsValues"))
			{
				JArray arr = InstanceBase<ConfigManager>.Instance.ServerConfigs["AdvChipsValues"];
				for (int index = 0; index < arr.Count; index++)
                {	
                    sb.Append(string.Format(line, index + 1, arr[index]));
                    sb.Append('\n');
                }
                if (arr.Count > 0)
                {
                    // Drops the newline after the last line; this is skipped for an empty array so
                    // the heading's own newline stays.
                    sb.Length--;
                }
			}

			if (_tips != null)
			{
				_tips.text = sb.ToString();
				_tips.CalculateLayoutInputVertical();
            }
            else
            {
                Debug.LogError("Tips not found", gameObject);
            }
		}

		private void UpdateState()
		{
			// Take or Hold if the timer isn't running, otherwise Wait
			if (InstanceBase<TimersManager>.Instance.GetTimerTimeLeft(TimerType.Banner) <= 0)
			{
				// A negative count of remaining views holds the offer; zero or more lets it be
				// taken.
				SwitchState(PlayerDataStorage.AdvViewsWithoutTimeout >= 0 ? State.Take : State.Hold);
			}
			else
			{
				SwitchState(State.Wait);
			}

			// Show timer text
			if (_state == State.Wait)
			{
				_timer.text = InstanceBase<TimersManager>.Instance.GetTimerFormattedTimeLeft(TimerType.Banner);
			}
		}

		private void OnAdErrorOccurred(EventArgs args)
		{
			SwitchState(State.Take);
			InstanceBase<TimersManager>.Instance.StopTimer(TimerType.Banner);
		}

		public void Init()
		{
			LadderManager ladderManager = InstanceBase<LadderManager>.Instance;
			// Falls back to league 0 for the icon when the current index yields no league.
			string currentLeague = ladderManager.GetLeagueByIndex(PlayerDataStorage.CurrentLeagueIndex) ??
			                       ladderManager.GetLeagueByIndex(0);
			ladderManager.SetLeagueIcon(currentLeague, _league);

			JArray currentLeagueConfig = InstanceBase<ConfigManager>.Instance.ServerConfigs["AdvChipsValues"];
			string chipsForWatch = currentLeagueConfig[PlayerDataStorage.CurrentLeagueIndex].ToFastString();
			if (long.TryParse(chipsForWatch, out long chips))
			{
				// Numeric values get group separators, for example 25000 shown as "25,000" under a
				// format that uses commas; anything unparsable is shown raw.
				_chipsCount.text = chips.ToString("N0", IAPHelper.PriceFormat);
			}
			else
			{
				_chipsCount.text = chipsForWatch;
			}
		}

		private void OnEnable()
		{
			// The state is evaluated before subscribing, so the row is correct on enable even
			// before any timer callback arrives.
			UpdateState();
			InstanceBase<MultiplayerModel>.Instance.AddCallback("AdError", OnAdErrorOccurred);
			InstanceBase<TimersManager>.Execute(instance => instance.AddSubscribtion(TimerType.Banner, this));
			InstanceBase<LobbyManager>.Execute(instance => { instance.FreeAdvChipsInfoObtained += OnFreeAdvChipsInfoObtained; });
		}

		private void OnDisable()
		{
			if (InstanceBase<MultiplayerModel>.IsInitialized)
			{
				InstanceBase<MultiplayerModel>.Instance.RemoveCallback("AdError", OnAdErrorOccurred);
			}

			if (InstanceBase<TimersManager>.IsInitialized)
			{
				InstanceBase<TimersManager>.Instance.RemoveSubscription(TimerType.Banner, this);
			}

			if (InstanceBase<LobbyManager>.IsInitialized)
			{
				InstanceBase<LobbyManager>.Instance.FreeAdvChipsInfoObtained -= OnFreeAdvChipsInfoObtained;
			}

			_state = State.None;
		}

		public void TakeNow()
		{
			// Hold blocks a second take while the ad runs; a Skipped or Failed result returns the
			// row to Take.
			SwitchState(State.Hold);
			InstanceBase<AnalyticsManager>.Instance.SendAdEvent("Banner", AnalyticsManager.AdEvent.WatchAdBegin);
			AdsManager.Show(AdsTypes.RewardedVideo, AdvWatchCallback);
		}

		private void AdvWatchCallback(ShowResult showResult)
		{
			switch (showResult)
			{
				case ShowResult.Finished:
				{
					InstanceBase<AnalyticsManager>.Instance.SendAdEvent("Banner", AnalyticsManager.AdEvent.WatchAdFinished);
					// No state change happens here, so the row stays in Hold until a timer
					// callback, an ad error or the free-chips info event moves it.
					PlayerDataStorage.AdvViewsWithoutTimeout--;
					TaskManager.StartTask(WaitAuthorization());
					break;
				}
				case ShowResult.Skipped:
				case ShowResult.Failed:
				{
					SwitchState(State.Take);
					break;
				}
			}
		}

		private void SwitchState(State state)
		{
			if (_state == state)
				return;
			_state = state;
			// The enum name is the event name, so State.Wait raises "Wait".
			_stateHelper.CallCustomEvent(state.ToString());
		}

		private IEnumerator WaitAuthorization()
		{
			// Polls once per frame until AuthManager exists and reports the player as authorized.
			while (!InstanceBase<AuthManager>.IsInitialized || !InstanceBase<AuthManager>.Instance.IsAuthorized)
			{
				yield return null;
			}

			if (InstanceBase<LobbyManager>.IsInitialized)
			{
				InstanceBase<LobbyManager>.Instance.ActivateFreeAdvChips();
			}
		}

		public void Help()
		{
			if (_tipsVisible == null)
			{
				// Created on first use and reused for each later toggle.
				_tipsVisible = VisibleController.Create(_tipsBlock, 0.3f, true, null);
			}

			_tipsVisible.Toogle();
		}

		public void OfferTimerElapsed(TimerType timerKey, string time)
		{
			SwitchState(State.Wait);
			_timer.text = time;
		}

		public void OfferTimerStopped(TimerType timerKey)
		{
			SwitchState(State.Take);
		}

		private void OnFreeAdvChipsInfoObtained()
		{
			InstanceBase<LocalNotificationsManager>.Execute(instance =>
			{
				// Any earlier notification with this id is removed first, so the new one replaces
				// it. The new one is due after the banner's remaining milliseconds, so 90000 gives
				// 90 seconds from now.
				instance.UnregisterNotification(NotificationId);

				if (InstanceBase<TimersManager>.IsInitialized)
				{
					instance.RegisterNotification(
						new BannerNotification(NotificationId,
							DateTime.UtcNow.AddMilliseconds(
								InstanceBase<TimersManager>.Instance.GetTimerTimeLeft(TimerType.Banner))));
				}
			});

			if (PlayerDataStorage.AdvViewsWithoutTimeout > 0)
			{
				SwitchState(State.Take);
			}
		}
	}
}
