/*
 * Records gameplay, tutorial, shop, purchase, ad and connection-test events and sends them to
 * Unity Analytics, GameAnalytics and AppMetrica. Start must run first: it initializes
 * GameAnalytics, loads persisted game counters from ClientOnlySaver and builds the per-product
 * table used for purchase reporting. The GameInfo methods share three counters. BeginGame advances
 * the through-game and analyzed-game counts, a successful finish advances the success count and
 * resets through-games, and all of them stop once the analyzed count passes a server-configured
 * limit. Purchase calls with product details go to the billing paths; calls without them become a
 * plain Unity "Purchase" event.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using global::Zentenex.Architecture.BaseClasses;
using Newtonsoft.Json.Linq;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Assets.Multiplayer.ConnectionTest;
using Newtonsoft.Json;
using Assets.Scripts.Leagues;
using Zentenex.Helper;
using Assets.Scripts.Config;
using Assets.Multiplayer.Service;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Tutorial;

namespace Assets.Scripts
{
    public class AnalyticsManager : InstanceBase<AnalyticsManager>
	{
		[Flags]
		public enum PurchaseEvent
		{
			PurchaseClick = 0,
			SuccessfulPurchase = 1,
			PurchaseError = 2,
			PurchaseCancelled = 3,
		}

		[Flags]
		public enum FirstGamesStart
		{
			NewGameButtonClicked = 0,
			LobbyTableClicked = 1,
			AttachToRandomTable = 2,
			CreateOwnGame = 3,
			AttachToRoomError = 4,
			BeginGame = 5,
		}

		[Flags]
		public enum FirstGamesEnd
		{
			SuccessfullEndGame = 0,
			UnsuccessfullEndGame = 1,
		}

		[Flags]
		public enum AdEvent
		{
			WatchAdBegin = 0,
			WatchAdFinished = 1,
		}

		public const string GameInfoEventsKey = "GameInfo";

		/// <summary>
		/// Games begun since the last successful finish; persisted under "AnalyticsThroughGames"
		/// and reset to 0 by SendGameInfoSuccessEndEvent.
		/// </summary>
		private int _throughGames;

		/// <summary>
		/// Total successful game finishes, persisted under "AnalyticsSuccessGames"; never reset in
		/// this class.
		/// </summary>
		private int _successGames;

		/// <summary>
		/// Count of BeginGame events, persisted under "AnalyzedGames" and compared with the server
		/// "AnalyzeGames" limit; nothing here resets it.
		/// </summary>
		private int _analyzedGames;

		/// <summary>
		/// Success counts that trigger an extra milestone event, "GameInfo_SuccessGames_N".
		/// </summary>
		private List<int> _successGamesToAnalyze;

		/// <summary>
		/// How many times AppMetrica's "SpendOneDollar" event is repeated per purchase of each
		/// store product id; stays null until Start runs.
		/// </summary>
		private Dictionary<string, int> _repeatableEventSendCountByProductId;

		/// <summary>
		/// Counters default to 0 when nothing was saved, so a fresh install starts every count at
		/// zero.
		/// </summary>
		public void Start()
		{
			_successGames = (int)InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetInt("AnalyticsSuccessGames", 0);
			_throughGames = (int)InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetInt("AnalyticsThroughGames", 0);
			_analyzedGames = (int)InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetInt("AnalyzedGames", 0);
			_successGamesToAnalyze = new List<int> { 1, 2, 5 };
			GameAnalytics.Initialize();
			_repeatableEventSendCountByProductId = new Dictionary<string, int>
			{
				{ "ru.zentenex.durak.chipspack1", 1 },
				{ "ru.zentenex.durak.chipspack2", 3 },
				{ "ru.zentenex.durak.chipspack3", 7 },
				{ "ru.zentenex.durak.chipspack4", 15 },
				{ "ru.zentenex.durak.chipspack5", 40 },
				{ "ru.zentenex.durak.chest1", 1 },
				{ "ru.zentenex.durak.chest2", 2 },
				{ "ru.zentenex.durak.chest3", 2 },
				{ "ru.zentenex.durak.offer_lifetime_1", 1 },
				{ "ru.zentenex.durak.offer_lifetime_2", 2 },
				{ "ru.zentenex.durak.offer_lifetime_3", 1 },
				{ "ru.zentenex.durak.offer_lifetime_4", 1 },
				{ "ru.zentenex.durak.offer_regular_1_highprice", 4 },
				{ "ru.zentenex.durak.offer_regular_1_lowprice", 2 },
				{ "ru.zentenex.durak.offer_regular_2_highprice", 7 },
				{ "ru.zentenex.durak.offer_regular_2_lowprice", 4 },
				{ "ru.zentenex.durak.offer_regular_3_highprice", 11 },
				{ "ru.zentenex.durak.offer_regular_3_lowprice", 7 },
				{ "ru.zentenex.durak.offer_regular_4_highprice", 16 },
				{ "ru.zentenex.durak.offer_regular_4_lowprice", 8 },
			};
		}

		private void Send(string customEventName, Dictionary<string, object> eventData)
		{
			UnityEngine.Analytics.Analytics.CustomEvent(customEventName, eventData);
		}

		private void SendGADesignEvent(string eventName, float eventValue = 0f)
		{
			GameAnalytics.NewDesignEvent(eventName, eventValue);
		}

		/// <summary>
		/// Joins name and parameter with a colon, e.g. ("Tutorial", "Intro") becomes design event
		/// "Tutorial:Intro" with value 0.
		/// </summary>
		private void SendGADesignEventStr(string eventName, string paramValue)
		{
			SendGADesignEvent(eventName + ":" + paramValue);
		}

		private void SendUABillingInfo(string currency, decimal price, string productStoreSpecificId, string productType, string receipt)
		{
			UnityEngine.Analytics.Analytics.Transaction(productStoreSpecificId, price, currency, receipt, null);
			InstanceBase<RemoteLogger>.Instance.LogMessage("analytics", "UA:purchase:" + productStoreSpecificId + ":" + price + " " + currency);
		}

		/// <summary>
		/// Expects a receipt JSON whose "Payload" string is itself JSON holding "json" and
		/// "signature"; a parse failure here is not caught and propagates to the caller.
		/// </summary>
		private void SendGABillingInfo(string currency, decimal price, string productStoreSpecificId, string productType, string receipt)
		{
			JObject receiptObj = JObject.Parse(receipt);

			JObject payloadObj = JObject.Parse(receiptObj["Payload"].ToFastString());

			PayloadAndroid payload;
			payload = new PayloadAndroid();

			payload.json = payloadObj["json"].ToFastString();
			payload.signature = payloadObj["signature"].ToFastString();

			UnityEngine.Debug.Log("payload.json = " + payload.json);
			UnityEngine.Debug.Log("payload.signature = " + payload.signature);

			// GameAnalytics takes the amount in minor units, truncated, e.g. price 2.50 becomes
			// 250.
			float productPrice = (float)price * 100;
			int floatPrice = (int)productPrice;

			GameAnalytics.NewBusinessEventGooglePlay(
			  currency,
			  floatPrice,
			  productType,
			  productStoreSpecificId,
			  null,
			  payload.json,
			  payload.signature);
		}

		/// <summary>
		/// Silently does nothing when AppMetrica has no instance.
		/// </summary>
		private void SendAppMetricaBillingInfo(string currency, decimal price, string productStoreSpecificId, string receipt)
		{
			if (AppMetrica.Instance == null)
			{
				return;
			}
			YandexAppMetricaRevenue revenue = new YandexAppMetricaRevenue(decimal.ToDouble(price), currency);
			// A missing or unparsable receipt only drops the receipt; the failure is logged and
			// revenue is still reported without it.
			if (receipt != null)
			{
				try
				{
					YandexAppMetricaReceipt nativeReceipt;
					nativeReceipt = new YandexAppMetricaReceipt();

					JObject receiptJson = JObject.Parse(receipt);
					JObject payloadJson = JObject.Parse(receiptJson["Payload"].ToFastString());
					PayloadAndroid payload;
					payload = new PayloadAndroid();
					payload.json = payloadJson["json"].ToFastString();
					payload.signature = payloadJson["signature"].ToFastString();
					nativeReceipt.Signature = payload.signature;
					nativeReceipt.Data = payload.json;
					revenue.Receipt = nativeReceipt;
				}
				catch (Exception e)
				{
					InstanceBase<RemoteLogger>.Instance.LogException(e, "receipt parse error");
				}
			}

			Dictionary<string, Object> data = new Dictionary<string, Object>()
			{
				{ "StoreId", productStoreSpecificId },
			};

			// For a product mapped to 3, "SpendOneDollar" is reported three times with the same
			// StoreId; unknown products, or a call before Start, report none.
			if (_repeatableEventSendCountByProductId != null && _repeatableEventSendCountByProductId.ContainsKey(productStoreSpecificId))
			{
				int sendsCount = _repeatableEventSendCountByProductId[productStoreSpecificId];
				for (int i = 0; i < sendsCount; i++)
				{
					AppMetrica.Instance.ReportEvent("SpendOneDollar", data);
				}
			}
			// Each call ends by sending the revenue followed by a single "Purchase" event.
			AppMetrica.Instance.ReportRevenue(revenue);
			AppMetrica.Instance.ReportEvent("Purchase", data);
		}

		/// <summary>
		/// Flattens results for every address and test threshold into one event; a test counts as
		/// passed when the measured ping is at or below its threshold.
		/// </summary>
		public void SendConnectionTestInfo(Dictionary<string, Dictionary<float, ConnectionTestResult>> testResult, bool isAppPaused)
		{
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			int testsCount = 0;
			foreach (string ipAddress in testResult.Keys)
			{
				// The address key uses the index of that address's first test, e.g. two addresses
				// with two tests each give "ip 0" (tests 0, 1) and "ip 2" (tests 2, 3).
				eventData.Add($"ip {testsCount}", ipAddress);
				foreach (float testValue in testResult[ipAddress].Keys)
				{
					ConnectionTestResult result = testResult[ipAddress][testValue];
					eventData.Add($"test ping value {testsCount}: ", testValue);
					eventData.Add($"ping status {testsCount}: ", result.Status);
					eventData.Add($"time {testsCount}: ", result.Ping);
					eventData.Add($"is test passed {testsCount}: ", result.Ping <= testValue);
					testsCount++;
				}
			}
			eventData.Add("is app paused: ", isAppPaused);
			Send("ConnectionTest", eventData);
		}

		public void SendTutorialInfo(TutorialController.TutorialPageType page)
		{
			Send("Tutorial", new Dictionary<string, object> { { "page", page } });
			SendGADesignEventStr("Tutorial", page.ToString());
		}

		public void SendTutorialInfo(string page)
		{
			Send("Tutorial", new Dictionary<string, object> { { "page", page } });
			SendGADesignEventStr("Tutorial", page);
		}

		public void SendSmileInfo(string smileName)
		{
			Send("Smile", new Dictionary<string, object> { { "name", smileName } });
		}

		/// <summary>
		/// The gate uses '&gt;', so with a limit of 3, events still go out while the analyzed count
		/// is 3; that fourth BeginGame raises it to 4, and every later GameInfo event is dropped.
		/// </summary>
		public void SendGameInfoStartEvent(FirstGamesStart eventName)
		{
			if (_analyzedGames > (int)InstanceBase<ConfigManager>.Instance.ServerConfigs["AnalyzeGames"][0])
			{
				return;
			}
			// Only BeginGame changes and saves the counters; the other start steps just report the
			// current values.
			if (eventName == FirstGamesStart.BeginGame)
			{
				_throughGames++;
				_analyzedGames++;
				InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt("AnalyticsThroughGames", _throughGames);
				InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt("AnalyzedGames", _analyzedGames);
			}
			Dictionary<string, object> eventData = new Dictionary<string, object>
			{
				{ "Event", eventName },
				{ "ThroughGames", _throughGames },
				{ "SuccessGames", _successGames },
				{
					"League",
					InstanceBase<LeaguesManager>.Instance.CurrentLeague.Name
				}
			};
			Send("GameInfo", eventData);
        }

		/// <summary>
		/// Unlike BeginGame, this does not advance the analyzed-game count.
		/// </summary>
		public void SendGameInfoSuccessEndEvent(string result, int position)
		{
			if (_analyzedGames > (int)InstanceBase<ConfigManager>.Instance.ServerConfigs["AnalyzeGames"][0])
			{
				return;
			}
			_successGames++;
			Dictionary<string, object> eventDataByName = new Dictionary<string, object>
			{
				{ "Event", FirstGamesEnd.SuccessfullEndGame },
				{ "ThroughGames", _throughGames },
				{ "SuccessGames", _successGames },
				{ "Result", result },
				{ "Position", position }
			};
			Send("GameInfo", eventDataByName);
			// Fires only when the success count is exactly 1, 2 or 5, carrying how many games it
			// took to reach that success.
			if (_successGamesToAnalyze.Contains(_successGames))
			{
				string eventName = "GameInfo_SuccessGames_" + _successGames;
				Dictionary<string, object> eventData2 = new Dictionary<string, object> { { "ThroughGames", _throughGames } };
				Send(eventName, eventData2);
			}
			// Resetting after the report makes ThroughGames measure attempts per success; both
			// values are saved so they survive a restart.
			_throughGames = 0;
			InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt("AnalyticsSuccessGames", _successGames);
			InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt("AnalyticsThroughGames", _throughGames);
		}

		/// <summary>
		/// Reports the current counters only; nothing is changed or saved.
		/// </summary>
		public void SendGameInfoLeaveEvent()
		{
			if (_analyzedGames > (int)InstanceBase<ConfigManager>.Instance.ServerConfigs["AnalyzeGames"][0])
			{
				return;
			}
			Dictionary<string, object> eventData = new Dictionary<string, object>
			{
				{ "Event", FirstGamesEnd.UnsuccessfullEndGame },
				{ "ThroughGames", _throughGames },
				{ "SuccessGames", _successGames },
				{ "Reason", "PlayerLeaveGame" }
			};
			Send("GameInfo", eventData);
		}

		public void SendShopEvent()
		{
			Dictionary<string, object> eventData = new Dictionary<string, object>
			{
				{
				"Event",
				"OpenShop"
			}
			};
			Send("Shop", eventData);
		}

		/// <summary>
		/// With product details, only the GameAnalytics and AppMetrica billing calls run, so
		/// eventType and purchaseId are not sent; without them, a Unity "Purchase" event is sent
		/// instead.
		/// </summary>
		public void SendPurchaseEvent(PurchaseEvent eventType, string purchaseId, ProductInfo productInfo = null)
		{
			if (productInfo != null)
			{
				SendGABillingInfo(productInfo.currency, productInfo.price, productInfo.storeSpecificId, productInfo.type, productInfo.receipt);
				SendAppMetricaBillingInfo(productInfo.currency, productInfo.price, productInfo.storeSpecificId, productInfo.receipt);
			}
			else
			{
				Dictionary<string, object> eventData = new Dictionary<string, object>
				{
				{ "Event", eventType },
				{ "PurchaseId", purchaseId }
				};
				Send("Purchase", eventData);
			}
		}

		public void SendPurchaseErrorEvent(string purchaseId, PurchaseFailureReason error)
		{
			Dictionary<string, object> eventData = new Dictionary<string, object>
			{
				{
			"Event",
			PurchaseEvent.PurchaseError
			},
				{ "PurchaseId", purchaseId },
				{
			"Reason",
			error.ToString()
			}
			};
			Send("Purchase", eventData);
		}

		public void SendAdEvent(string source, AdEvent eventType)
		{
			Dictionary<string, object> eventData = new Dictionary<string, object>
			{
				{ "Event", eventType },
				{
					"Source",
					source
				}
			};
			Send("Advertisement", eventData);
			SendGADesignEventStr("AdvView", source);
		}

		/// <summary>
		/// The player's total game count is both the event data and the GameAnalytics design event
		/// value.
		/// </summary>
		public void SendSuccessReferralCode()
		{
			Dictionary<string, object> eventData = new Dictionary<string, object>
			{
				{
				"CountGames",
				PlayerDataStorage.LastStatistics.Games
			}
			};
			Send("RefCodeUsed", eventData);
			SendGADesignEvent("RefCodeUsed", PlayerDataStorage.LastStatistics.Games);
		}
	}
}
