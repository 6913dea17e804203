/*
 * Animates each player's table bet flying from their chip slot into the bank, then counts the
 * pooled amount up on a text. Run assigns one UserBetViewBox per player and lowers the shown chip
 * balance by the room bet. Every box, and every player without a slot zone, reports back through
 * ComliteMoveBet. When the last one reports, the EndMove trigger plays the animator clip. Its
 * events move the bet text to the bank and finally invoke the action set by OnCompliteEndMove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.UI.ReadyComplite;
using GameTableCore;
using GameTableCore.Systems;
using GameTableUI.Systems;
using model;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace GameTableUI.Components.PregameWaiting.MoveChips
{
  [RequireComponent(typeof(Animator))]
  public class MoveChipsHandler : MonoBehaviour
  {
    public const string BankPositionKey = "HeaderBankPosition";

    private const float Speed = 250f;

    [SerializeField]
    private AnimationCurve _curve;

    private Animator       _animator;

    [SerializeField]
    private Transform _bankIcon;

    private int       _complite;
    private Action    _onEndMove;

    [SerializeField]
    private Transform _moveBetsContent;

    private int    _currentMoney;
    private float  _time;

    [SerializeField]
    private Text     _betText;
    private Vector3  _baseBetTextPosition;

    private int     _moneyBet;
    private int     _moneyAdd;

    [SerializeField]
    private UserBetViewBox[] _moveBets;

    private Vector3  _targetMovePosition;

    private void Awake()
    {
      _baseBetTextPosition = _betText.transform.localPosition;
    }

    private void Start()
    {
      _animator = GetComponent<Animator>();
    }

    public void Run()
    {
      List<Player> players = GameTableSystem.Instance.PlayersData;

      _targetMovePosition = ZonesData.Instance.GetData(BankPositionKey).Position;

      _currentMoney = 0;
      _moneyAdd = 0;
      _time = 0;

      _moneyBet = PlayerDataStorage.CurrentRoom.Bet;
      
      Visible(true);

      // Counted down once per player in ComliteMoveBet; EndMove fires when it reaches zero.
      _complite = players.Count;

      string strMoney = PlayerDataStorage.CurrentRoom.Bet.ToString();
      TableUISystem.Instance.GameChips.Set(PlayerDataStorage.Chips - _moneyBet);

      int currMovedBetId = 0;
      Camera camera = GetComponentInParent<Canvas>().rootCanvas.worldCamera;

      for (int i = 0; i < players.Count; i++)
      {
        string key     = players[i].Id + "_chipsSlot";
        // Boxes are taken by player index, so _moveBets needs at least as many entries as there
        // are players; a player without a slot zone still uses up its box.
        var moveBet    = _moveBets[currMovedBetId++];
        ZonesData.TransformData position = ZonesData.Instance.GetData(key);
        if (position == null)
        {
          ComliteMoveBet();
          continue;
        }

        // The local player's slot position is used as a world point as is; other slots are read as
        // viewport coordinates and converted through the root canvas camera.
        Vector3 target = players[i].Id == PlayerDataStorage.PlayerId ? position.Position : camera.ViewportToWorldPoint(position.Position);
        target.z       = transform.position.z;
        // Moves from the slot to the bank icon after a 0.6 s wait; at 250 units per second a
        // 500-unit path takes 2 s.
        moveBet.Init(Speed, ComliteMoveBet, target, _bankIcon.position, _curve, 0.6f);
        moveBet.DontDestoy  = true;
        moveBet.HideOnDestroy = true;
        moveBet.SetValue(strMoney.GetCompleteFormattedString());
      }
    }

    internal void Visible(bool v)
    {
      if(this.IsDestroy()) return;

      try
      {
        this.gameObject.SetActive(v);
        var group = GetComponentInChildren<CanvasGroup>();
        group.alpha = v ? 1 : 0;
      }
      catch (Exception ex)
      {
        RemoteLogger.Instance.LogException(ex, string.Empty);
      }
     
    }
    private void ComliteMoveBet()
    {
      _complite--;
      // Each arrival adds one room bet to the pot target and restarts the count-up easing.
      _moneyAdd += _moneyBet;
      _time = 0;

      if (_complite == 0)
      {
        _animator.SetTrigger("EndMove");
      }
    }

    private void Update()
    {
      if (_currentMoney < _moneyAdd)
      {
        // Eases toward the pot: from 100 to 200 with _time at 0.1 it shows 110, and since _time
        // grows by 5 per second the target is reached 0.2 s after the last reset.
        _currentMoney = (int)Mathf.Lerp(_currentMoney, _moneyAdd, _time);
        _betText.text = _currentMoney.ToString().GetCompleteFormattedString();
        _time += Time.deltaTime * 5;
      }
    }

    public void OnCompliteEndMove(Action action)
    {
      _onEndMove = action;
    }         

    private void CompliteEndMove()                   // Animation event
    {
      if (_onEndMove != null)
      {
        _onEndMove.Invoke();
      }

      _betText.transform.localPosition = _baseBetTextPosition;
      _betText.text                    = string.Empty;
    }

    private void StartMoveTextBet(float time)        // Animation event
    {
      StartCoroutine(MoveTextBet(time));
    }

    private IEnumerator MoveTextBet(float coefTime)
    {      
      float progress = 0.0f;
      Vector3 startPos = _betText.transform.position;
      Vector3 endPos = _targetMovePosition;

      while (progress < 1)
      {
        // coefTime, passed by the animation event, is the travel time in seconds.
        progress += Time.deltaTime / coefTime;
        _betText.transform.position = Vector3.Lerp(startPos, endPos, progress);
        yield return null;
      }
    }
  }
}
