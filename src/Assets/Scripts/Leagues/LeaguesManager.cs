/*
 * Keeps the list of leagues and tracks the current one, persisted through ClientOnlySaver. The
 * list is built lazily on the first read of LeagueModels. It comes from the LeaguesNew config key
 * if present, else from Leagues, else from three built-in placeholder leagues. Init starts a
 * coroutine that waits for its dependencies and registers the GetLeaderboard callback. After
 * authorization it restores the saved leagues, raises OnLeagueChange and finishes through
 * EndChangingLeague. LeagueChange swaps the current league; EndChangingLeague saves, refreshes the
 * lobby rooms and raises OnEndLeagueChange.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Config;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI;
using Extensions.Tasks.Manager;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.Interfaces;
using Zentenex.Helper;
using UnityEngine;

namespace Assets.Scripts.Leagues
{
	public class LeaguesManager : InstanceBase<LeaguesManager>, ISaveLoad
	{
		private ReadOnlyCollection<LeagueModel> _leagueModels;

		private LeagueModel _currentValideLeagueModel;


		private LeagueModel _currentLeague;
		public LeaguesManager()
		{
		}

		public event Action<LeagueModel> OnLeagueChange;
		public event Action OnEndLeagueChange;

		public int LastMaxLeague { get; set; }

		public LeagueModel CurrentLeague
		{
			// Falls back to the first league when none is set, which forces the list to be built;
			// this assumes the list has at least one league.
			get { return _currentLeague ?? (_currentLeague = LeagueModels[0]); }
		}


		public LeagueModel PreviousLeague { get; private set; }


		public ReadOnlyCollection<LeagueModel> LeagueModels
		{
			get
			{
				if (_leagueModels == null)
				{
					CreateLeagues();
				}

				return _leagueModels;
			}
		}

		public int GetIndexCurentLeague
		{
			get
			{
				var index = LeagueModels.IndexOf(CurrentLeague);
				// IndexOf gives -1 only when the current league is not in the list; that case is
				// reported as 0.
				return index.Equals(-1) ? 0 : index;
			}
		}

		/// <summary>
		/// Метод позволяет установить данные по таблице лидеров определённой лиге.
		/// </summary>
		/// <param name="eventArgs"></param>
		private void GetLeaderboard(EventArgs eventArgs)
		{
			// The cast assumes the GetLeaderboard callback delivers a GetLeaderboardEventArg. Only
			// the first league whose Bet equals the argument's Bet receives the users and rank.
			var raiting = (GetLeaderboardEventArg) eventArgs;
			foreach (var league in LeagueModels)
			{
				if (league.Bet != raiting.Bet)
				{
					continue;
				}

				league.OnUpdateRaiting(raiting.Users, raiting.Rank);
				break;
			}
		}

		public LeagueModel GetLeagueByName(string leagueName)
		{
			var lm = LeagueModels;
			foreach (var l in lm)
			{
				if (l.Name == leagueName)
				{
					return l;
				}
			}

			// An unknown name falls back to the first league.
			return lm[0];
		}

		private void CreateLeagues()
		{
			// The placeholder leagues are used only when neither config key exists.
			if (!ConfigManager.Instance.ServerConfigs.ContainsKey("Leagues") &&
			    !ConfigManager.Instance.ServerConfigs.ContainsKey("LeaguesNew"))
			{
				GetFakeData();
				return;
			}
			else
			{
				LoadLeagues();
			}
		}

		private void GetFakeData()
		{
			_leagueModels = new ReadOnlyCollection<LeagueModel>(new[]
			{
				new LeagueModel("Лига 1", null, 50),
				new LeagueModel("Лига 2", null, 100),
				new LeagueModel("Лига 3", null, 300)
			});
		}

		private void LoadLeagues()
		{
			var models = new List<LeagueModel>();

			if (ConfigManager.Instance.ServerConfigs.ContainsKey("LeaguesNew"))
			{
				var leagues = ConfigManager.Instance.ServerConfigs["LeaguesNew"][0];
				foreach (var league in leagues)
				{
					var info = (JProperty) league;
					// Each LeaguesNew property maps a name to a bet. For example, "league_3":
					// "300" gives the name league_3, the second argument "3" and a bet of 300. A
					// name without an underscore fails at index 1.
					models.Add(new LeagueModel(info.Name, info.Name.Split('_')[1], int.Parse(info.Value.ToString())));
				}
			}
			else
			{
				var leagues = ConfigManager.Instance.ServerConfigs["Leagues"][0];
				foreach (var league in leagues)
				{
					var info = (JProperty) league;
					var leagueName = info.Value.ToString();
					// The Leagues layout is reversed: the property name is the bet and the value
					// is the name. For example, "50": "league_1" gives the name league_1, the
					// second argument "1" and a bet of 50.
					models.Add(new LeagueModel(info.Value.ToString(), leagueName.Split('_')[1], int.Parse(info.Name)));
				}
			}


			_leagueModels = new ReadOnlyCollection<LeagueModel>(models);
		}

		public void LeagueChange(LeagueModel league)
		{
			// Reference comparison. Reselecting the current league leaves PreviousLeague unchanged
			// and raises no event.
			if (league == CurrentLeague)
			{
				return;
			}

			PreviousLeague = CurrentLeague;
			_currentLeague = league;


			OnLeagueChange?.Invoke(league);
		}


		/// <summary>
		/// Returns the index just before the first league whose Bet exceeds the player's chips.
		/// With bets 50, 100 and 300, 120 chips give 1 and 10 chips give -1. If no league is too
		/// expensive, it returns the last index. With moveTo, CurrentLeague steps through each
		/// affordable league and ends on the last one, without raising OnLeagueChange.
		/// </summary>
		public int GetMaxLeague(bool moveTo = false)
		{
			var leagueModels = LeagueModels;
			for (var i = 0; i < leagueModels.Count; i++)
			{
				var l = leagueModels[i];
				if (PlayerDataStorage.Chips < l.Bet)
				{
					return i - 1;
				}

				if (moveTo)
				{
					_currentLeague = l;
				}
			}

			return leagueModels.Count - 1;
		}


		/// <summary>
		/// Scans every league instead of taking the first, so list order does not matter; on a tie
		/// the earliest league is kept.
		/// </summary>
		public string GetLeagueWithMinimumBet()
		{
			var result = LeagueModels[0];
			foreach (var l in LeagueModels)
			{
				if (l.Bet < result.Bet)
				{
					result = l;
				}
			}

			return result.Name;
		}

		public void EndChangingLeague()
		{
			InstanceBase<ClientOnlySaver>.Instance.Save();

			if (LobbyManager.IsInitialized)
			{
				LobbyManager.Instance.UpdateRooms();
			}

			// If no previous league has been recorded yet, it is set to the current one.
			if (PreviousLeague == null)
			{
				PreviousLeague = CurrentLeague;
			}

			_currentValideLeagueModel = CurrentLeague;
			OnEndLeagueChange?.Invoke();
		}

		public override void Init()
		{
			TaskManager.StartTask(CompleteInit());
		}

		private System.Collections.IEnumerator CompleteInit()
		{
			while (!MultiplayerModel.IsInitialized ||
			       !ClientOnlySaver.IsInitialized ||
			       !ConfigManager.IsInitialized ||
			       !ConfigManager.Instance.IsLoaded)
			{
				yield return null;
			}

			MultiplayerModel.Instance.AddCallback("GetLeaderboard", GetLeaderboard);
			// The saved league names are read only after authorization.
			while (!AuthManager.IsInitialized || !AuthManager.Instance.IsAuthorized)
			{
				yield return null;
			}

			var save = ClientOnlySaver.Instance.SmartHashtable;
			// From here on, Save runs whenever the saver raises OnSaveClientData.
			ClientOnlySaver.OnSaveClientData += Save;
			LastMaxLeague = (int) save.GetInt("LastMaxLeague", 0);
			PreviousLeague = GetLeagueByName(save.GetString("PrevLeague", "league_0"));
			_currentLeague = GetLeagueByName(save.GetString("CurrentLeague", "league_0"));

			// Listeners receive the restored league before EndChangingLeague raises
			// OnEndLeagueChange.
			OnLeagueChange?.Invoke(CurrentLeague);

			EndChangingLeague();
		}

		private void OnDestroy()
		{
			if (MultiplayerModel.IsInitialized)
			{
				MultiplayerModel.Instance.RemoveCallback("GetLeaderboard", GetLeaderboard);
			}
		}


		public void Save(ISmartHashtable container)
		{
			var leagueName = CurrentLeague != null ? CurrentLeague.Name : container.GetString("CurrentLeague", "0");
			container.SetString("CurrentLeague", leagueName);
			container.SetInt("LastMaxLeague", LastMaxLeague);
		}

		public void Load(ISmartHashtable container)
		{
		}
	}
}
