/*
 * Fades a CanvasGroup between hidden and shown by moving _time between 0 and _timeLength and
 * setting alpha to their ratio. Show and Hide choose the direction, start point and end value,
 * then CallRun turns off raycasts and interaction. EffectsBehaviour calls LateUpdate each frame to
 * advance the fade. On arrival, CallCompleted decides whether the group is shown and turns
 * interaction back on if so. An optional listener on UIEventsCallbackController hides the group
 * when the screen is clicked outside a given rect.
 */
using System;
using Zentenex.Architecture.BaseClasses;
using UI.Events;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Extensions.UIAnimateEffects.Effects
{
    [Serializable]
    public sealed class VisibleController : BaseEffect
    {
	    [SerializeField]
	    private CanvasGroup _canvasGroup;
   
	    [SerializeField]
	    private float _time;
	    [SerializeField]
	    private float _timeLength;
	    /// <summary>
	    /// The sign gives the direction. Each LateUpdate moves _time by deltaTime times this value,
	    /// so with timeLength 0.5 the speed is 2 and a full fade takes 0.25 seconds.
	    /// </summary>
	    [SerializeField]
	    private float _speed;
	    [SerializeField]
	    private float _endValue;
 
	    [SerializeField]
	    private bool _isShow;

	    private RectTransform _contentZone;

	    [NonSerialized]
	    private Camera _camera;
	    
#region Constructors / Static

	    /// <summary>
	    /// Starts from the group's current alpha: alpha 0.8 with length 0.5 gives _time 0.4, which
	    /// is past half of 0.5, so the group counts as shown. Passing false keeps the effect in
	    /// EffectsBehaviour's list between fades.
	    /// </summary>
	    public VisibleController(CanvasGroup canvasGroup, float timeLength) : base(false)
	    {
		    _canvasGroup = canvasGroup;
		    _timeLength = timeLength;

		    _speed = 1.0f / timeLength;
		    _time = _canvasGroup.alpha * _timeLength;

		    _isShow = _time > _timeLength / 2.0f;
	    }

	    public bool IsShow => _isShow;

	    /// <summary>
	    /// True when the last fade direction was toward shown, and also before any Hide.
	    /// </summary>
	    public bool IsNextShow => _speed > 0;

	    /// <summary>
	    /// Stores the zone even when the callback controller is not initialized yet, but in that
	    /// case registers nothing. A null zone removes the listener. Returns this for chaining.
	    /// </summary>
	    public VisibleController SetCloseClickOverZone(RectTransform content)
	    {
		    _contentZone = content;

		    if (!UIEventsCallbackController.IsInitialized)
		    {
				return this;
		    }

		    if (_contentZone != null)
		    {
			    UIEventsCallbackController.Instance.OnClick.AddListener(OnScreenClick);
		    }
		    else
		    {
			    UIEventsCallbackController.Instance.OnClick.RemoveListener(OnScreenClick);
		    }

		    return this;
	    }

	    /// <summary>
	    /// Reuses the object's CanvasGroup or adds one, then registers the controller with the
	    /// object's EffectsBehaviour.
	    /// </summary>
	    public static VisibleController Create(
		    RectTransform rectTransform,
		    float time, bool
		    closeOverClick,
		    CanvasGroup canvasGroup = null)
	    {
		    if (canvasGroup == null)
		    {
			    canvasGroup = rectTransform.GetComponent<CanvasGroup>();
			    if (canvasGroup == null)
				    canvasGroup = rectTransform.gameObject.AddComponent<CanvasGroup>();
		    }

		    var visibleController = new VisibleController(canvasGroup, time);

		    rectTransform.AddEffect(visibleController);

		    if (closeOverClick)
		    {
			    visibleController.SetCloseClickOverZone(rectTransform);
		    }

		    return visibleController;
	    }

	    public static VisibleController Create(
		    GameObject content,
		    float time, bool
		    closeOverClick,
		    CanvasGroup canvasGroup = null)
	    {
		    if (canvasGroup == null)
		    {
			    canvasGroup = content.GetComponent<CanvasGroup>();
			    if (canvasGroup == null)
				    canvasGroup = content.AddComponent<CanvasGroup>();
		    }

		    var visibleController = new VisibleController(canvasGroup, time);

		    content.AddEffect(visibleController);

		    if (closeOverClick)
		    {
			    // The cast throws unless the object's transform is a RectTransform.
			    visibleController.SetCloseClickOverZone((RectTransform)content.transform);
		    }

		    return visibleController;
	    }

	    #endregion

	    /// <summary>
	    /// Ignores clicks while hidden. The camera is taken once from the root canvas and then
	    /// cached.
	    /// </summary>
	    private void OnScreenClick(Vector2 point)
	    {
		    if(!IsShow || _contentZone == null)
			    return;

		    if (_camera == null)
		    {
			    _camera = _contentZone.GetComponentInParent<Canvas>().rootCanvas.worldCamera;
		    }

		    if (!RectTransformUtility.RectangleContainsScreenPoint(_contentZone, point, _camera))
		    {
			    this.Hide();
		    }
	    }

#region Methods

	    public override void Run()
	    {
		    this.Toogle();
	    }

	    public void Toogle()
	    {
		    if (_isShow)
		    {
			    Hide();
		    }
		    else
		    {
			    Show();
		    }
	    }

	    public void Hide()
	    {
		    // Ignored while a fade runs. The fade starts from fully shown whatever the current
		    // alpha is.
		    if(IsRun)
				return;

			_speed = -Mathf.Abs(_speed);
		    _time = _timeLength;
		    _endValue = 0;
		    this.CallRun();
	    }

	    public void Show()
	    {
		    // Ignored while a fade runs. The fade starts from fully hidden whatever the current
		    // alpha is.
		    if(IsRun)
			    return;
			
			_speed = Mathf.Abs(_speed);
		    _time = 0;
		    _endValue = _timeLength;
		    this.CallRun();
	    }

	    #endregion

#region Unity Functions

	    /// <summary>
	    /// All progress happens in LateUpdate.
	    /// </summary>
	    public override void Update(float time){ }

	    protected override void CallRun()
	    {
			_canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;

			base.CallRun();
	    }

	    protected override void CallCompleted()
	    {
		    // After the snap in LateUpdate, _time is either 0 or _timeLength, so this reads the
		    // fade's end state.
		    _isShow = _time > _timeLength / 2.0f;

		    if (_isShow)
		    {
			    _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
		    }

			base.CallCompleted();
	    }

	    public override void LateUpdate(float time)
	    {
		    _time += time * _speed;
		    // Completes on reaching either end. For example, _time 0.45 plus a step of 0.1 passes
		    // 0.5, so it snaps to _endValue, draws, and then completes.
		    if (_speed > 0 ? _time >= _timeLength : _time <= 0)
		    {
			    _time = _endValue;

			    UpdateGraphics();

			    this.CallCompleted();
		    }
		    else
		    {
			    this.UpdateGraphics();
		    }
	    }

#endregion

	    private void UpdateGraphics()
	    {
		    _canvasGroup.alpha = _time / _timeLength;
	    }
    }
}
