/*
 * Drives the client-side game table screen for the local player. Show and LoadData record
 * positions in ZonesData, bind to the table's UI game state and hook up the action button and
 * message components, and Remove undoes those steps. Model callbacks are registered through a
 * TableCallbacksInitializer that is built in Awake and polled every frame. The callbacks and the
 * state binding update _isGameStarted and _userSurrender, which set the back button icon and
 * decide whether closing goes straight to the lobby or asks the player to surrender.
 * _leftFinishedPlayers stops exit hints from being shown twice.
 */
using System.Collections;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.GameTableUI.Activities.GameActivity;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI;
using Assets.Scripts.MessageComponents;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.GameTable;
using Assets.Scripts.UI.Messages.SystemMessages;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.Table;
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Extensions;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Lobby.Header;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity.SystemMessages;
using Assets.Scripts.UI.Views.Table.Activity.Smiles.Emoji;
using Assets.Scripts.UI.Views.Table.Activity.Smiles.Text;
using Assets.Scripts.UI.Views.UIPool;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using GameTableUI.Components;
using GameTableUI.Systems;
using Zentenex.Architecture.BaseClasses;
using Services.Ladder;
using UINavigator.Core;
using UINavigator.Core.NavigateCommands;
using UINavigator.Core.UIViewComponents;
using gameLogic.eventArgs;
using model;

namespace GameTableUI.Activities.GameActivity
{
	/// <summary>
	/// Контроллер клиентской части стола с игрой
	/// </summary>
	public class GameActivity : BaseUIView
	{
		[SerializeField] private Assets.Scripts.UI.Views.Table.Activity.TableHeaderView _tableHeader;
		[SerializeField] private TableAvatarView _avatarView;
		[SerializeField] private PlayerActionButton _actionButton;
		[SerializeField] private WaitingComponent _waitingComponent;
		[SerializeField] private MultiComponentState _backButtonStates;
		[SerializeField] private InviteToTableGameUI _inviteToTableGameUI;
		[SerializeField] private HatComponent _hat;

		/// <summary>
		/// дополнительные компоненты, отвечающие за отображение сообщения в разных случаях
		/// </summary>
		[SerializeField, Header("Messages")]
		private EmojiMessageComponent _emojiMessageComponent;
		[SerializeField] 
		private MainPlayerTextMessageComponent _mainPlayerTextMessageComponent;
		[SerializeField] 
		private StateMessageComponent _stateMessageComponent;

		/// <summary>
		/// Set once the player confirms surrender. It keeps the back button on Exit and makes Close
		/// go straight to the lobby, and it is cleared only when Update sees a pending game reset.
		/// </summary>
		[NonSerialized] private bool _userSurrender;
		private TableCallbacksInitializer _callbacksInitializer;
		private bool _isGameStarted;
		/// <summary> Игроки, покинувшие комнату после окончания игры. Выходы таких игроков не нужно отображать. </summary>
		private readonly HashSet<string> _leftFinishedPlayers = new HashSet<string>();

		protected override void Awake()
		{
			base.Awake();

			_callbacksInitializer = new TableCallbacksInitializer(SetupCallbacks, RemoveCallbacks);
		}

		public override IEnumerator Show()
		{
			// Records the header's money text transform under a fixed zone name so table code can
			// read it back from ZonesData.
			GameTableCore.ZonesData.Instance.SetData("HeaderBankPosition", _tableHeader.MoneyTextTransform);
			_waitingComponent.enabled = true;
			TableUISystem.Instance.GameState.Bind(OnChangeGameState);

			_inviteToTableGameUI.OnShow();
			yield return base.Show();
		}

		/// <summary>
		/// StartGame shows the Surrender icon. In Game the icon is Exit unless the game has started
		/// and the player has not surrendered. Result and every other state show Exit.
		/// </summary>
		private void OnChangeGameState(UIGameState uiGameState)
		{
			switch (uiGameState)
			{
				case UIGameState.StartGame:
					_isGameStarted = true;
					UpdateBackButtonIcon(false);
					break;
				case UIGameState.Game:
					UpdateBackButtonIcon(!_isGameStarted || _userSurrender);
					break;
				case UIGameState.Result:
					_isGameStarted = false;
					UpdateBackButtonIcon(true);
					break;
				default:
					UpdateBackButtonIcon(true);
					break;
			}
		}

		private void SetupCallbacks()
		{
			GameLogicSelector.Model.AddCallback(model.CallbackType.GameEnded, OnGameEnded, false);
			GameLogicSelector.Model.AddCallback(model.CallbackType.PlayerFinishedGame, OnPlayerFinishedGame, false);
			GameLogicSelector.Model.AddCallback("KickedFromGame", OnKickedFromGame);
			// The key joins the local player id with the model's action-description key, so this
			// handler is registered under a key specific to the local player. RemoveCallbacks must
			// build the same key.
			GameLogicSelector.Model.AddCallback(PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey, OnActionsUpdated, false);
			GameLogicSelector.Model.AddCallback("NewPlayerAddedToRoom", OnPlayerAddedToRoom, false);
			GameLogicSelector.Model.AddCallback("ExitRoom", OnPlayerExitFromRoom, false);
			GameLogicSelector.Model.AddCallback("FinishedPlayerLeave", OnFinishedPlayerLeaveGame, false);
			GameLogicSelector.Model.AddCallback(model.CallbackType.TableSetupFinished, OnTableSetupFinished, false);
		}

		private void RemoveCallbacks()
		{
			// Removal is skipped when the model is not initialized, because every call below goes
			// through GameLogicSelector.Model.
			if (!GameLogicSelector.IsModelInitialized)
			{
				return;
			}
			
			GameLogicSelector.Model.RemoveCallback(model.CallbackType.GameEnded, OnGameEnded);
			GameLogicSelector.Model.RemoveCallback(model.CallbackType.PlayerFinishedGame, OnPlayerFinishedGame);
			GameLogicSelector.Model.RemoveCallback("KickedFromGame", OnKickedFromGame);
			GameLogicSelector.Model.RemoveCallback(PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey, OnActionsUpdated);
			GameLogicSelector.Model.RemoveCallback("NewPlayerAddedToRoom", OnPlayerAddedToRoom);
			GameLogicSelector.Model.RemoveCallback("ExitRoom", OnPlayerExitFromRoom);
			GameLogicSelector.Model.RemoveCallback("FinishedPlayerLeave", OnFinishedPlayerLeaveGame);
			GameLogicSelector.Model.RemoveCallback(model.CallbackType.TableSetupFinished, OnTableSetupFinished);
		}

		public override IEnumerator Hide()
		{
			_inviteToTableGameUI.OnHideOrRemove();
			return base.Hide();
		}

		protected override IEnumerator LoadData()
		{
			var playerId = PlayerDataStorage.PlayerId;
			MessageSystem.SetComponent(playerId, _emojiMessageComponent);
			MessageSystem.SetComponent(playerId, _mainPlayerTextMessageComponent);
			MessageSystem.SetComponent(playerId, _stateMessageComponent); 
			
			_avatarView.SetAvatar(PlayerDataStorage.AvatarImage);
			_avatarView.SetHat(PlayerDataStorage.SelectedHatId);

			_avatarView.SetLeagueIcon(InstanceBase<LadderManager>.Instance.GetLeagueByIndex(PlayerDataStorage.CurrentLeagueIndex));
				
			// Only Position is set here; the TransformData constructor leaves Rotation at
			// identity.
			GameTableCore.ZonesData.Instance.SetData(PlayerDataStorage.PlayerId + "_chipsSlot", new GameTableCore.ZonesData.TransformData()
			{
				Position = _avatarView.PrizeSlot
			});
			// Unsubscribing first keeps the handler attached only once if LoadData runs again
			// without Remove in between.
			_actionButton.Clicked -= SendPlayerMessage;
			_actionButton.Clicked += SendPlayerMessage;
				
			return base.LoadData();
		}

		public override IEnumerator Remove()
		{
			var playerId = PlayerDataStorage.PlayerId;
			MessageSystem.RemoveComponent(playerId, _emojiMessageComponent);
			MessageSystem.RemoveComponent(playerId, _mainPlayerTextMessageComponent);
			MessageSystem.RemoveComponent(playerId, _stateMessageComponent);

			_waitingComponent.enabled = false;
			_actionButton.Clicked -= SendPlayerMessage;

			TableUISystem.Instance.GameState.DetachAction(OnChangeGameState);

			_inviteToTableGameUI.OnHideOrRemove();

			return base.Remove();
		}
		
		protected override void Update()
		{
			base.Update();
			
			_callbacksInitializer.Check();
			
			// The button is hidden whenever the take-all action was removed or the server has no
			// pending player actions. OnActionsUpdated is where the button's action type is set.
			if (InputReceiverSystem.WasTakeAllActionRemoved
			    || ServerTableInput.PlayerActions == null
			    || ServerTableInput.PlayerActions.Count == 0)
			{
				_actionButton.Hide();
			}
			
			// A pending reset hides the button, clears the surrender flag and returns early, which
			// skips the continue handling and the hat update for this frame.
			if (ResetGameSystem.NeedToReset)
			{
				_actionButton.Hide();
				_userSurrender = false;
				return;
			}

			// While a continued game is flagged, the stored continue data is passed every frame to
			// the same handler the model's TableSetupFinished callback uses, so that data must be
			// a TableSetupFinishedEventArgs.
			if (ServerTableInput.IsContinue && PlayerDataStorage.ContinueGameData != null)
			{
				OnTableSetupFinished(PlayerDataStorage.ContinueGameData);
			}

			UpdateHatVisible();
		}
		
        private void UpdateHatVisible()
        {
			//In defense Move some animations players can take 10 or more cards
			//Hard rule: if player have (size 10 or more)cards, hat is transparent [34%]

            if (TableUISystem.Instance.GameState.Get() == UIGameState.Game)
            {
				GameTableSystem systemInstance = GameTableSystem.Instance;
				int playerCardsCounter;
				// TryGetValue leaves the count at 0 when the zone has no entry. For example, 7
				// cards in hand plus 3 being dragged gives 10 and an opacity of 0.34, while 9 plus
				// 0 keeps it at 1.
				systemInstance.CardsCountInPlaces.TryGetValue(systemInstance.PlayerHandZoneName, out playerCardsCounter);
				int dragCardsCounter;
				systemInstance.CardsCountInPlaces.TryGetValue("playerDrag", out dragCardsCounter);
                _hat.SetVisible(playerCardsCounter + dragCardsCounter >= 10 ? 0.34f : 1f);
            }
            else
            {
                _hat.SetVisible(1f);
            }
        }


		private void OnDisable()
		{
			if (GameLogicSelector.IsModelInitialized)
			{
				RemoveCallbacks();
			}
		}


		protected override void Close()
		{
			// Any ContentDialog among the navigation commands cancels the close entirely, so the
			// exit dialog is not opened over another dialog.
			if (NavigationController.IsInitialized)
			{
				foreach (INavigateCommand command in NavigationController.Instance.Commands)
				{
					if (command.View is ContentDialog)
					{
						return;
					}
				}
			}
			
			// The player leaves without a surrender prompt during recorded playback, after
			// surrendering, in single player, or when the multiplayer state is anything other than
			// GameStarted. Otherwise the exit dialog offers surrender through
			// OnSurrenderCompleted, plus a continue button with no action.
			if (GameRecorder.IsPlayingRecordedGame
			    || _userSurrender 
			    || GameLogicSelector.GameMode == GameModeType.Singleplayer 
			    || InstanceBase<MultiplayerModel>.Instance.State != MultiplayerModel.MultiplayerGameState.GameStarted)
			{
				TableUISystem.Instance.GoToLobby();
				_leftFinishedPlayers.Clear();
			}
			else
			{
				ShowViewHandler.ShowContentDialog<ExitView>("ExitTableDialog", "ExitView_LoseTitleText", (dialog, gameObject) =>
				     {
					     ExitView exit = gameObject.GetComponent<ExitView>();
					     
					     exit.BeginSetData()
						     .Add("ButtonAction", (Action)OnSurrenderCompleted)
						     .Add("ButtonContinueAction", null)
						     .Release();
				     }, false);
			}
		}

		public void OnCloseButtonClicked()
		{
			Close();
		}

		private void OnSurrenderCompleted()
		{
			// The flag is set before leaving so that later Game-state updates keep the Exit icon
			// and Close goes straight to the lobby.
			_userSurrender = true;
			InstanceBase<MultiplayerController>.Instance.ExitFromGame(true);
			UpdateBackButtonIcon(true);
		}

		private void UpdateBackButtonIcon(bool isExitNext)
		{
			_backButtonStates.Activate(isExitNext ? "Exit" : "Surrender");
		}

		private void OpenView<TType>(string id) where TType : UIView
		{
			// Does nothing if a view with this id is already active, so repeated clicks do not
			// open a second dialog.
			if (NavigationController.Instance.IsViewActive(id))
			{
				return;
			}
			
			TType dialog = UINavigatorData.GetViewByType<TType>();
			NavigationController.Instance.Show(dialog);
		}

		public void OnEmojiSmilesButtonClick()
		{
			OpenView<EmojiDialog>("EmojiDialog");
		}

		public void OnTextSmilesButtonClick()
		{
			OpenView<TextSmilesDialog>("TextSmilesDialog");
		}

		private void SendPlayerMessage(string message)
		{
			// The button's message string is used as the name of a TextMessageModel in the
			// collections.
			MessageSystem.SendSmile(PlayerDataStorage.PlayerId, CollectionsFacade.GetItemByName<TextMessageModel>(message), false);
		}

		private void OnActionsUpdated(EventArgs obj)
		{
			PlayerActionsEventArgs playerActionsEventArgs = obj as PlayerActionsEventArgs;
			if (playerActionsEventArgs.Actions == null)
			{
				Debug.Log("e.Actions == null");
				return;
			}

			// The role hint is shown whenever the list holds any action at all, including other
			// players' actions and MoveCard actions.
			TableUISystem.Instance.ShowRoleStateHint.Set(playerActionsEventArgs.Actions.Count > 0);
			
			List<ActionDescription> actions = playerActionsEventArgs.Actions;
			ActionDescription currentAction = null;
			// Takes the first non-null action that belongs to the local player and is not
			// MoveCard. For [MoveCard by me, X by another player, Y by me], Y is chosen. If none
			// is found, the button is hidden.
			foreach (ActionDescription action in actions)
			{
				if (action == null) continue;

				if (action.PlayerId == PlayerDataStorage.PlayerId && action.ActionType != "MoveCard")
				{
					currentAction = action;
					break;
				}
			}

			if (_actionButton != null)
			{
				if (currentAction == null)
					_actionButton.Hide();
				else
					_actionButton.ActionType = currentAction.ActionType;
			}

			// Only an action of the local player's own, other than MoveCard, notifies the avatar
			// and sends HideMessageByPlayer for the local player.
			if (currentAction != null)
			{
                if (_avatarView != null)
				{
					_avatarView.Notify(AvatarView.AvatarViewEvents.GetNewActions, typeof(AvatarView.AvatarViewEvents));
				}
				
				MessageSystem.SendSmile(PlayerDataStorage.PlayerId, new HideMessageByPlayer(), false);
			}
		}
		
		private void OnGameEnded(EventArgs obj)
		{
			_isGameStarted = false;
			_actionButton.Hide();
		}
		
		private void OnTableSetupFinished(EventArgs obj)
		{
			var args = (TableSetupFinishedEventArgs) obj;
			// A continued game leaves _isGameStarted and the left-player list as they were. Only a
			// new game marks the game as started and forgets earlier leavers.
			if (!args.IsContinue)
			{
				_isGameStarted = true;
				_leftFinishedPlayers.Clear();
			}
		}

		private void OnPlayerFinishedGame(EventArgs obj)
		{
			PlayerFinishedGameEventArgs playerFinishedGameEventArgs = obj as PlayerFinishedGameEventArgs;
			// Only the local player's finish hides the button, clears the started flag and
			// switches the back button to Exit. Other players finishing change nothing here.
			if (playerFinishedGameEventArgs.FinishedPlayer.Id.Equals(PlayerDataStorage.PlayerId))
			{
				_actionButton.Hide();
				_isGameStarted = false;
				UpdateBackButtonIcon(true);
			}
		}

		private void OnKickedFromGame(EventArgs obj)
		{
			ScenesSharedData.IsPlayerKicked = true;
			ResetGameSystem.Reset(ResetGameSystem.ResetType.DataAndTable);
			TableUISystem.Instance.GoToLobby();
		}
		
		private void OnFinishedPlayerLeaveGame(EventArgs obj)
		{
			var id= ((StringDataEventArgs) obj).Data;
			// The hint is shown only in multiplayer, and only for another player the model still
			// knows. That id is then recorded so the following ExitRoom event for the same player
			// is not shown a second time.
			if (id != PlayerDataStorage.PlayerId && SystemMessages.Instance != null && GameLogicSelector.GameMode == GameModeType.Multiplayer)
			{
				model.Player player = GameLogicSelector.Model.GetPlayerById(id);
				if (player != null)
				{
					SystemMessages.Instance.ShowRoomUserPresenceHint(id, player.Name, ResourcesService.Translate("PLAYER_EXIT_ROOM"));
					_leftFinishedPlayers.Add(id);
				}
			}
		}

		private void OnPlayerExitFromRoom(EventArgs obj)
		{
			PlayerExitFromRoomEventArgs args = (PlayerExitFromRoomEventArgs)obj;

			// Example: player P finishes and leaves, so FinishedPlayerLeave shows the hint and
			// records P. The ExitRoom event for P then arrives while no game is started and is
			// skipped. Once a new game has started, the same event shows the hint again.
			if (!_isGameStarted
			    && _leftFinishedPlayers.Contains(args.PlayerId))
			{
				return;	
			}
			
			if (args.PlayerId != PlayerDataStorage.PlayerId && SystemMessages.Instance != null && GameLogicSelector.GameMode == GameModeType.Multiplayer)
			{
				SystemMessages.Instance.ShowRoomUserPresenceHint(args.PlayerId, args.PlayerName, ResourcesService.Translate("PLAYER_EXIT_ROOM"));
			}
		}

		private void OnPlayerAddedToRoom(EventArgs obj)
		{
			NewPlayerAddedToRoomEventArgs args = (NewPlayerAddedToRoomEventArgs) obj;
			if (args.Player.Id != PlayerDataStorage.PlayerId && SystemMessages.Instance != null)
			{
				// A returning player is dropped from the left-player list so that their next exit
				// is reported.
				_leftFinishedPlayers.Remove(args.Player.Id);
				SystemMessages.Instance.ShowRoomUserPresenceHint(args.Player.Id, args.Player.Name, ResourcesService.Translate("PLAYER_ADD_TO_ROOM"));
			}
		}
	}
}
