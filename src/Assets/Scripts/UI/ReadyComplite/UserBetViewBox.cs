/*
 * Moves a bet box from one point to another along an animation curve, sampling optional wait, move
 * and end clips on the way. Init sets the path, speed and completion callback and leaves the
 * component disabled. SetValue writes the text and calls Run, which places the box at its start
 * and enables Update. Update then goes through three phases: an initial wait, the curved move, and
 * an end clip delayed by _waitRunEndAnimate. After those it calls the callback, destroys or keeps
 * the object and may raise _onHide.
 */
using System;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.UI.ReadyComplite
{
  public class UserBetViewBox : MonoBehaviour
  {
    private Action _onComlite;

    [SerializeField]
    private AnimationClip _animate;

    [SerializeField]
    private AnimationClip _animateWait;

    [SerializeField]
    private AnimationClip _animateEnd;

    private float _progress;
    private float _progressWaitAnimate;
    private float _progressEnd;

    [SerializeField]
    private float _waitRunEndAnimate;

    [SerializeField]
    private Text _bet;

    [SerializeField]
    private UnityEvent _onHide;

    public bool DontDestoy { get; set; }
    public bool HideOnDestroy { get; set; }

    public void SetValue(string value, bool dontRun)
    {
      if (_bet == null)
      {
        // Falls back to a child named Value when no Text was assigned.
        _bet = transform.FindChildDeep("Value").GetComponent<Text>();
      }

      if (_bet != null)
      {
        _bet.text = value;
      }

      _progressWaitAnimate = 0;
      _progress = 0;

      if (!dontRun)
      {
        Run();
      }
    }

    public void SetValue(string value)
    {
      SetValue(value, false);
    }

    public void Run()
    {
      if (_move != null)
      {
        _move(_progress);
        enabled = true;
      }
      else
      {
        enabled = false;
      }
    }

    private Action<float> _move;
    private float _coefProgress;
    private float _waitMoveTime;

    AnimationCurve _curve;
    internal void Init(float speed, Action comliteMoveBet, Vector3 from, Vector3 to, AnimationCurve curve = null, float waitMoveTime = 0)
    {
      _onComlite = comliteMoveBet;
      if (curve == null)
      {
        curve = AnimationCurve.Linear(0, 0, 1, 1);
      }
      _curve = curve;

      float dist    = Vector3.Distance(to, from);
      // Progress gained per second: a speed of 250 over a distance of 500 gives 0.5, so the move
      // takes 2 seconds.
      _coefProgress = speed / dist; 

      enabled       = false;
      _waitMoveTime = waitMoveTime;

      _move = (time) =>
      {
        transform.position = Vector3.Lerp(from, to, time);
      };

      // Starting below zero makes the end clip hold its first frame for _waitRunEndAnimate seconds
      // before it plays.
      _progressEnd = -_waitRunEndAnimate;
    }

    public void Update()
    {
      if (_move == null) return;

      // Past the move the end clip runs; once it finishes, or if there is none, the box completes,
      // and clearing _move stops every later Update.
      if (_progress >= 1)
      {
        if(_animateEnd == null || _progressEnd >= _animateEnd.length)
        {
          if(_animateWait != null)
          {
            _progressWaitAnimate = _animateWait.length;
          }

          // Pins progress so the final UpdateStep applies the position and move clip frame at
          // curve(1).
          _progress = 1;
          UpdateStep();
          if (_onComlite != null)
          {
            _onComlite();
          }

          if (!DontDestoy)
          {
            Destroy(gameObject, 0.01f);
          }

          if(HideOnDestroy)
          {
            if(_onHide != null)
            {
              _onHide.Invoke();
            }
          }

          _move = null;
          return;
        }
        else
        {
          _progressEnd += Time.deltaTime;
          if (_progressEnd < 0)
          {
            _animateEnd.SampleAnimation(gameObject, 0);
          }
          else
          {
            if (_progressEnd > _animateEnd.length)
            {
              _progressEnd = _animateEnd.length;
            }
            _animateEnd.SampleAnimation(gameObject, _progressEnd);
          }
          return;
        }
      }

      UpdateStep();

      float time = Time.deltaTime;

      // While waiting, only the wait clip advances; move progress stays put until the wait time
      // runs out.
      if(_waitMoveTime > 0)
      {
        _waitMoveTime        -= time;
        _progressWaitAnimate += time;
        return;
      }

      _progress += time * _coefProgress;

      if (_progress > 1)
      {
        _progress = 1;
      }

    }

    private void UpdateStep()
    {
      if (_waitMoveTime > 0)
      {
        if (_animateWait != null)
        {
          if (_progressWaitAnimate > _animateWait.length)
          {
            _progressWaitAnimate = _animateWait.length;
          }

          _animateWait.SampleAnimation(gameObject, _progressWaitAnimate);
        }
      }
      else if(_progress <= 1)
      {
        float addProgress = _curve.Evaluate(_progress);

        _move(addProgress);

        if (_animate != null)
        {
          _animate.SampleAnimation(gameObject, addProgress * _animate.length);
        }
      }
    }
  }
}
