/*
 * Create-game panel that keeps players count, card count and game kind across sessions in
 * ClientOnlySaver's hashtable, and mirrors each pick into RoomFilterRules. OnEnable restores the
 * saved values, or the smallest enabled key, into the three containers. Start then attaches the
 * handlers and redraws, so the restored values pass through them. Each handler stores its key and
 * then resets the matching filter, without calling RoomFilterRules.Save. A 24-card pick with 5 or
 * 6 players is corrected from either side.
 */
using System.Linq;
using Assets.Multiplayer.Rooms;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Views.Lobby.CreateGame
{
	internal class CreateGameView : View<ModelView>
	{
		[SerializeField]
		private ButtonsContainerView _playersCountButtonsContainer;
		[SerializeField]
		private ButtonsContainerView _cardsCountButtonsContainer;
		[SerializeField]
		private ButtonsContainerView _gameKindButtonsContainer;

		/// <summary>
		/// Keys under which the selections are stored in the client-only saver.
		/// </summary>
		public static class SaveKeys
		{
			public const string Bet = "CreateGame_Bet";
			public const string CardCount = "CreateGame_CardsCount";
			public const string PlayersCount = "CreateGame_PlayersCount";
			public const string GameType = "CreateGame_GameType";
		}

		private SizeFitter _parentSizeFitter;
		private RectTransform _mainContentTransform;

		/// <summary>
		/// True only for an integer not above the player's chips: with 300 chips, "250" passes,
		/// while "500" and "abc" fail.
		/// </summary>
		private bool CanSetBet(string bet)
		{
			int value;
			return int.TryParse(bet, out value) && value <= PlayerDataStorage.Chips;
		}

		protected void OnEnable()
		{
			ISmartHashtable saver = ClientOnlySaver.Instance.SmartHashtable;

			// Unity calls OnEnable before Start on first activation, so these first selections
			// fire no handlers yet. On later activations the handlers are attached, and the
			// restored values are written back and applied.
			_cardsCountButtonsContainer.OnButtonClick(saver.GetString(SaveKeys.CardCount, RoomFilterRules.GetAvailableValues(RoomFilterRules.TypeFilter.CardsCount).Data.Where(pair => pair.Value).Select(pair => pair.Key).Min()));
			_playersCountButtonsContainer.OnButtonClick(saver.GetString(SaveKeys.PlayersCount, RoomFilterRules.GetAvailableValues(RoomFilterRules.TypeFilter.PlayersCount).Data.Where(pair => pair.Value).Select(pair => pair.Key).Min()));

			var gameKinds = RoomFilterRules.GetAvailableValues(RoomFilterRules.TypeFilter.GameKind).Data;
			// Game kind is assigned directly and then redrawn, so the container highlights it and
			// raises its event.
			_gameKindButtonsContainer.SelectedParameter = saver.GetString(SaveKeys.GameType, gameKinds.All(element => element.Value) ? "Transfer" : gameKinds.Where(pair => pair.Value).Select(pair => pair.Key).Min());
			_gameKindButtonsContainer.ReDraw();
		}

		public override void Start()
		{
			base.Start();

			_playersCountButtonsContainer.ParameterUpdated += OnPlayersCountButtonsContainerParameterUpdated;
			_cardsCountButtonsContainer.ParameterUpdated += OnCardsCountButtonsContainerParameterUpdated;
			_gameKindButtonsContainer.ParameterUpdated += OnGameKindButtonsContainerOnParameterUpdated;

			// Redrawing after subscribing pushes the restored selections through the handlers.
			// Cards go first, so a stored 24-card and 6-player pair ends with players forced to
			// "2".
			_cardsCountButtonsContainer.ReDraw();
			_playersCountButtonsContainer.ReDraw();
			_gameKindButtonsContainer.ReDraw();

			this.ExpandParent();
		}

		private void OnGameKindButtonsContainerOnParameterUpdated(string s)
		{
			InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString(SaveKeys.GameType, _gameKindButtonsContainer.SelectedParameter);
			RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.GameKind, _gameKindButtonsContainer.SelectedParameter);
		}

		private void OnCardsCountButtonsContainerParameterUpdated(string s)
		{
			// A 24-card pick with 5 or 6 players resets players to "2"; that redraw stores players
			// before cards is stored below.
			if (_cardsCountButtonsContainer.SelectedParameter == "24" && (_playersCountButtonsContainer.SelectedParameter == "5" || _playersCountButtonsContainer.SelectedParameter == "6"))
			{
				_playersCountButtonsContainer.SelectedParameter = "2";
				_playersCountButtonsContainer.ReDraw();
			}

			InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString(SaveKeys.CardCount, _cardsCountButtonsContainer.SelectedParameter);
			RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.CardsCount, _cardsCountButtonsContainer.SelectedParameter);
		}

		private void OnPlayersCountButtonsContainerParameterUpdated(string s)
		{
			// Picking 5 or 6 players with 24 cards switches cards to "36", and its redraw stores
			// the card count first.
			if (_cardsCountButtonsContainer.SelectedParameter == "24" && (_playersCountButtonsContainer.SelectedParameter == "5" || _playersCountButtonsContainer.SelectedParameter == "6"))
			{
				_cardsCountButtonsContainer.SelectedParameter = "36";
				_cardsCountButtonsContainer.ReDraw();
			}

			InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString(SaveKeys.PlayersCount, _playersCountButtonsContainer.SelectedParameter);
			RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.PlayersCount, _playersCountButtonsContainer.SelectedParameter);
		}

		public void OnCreateGameButtonClick()
		{
			LobbyManager.Instance.BeginQuickGame();
		}
	}
}
