/*
 * Lets the player choose players count, card count, game kind and table privacy before starting a
 * quick game, and writes each choice straight into RoomFilterRules, then saves it. The three
 * ButtonsContainerView instances raise ParameterUpdated whenever a selection is set or redrawn.
 * The handlers here turn each event into ResetValues followed by Save for the matching filter.
 * Handlers are attached in Awake before the initial picks, so the startup selections are saved
 * too. The cards and players handlers each correct the other container when 24 cards is combined
 * with 5 or 6 players.
 */
using System.Collections;
using System.Linq;
using Assets.Multiplayer.Rooms;
using Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using TMPro;
using UI.Extension.ImageGlow;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.CreateGame
{
	public class BeginGameActivity : BaseUIView
	{
		[SerializeField]
		private ButtonsContainerView _playersCountButtonsContainer;
		[SerializeField]
		private ButtonsContainerView _cardsCountButtonsContainer;
		[SerializeField]
		private ButtonsContainerView _gameKindButtonsContainer;
		[SerializeField]
		private PrivateTableTumbler _privateTableTumbler;

		protected override void Awake()
		{
			base.Awake();

			// Subscribing before the OnButtonClick calls below means the initial selections
			// already reach RoomFilterRules and get saved.
			_playersCountButtonsContainer.ParameterUpdated += OnPlayersCountButtonsContainerParameterUpdated;
			_cardsCountButtonsContainer.ParameterUpdated += OnCardsCountButtonsContainerParameterUpdated;
			_gameKindButtonsContainer.ParameterUpdated += OnGameKindButtonsContainerParameterUpdated;
			_privateTableTumbler.ValueChanged += OnPrivateTableTumblerValueChanged;

			// Initial picks take the smallest enabled key by string comparison; cards are picked
			// before players, so the clash check in the cards handler runs first.
			_cardsCountButtonsContainer.OnButtonClick(RoomFilterRules.GetAvailableValues(RoomFilterRules.TypeFilter.CardsCount).Data.Where(pair => pair.Value).Select(pair => pair.Key).Min());
			_playersCountButtonsContainer.OnButtonClick(RoomFilterRules.GetAvailableValues(RoomFilterRules.TypeFilter.PlayersCount).Data.Where(pair => pair.Value).Select(pair => pair.Key).Min());
			// Unlike the two Min calls, First throws when no game kind is enabled.
			_gameKindButtonsContainer.OnButtonClick(RoomFilterRules.GetAvailableValues(RoomFilterRules.TypeFilter.GameKind).Data.First(pair => pair.Value).Key);
			_privateTableTumbler.SetValue(false);
		}

		protected override IEnumerator StartShowAimation()
		{
			// Each time the view is shown, the tumbler is set back to a public table.
			_privateTableTumbler.SetValue(false);

			return base.StartShowAimation();
		}

		protected override IEnumerator LoadData()
		{
			var gameKinds = RoomFilterRules.GetAvailableValues(RoomFilterRules.TypeFilter.GameKind).Data;
			// With every game kind enabled the default is "Transfer"; otherwise it is the smallest
			// enabled key, e.g. enabled {"A","C"} gives "A".
			_gameKindButtonsContainer.SelectedParameter = gameKinds.All(element => element.Value) ? "Transfer" : gameKinds.Where(pair => pair.Value).Select(pair => pair.Key).Min();

			// Each ReDraw re-applies the current selection, refreshing highlights and re-firing
			// the handlers below, so the filters are saved again. Cards are redrawn before
			// players, so a 24-card and 5-player pair is settled by the cards handler forcing
			// players to "2".
			_gameKindButtonsContainer.ReDraw();
			_cardsCountButtonsContainer.ReDraw();
			_playersCountButtonsContainer.ReDraw();
			_gameKindButtonsContainer.ReDraw();

			// Every glow effect in the scene is flagged to reload on the next frame, after the
			// highlights have changed.
			foreach (ImageGlowEffect imageGlowEffect in FindObjectsOfType<ImageGlowEffect>())
				imageGlowEffect.ReloadInNextFrame = true;

			return base.LoadData();
		}

		private void OnPrivateTableTumblerValueChanged(bool value)
		{
			// Reads IsOn rather than the passed value and maps it to the "Private" or "Public"
			// accessibility filter.
			RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.Accessibility, _privateTableTumbler.IsOn ? "Private" : "Public");
			RoomFilterRules.Save(RoomFilterRules.TypeFilter.Accessibility);
		}

		private void OnGameKindButtonsContainerParameterUpdated(string s)
		{
			RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.GameKind, _gameKindButtonsContainer.SelectedParameter);
			RoomFilterRules.Save(RoomFilterRules.TypeFilter.GameKind);
		}

		private void OnCardsCountButtonsContainerParameterUpdated(string s)
		{
			// Example: with players at "6", the user clicks "24" cards. Players is set to "2" and
			// redrawn, which runs the players handler (no clash any more) and saves players before
			// cards is saved here.
			if (_cardsCountButtonsContainer.SelectedParameter == "24" && (_playersCountButtonsContainer.SelectedParameter == "5" || _playersCountButtonsContainer.SelectedParameter == "6"))
			{
				_playersCountButtonsContainer.SelectedParameter = "2";
				_playersCountButtonsContainer.ReDraw();
			}

			RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.CardsCount, _cardsCountButtonsContainer.SelectedParameter);
			RoomFilterRules.Save(RoomFilterRules.TypeFilter.CardsCount);
		}

		private void OnPlayersCountButtonsContainerParameterUpdated(string s)
		{
			// Mirror rule: picking 5 or 6 players while 24 cards is chosen switches cards to "36",
			// and that redraw saves the card filter first.
			if (_cardsCountButtonsContainer.SelectedParameter == "24" && (_playersCountButtonsContainer.SelectedParameter == "5" || _playersCountButtonsContainer.SelectedParameter == "6"))
			{
				_cardsCountButtonsContainer.SelectedParameter = "36";
				_cardsCountButtonsContainer.ReDraw();
			}

			RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.PlayersCount, _playersCountButtonsContainer.SelectedParameter);
			RoomFilterRules.Save(RoomFilterRules.TypeFilter.PlayersCount);
		}

		public void OnCreateGameButtonClick()
		{
			LobbyManager.Instance.BeginQuickGame();
		}

		public void OnCloseButtonClicked()
		{
			Close();
		}

		public void OnHelpButtonClicked()
		{
			// Opens a content dialog whose body is a LongTextView filled with the translated help
			// message.
			ShowViewHandler.ShowContentDialog<LongTextView>("HelpDialog", "BEGIN_GAME_ACTIVITY_HELP_MESSAGE_TITLE", (contentDialog, go) =>
			{
				var view = go.GetComponent<LongTextView>();
				view.Text = ResourcesService.Translate("BEGIN_GAME_ACTIVITY_HELP_MESSAGE");
			});
		}
	}
}
