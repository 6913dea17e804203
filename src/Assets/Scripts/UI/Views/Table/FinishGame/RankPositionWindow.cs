/*
 * Shows an end-of-game window that rolls a strip of rank labels from the previous rank to the new
 * one while counting the score up. Show stores the values and triggers the Show animation. The
 * animator then calls OnShow, which starts the score count and picks the roll direction.
 * OnRollStarted and OnRollEnded advance one rank per roll loop until the target is reached and the
 * window hides. OnHide or disabling resets _isShown and stops the score count, and Show is ignored
 * until that happens.
 */
using System.Collections;
using Assets.Scripts.Extensions;
using Assets.Scripts.Services;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Table.FinishGame
{
  internal class RankPositionWindow : View<ModelView>
  {
    private const float ScoreRepaintDurationSec = 1.5f;

    private static readonly int RollUpHash         = Animator.StringToHash("RollUp");
    private static readonly int RollDownHash       = Animator.StringToHash("RollDown");
    private static readonly int StopHash           = Animator.StringToHash("Stop");
    private static readonly int ShowHash           = Animator.StringToHash("Show");
    private static readonly int HideHash           = Animator.StringToHash("Hide");

    [SerializeField] private Animator _animator;
    [SerializeField] private Text[]   _rankLabels;

    private int    _currentTurnsCount;
    private int    _totalTurnsCount;
    private int    _startRank;
    private int    _endRank;
    private int    _startScore;
    private int    _endScore;
    private Coroutine _changeScoreCoroutine;
    private bool   _isShown;

    [BindProperty(typeof(Text), "RankText", "text", "", true)]
    public string ScoreText
    {
      get => GetPropertyValue<string>(() => ScoreText);
      set => OnPropertyChanged(() => ScoreText, value.GetCompleteFormattedString());
    }
    [BindProperty(typeof(Transform), "Prize", "position", "", true)]
    public Vector3 PrizePos
    {
      get => GetPropertyValue<Vector3>(() => PrizePos);
      set => OnPropertyChanged(() => PrizePos, value);
    }

    public void Show(int prevRank, int rank, int prevScore, int score)
    {
      if (_isShown) return;

      _isShown  = true;
      _startRank   = prevRank;
      _endRank     = rank;
      _startScore  = prevScore;
      _endScore    = score;

      _currentTurnsCount   = 0;
      // One roll loop per rank step, so going from rank 7 to rank 3 takes 4 loops.
      _totalTurnsCount     = Mathf.Abs(_endRank - _startRank);
      ScoreText            = prevScore.ToString();

      RepaintRankLabels();
      ShowWindow();
    }

    #region Unity events

    private void OnDisable()
    {
      CleanUp();
    }

    #endregion

    private void ShowWindow()
    {
      _animator.SetTrigger(ShowHash);
    }

    private void HideWindow()
    {
      _animator.SetTrigger(HideHash);
    }

    private void StartRollUp()
    {
      _animator.SetTrigger(RollUpHash);
    }

    private void StartRollDown()
    {
      _animator.SetTrigger(RollDownHash);
    }

    private void StopRollingLoop()
    {
      _animator.SetTrigger(StopHash);
    }

    #region Animation callbacks

    private void OnShow()                                // Animation event
    {
      var rankDelta     = _endRank  - _startRank;

      _changeScoreCoroutine = StartCoroutine(RepaintScoreAsync());

      // A larger rank number rolls down and a smaller one rolls up; an unchanged rank hides
      // straight away while the score still counts.
      if (rankDelta > 0)
      {
        StartRollDown();
      }
      else if (rankDelta < 0)
      {
        StartRollUp();
      }
      else
      {
        HideWindow();
      }
    }

    private void OnRollStarted()                         // Animation event
    {  
      var tickCount = _totalTurnsCount - _currentTurnsCount;
      // Speed is the remaining steps plus one, so with 4 steps the loops play at 5x, 4x, 3x and
      // 2x, slowing toward the target.
      _animator.speed = tickCount + 1;

      RepaintRankLabels();
    }

    private void OnRollEnded()                           // Animation event
    {
      _currentTurnsCount++;

      // The incremented count is read by RepaintRankLabels at the next roll start, which shifts
      // the labels one rank further.
      if (_totalTurnsCount > _currentTurnsCount) return;

      StopRollingLoop();
      HideWindow();
    }

    private void OnHide()                                // Animation event
    {
      CleanUp();
    }

    #endregion

    private void RepaintRankLabels()
    {
      // Puts the current rank on label index halfLabels. With 5 labels, half is 2 because
      // RoundToInt rounds 2.5 to even, so rank 1 shows blank, blank, 1, 2, 3; ranks below 1 stay
      // empty.
      var dir           = (int)Mathf.Sign(_endRank - _startRank);
      var rank          = _startRank + dir * _currentTurnsCount;
      var labelsCount   = _rankLabels.Length;
      var halfLabels    = Mathf.RoundToInt(labelsCount / 2.0f);
      var minRank       = rank - halfLabels;

      for (var i = 0; i < labelsCount; i++)
      {
        var label = _rankLabels[i];
        label.text = minRank > 0 ? minRank.ToString() : string.Empty;
        ++minRank;
      }
    }

    private IEnumerator RepaintScoreAsync()
    {
      var startTime   = Time.time;
      var scoreDelta  = _endScore - _startScore;
      var currentScore = _startScore;

      // Counts linearly over 1.5 seconds: 100 to 400 shows 250 after 0.75 s, and Min keeps the
      // last frame from overshooting. If the score does not rise, the loop never runs and the
      // previous score stays shown.
      while (currentScore < _endScore)
      {
        currentScore = _startScore + (int)(scoreDelta * (Time.time - startTime) / ScoreRepaintDurationSec);
        ScoreText    = Mathf.Min(currentScore, _endScore).ToString();

        yield return null;
      }
    }

    private void CleanUp()
    {
      _isShown = false;

      if (_changeScoreCoroutine != null)
      {
        StopCoroutine(_changeScoreCoroutine);
      }
    }

  }
}
