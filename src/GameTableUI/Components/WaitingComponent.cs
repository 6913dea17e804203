/*
 * Drives the pre-game waiting panel from the table UI's game state. It shows the finding-players
 * or waiting-for-ready view, the ready button and its reminder vibration, and on game start hands
 * off to the chip-move animation. It is bound to TableUISystem.GameState while enabled, and each
 * state change both switches the view and sets panel visibility. Pressing ready checks chips in
 * multiplayer, then marks the player ready: it either attaches the demo controller, or records the
 * request and notifies the multiplayer controller. The start ends in CompleteSetupAnimation, which
 * moves bank and game state on to Game.
 */
using System;
using System.Collections;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Scripts.Extensions;
using Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GameTable;
using Extensions.Tasks;
using GameTableUI.Components.PregameWaiting.MoveChips;
using GameTableUI.Systems;
using gameLogic.eventArgs;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace GameTableUI.Components
{
  class WaitingComponent : MonoBehaviour
  {
    [NonSerialized] private bool _canHide;

    [SerializeField] private Button _readyButton;
    [SerializeField] private Text _tipText;
    [SerializeField] private Text _header;
    [SerializeField] private GameObject _spinner;
    [SerializeField] private GameObject _normal;
    [SerializeField] private MoveChipsHandler _moveChipsHandler;
    [SerializeField] private Text _bankBet;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private PrivateTableTumbler _privateTumbler;

    public float VibroByTime = 3;
    private ITask _coroutineVibro;

    private bool _isReady;
    private bool _vibroCall;
    private bool _readyButtonClicked;

    private TableUISystem TableUISystem
    {
      get { return TableUISystem.Instance; }
    }

    private bool IsVibroWork
    {
      get { return _coroutineVibro != null && _coroutineVibro.IsCallRun; }
    }

    /// <summary>
    /// Pausing stops a pending vibration; resuming restarts it only while the ready button is
    /// shown.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
      if (pause && IsVibroWork)
      {
        _vibroCall = false;
        _coroutineVibro.Stop();
      }
      else if (!pause && !IsVibroWork && _readyButton.gameObject.activeInHierarchy)
        {
          TryStartVibro();
        }
    }

    private void OnEnable()
    {
      SyrinoLogger.Log("WaitingComponent::OnEnable");

      TableUISystem.GameState.Bind(OnChangeUIState);
    }

    private void OnDisable()
    {
      // Clearing _isReady makes a re-enabled panel show the ready button again in the
      // waiting-ready state.
      TableUISystem.GameState.DetachAction(OnChangeUIState);
      _isReady = false;
    }

    private void OnChangeUIState(UIGameState gameState)
    {
      // Seconds since the state last changed; above one second the game start counts as already
      // under way and the chip animation is skipped.
      var delay = Time.time - TableUISystem.GameState.TimeLastChanged;
      SyrinoLogger.LogFormat("WaitingComponent::OnChangeUIState new state is {0}", gameState);

      switch (gameState)
      {
        case UIGameState.WaitingOtherPlayers:
          ActivateWaitingOtherPlayers();
          break;

        case UIGameState.WaitingReadyPlayers:
          ActivateWaitingOthersReady();
          break;

        case UIGameState.StartGame:
          bool isControllerDemo = GameLogicSelector.GameMode == GameModeType.Demo;
          StartGame(isControllerDemo || delay > 1 /* Game already starts */);
          break;
        
      }

      // Relies on the enum order: only states after Reset and before Game show the panel, so
      // Reset, Game and any later state hide it and stop it from blocking raycasts.
      var isVisible = gameState > UIGameState.Reset && gameState < UIGameState.Game;
      SetVisible(isVisible);
    }

    private void SetVisible(bool value)
    {
      _canvasGroup.alpha = value ? 1 : 0;
      _canvasGroup.blocksRaycasts = value;
      _privateTumbler.UpdateValue();
    }

    private void ActivateWaitingOtherPlayers()
    {
      if (this.IsDestroy()) return;
      
      SyrinoLogger.Log("WaitingComponent::ActivateWaitingOtherPlayers begin");

      ChangeReadyButtonActive(false);

      TableUISystem.BankState.Set(UIBankState.Bet);
      _moveChipsHandler.Visible(false);
      _normal.SetActive(true);

      _tipText.gameObject.SetActive(false);
      _header.gameObject.SetActive(true);
      _spinner.gameObject.SetActive(true);

      _isReady = false;

      _header.text = ResourcesService.Translate("WAITING_VIEW_FINDING_PLAYERS");

      SyrinoLogger.Log("WaitingComponent::ActivateWaitingOtherPlayers end");
    }

    private void ActivateWaitingOthersReady()
    {
      if (this.IsDestroy()) return;

      SyrinoLogger.Log("WaitingComponent::ActivateWaitingOthersReady begin");

      // Once ready, the button and tip give way to the header and spinner with the wait-for-others
      // text; before that the header text is left as it was.
      ChangeReadyButtonActive(!_isReady);

      _moveChipsHandler.Visible(false);
      TableUISystem.BankState.Set(UIBankState.Bet);
      _normal.SetActive(true);

     
      _tipText.gameObject.SetActive(!_isReady);

      _header.gameObject.SetActive(_isReady);
      _spinner.gameObject.SetActive(_isReady);

      if (_isReady)
      {
        _header.text = ResourcesService.Translate("WAITING_VIEW_WAIT_READY_OTHER_PLAYER");
      }

      SyrinoLogger.Log("WaitingComponent::ActivateWaitingOthersReady end");
    }

    private void ChangeReadyButtonActive(bool value)
    {
      SyrinoLogger.LogFormat("WaitingComponent::ChangeReadyButtonActive begin isActive: {0}", value);

      _readyButton.gameObject.SetActive(value);

      // Checks activeInHierarchy, so a button under an inactive parent does not start the
      // vibration.
      if (_readyButton.gameObject.activeInHierarchy)
      {
        TryStartVibro();
      }
      else if (_coroutineVibro != null)
      {
        // Clearing _vibroCall also blocks the final check in Vibro, not only the task.
        _vibroCall = false;
        _coroutineVibro.Stop();
      }

      SyrinoLogger.LogFormat("WaitingComponent::ChangeReadyButtonActive end isActive: {0}", value);
    }

    private void TryStartVibro()
    {
      // The task is created once and restarted on later calls.
      if (_coroutineVibro == null)
      {
        _coroutineVibro = new TaskCoroutine(Vibro);
      }

      _coroutineVibro.Start();
    }

    private IEnumerator Vibro()
    {
      _vibroCall = true;
      // Vibrates only in the table scene: it leaves at once elsewhere or before the scene switcher
      // is initialized, and after the VibroByTime wait it holds off while a scene switch is in
      // progress.
      if (!SceneSwitcher.IsInitialized ||
          !SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Table))
      {
        yield break;
      }
      var sceneSwitcher = SceneSwitcher.Instance;

      yield return new WaitForSeconds(VibroByTime);

      while (sceneSwitcher.IsDestroy() || sceneSwitcher.IsSceneSwitching)
      {
        yield return null;
      }

      if (_vibroCall &&
          SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Table))
      {
        Handheld.Vibrate();
      }
    }

    public void OnReadyButtonClicked()
    {
      _readyButtonClicked = true;

      // Only multiplayer checks the balance against the room bet; in other modes the player is
      // always let ready.
      if (GameLogicSelector.GameMode == GameModeType.Multiplayer &&
          PlayerDataStorage.Chips < PlayerDataStorage.CurrentRoom.Bet)
      {
        TableUISystem.Instance.ShowRoomError(new StringDataEventArgs(
            ResourcesService.Translate("NOT_CHIPS_ACTIVITY_TITLE")));
      }
      else
      {
        OnReady();
      }
    }

    private void OnReady()
    {
      _readyButtonClicked = false;
      ChangeReadyButtonActive(false);
      _isReady = true;

      //Не отправляем при демо. Для демо отдельно бот логик.
      if (ScenesSharedData.IsDemonstrationGame)
      {
        _canvasGroup.alpha = 0;
        _canvasGroup.blocksRaycasts = false;

        ControllerAdapter.Instance.AttachToRoom(null);
      }
      else
      {
        // Rerunning the waiting-ready view with _isReady set swaps the button for the header and
        // spinner.
        GameRecorder.PushRequest("Player press READY BUTTON");
        ActivateWaitingOthersReady();

        if (GameLogicSelector.GameMode == GameModeType.Multiplayer)
        {
          MultiplayerController.Instance.SetReadyToPlay();
        }
      }
    }

    private void StartGame(bool force)
    {
      _normal.gameObject.SetActive(false);
      // A forced start goes straight to the Game state; otherwise the chip animation's end
      // callback does it.
      if (force)
      {
        TableUISystem.BankState.Set(UIBankState.EmptyBank);
        CompleteSetupAnimation();
      }
      else
      {
        ChangeReadyButtonActive(false);
        TableUISystem.BankState.Set(UIBankState.EmptyBank);
        try
        {
          _moveChipsHandler.gameObject.SetActive(true);
          _moveChipsHandler.OnCompliteEndMove(CompleteSetupAnimation);
          _moveChipsHandler.Run();
        }
        catch (Exception)
        {
          CompleteSetupAnimation();
        }
      }
    }

    private void CompleteSetupAnimation()
    {
      TableUISystem.BankState.Set(UIBankState.Bank);
      TableUISystem.GameState.Set(UIGameState.Game);
      _isReady = false;
    }
  }
}
