/*
 * Drives an Animator through Normal, Pressed, Click and Disabled triggers from pointer events, and
 * fires events when interactability changes. The button counts as interactable only when its own
 * flag is set and no CanvasGroup on it or its parents is non-interactable. Update rechecks this
 * every frame but acts only on a change. Pointer down sets Press, and pointer up may set Click
 * before returning to Normal.
 */
using System.Collections.Generic;
using ByteSheep.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class ButtonClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField]
    private bool _interactable = true;
    [SerializeField]
    private AdvancedEvent _onNotInteractable;
    [SerializeField]
    private AdvancedEvent _onInteractable;
    [SerializeField]
    private UnityEvent _onClickCompliteEvent;
    [SerializeField]
    private UnityEvent _onClickEvent;

    public UnityEvent onClickCompleteEvent
    {
        get { return _onClickCompliteEvent; }
    }
    
    public UnityEvent onClickEvent
    {
        get { return _onClickEvent; }
    }

    [SerializeField] 
    private string _normalState = "Normal";
    [SerializeField] 
    private string _pressedState = "Pressed";
    [SerializeField] 
    private string _clickState = "Click";
    [SerializeField] 
    private string _disabledState = "Disabled";
    /// <summary>
    /// Null until the first check, so the first UpdateCurrentInteractable always fires one of the
    /// two events.
    /// </summary>
    private bool? _currentInteractable;

    /// <summary>
    /// None is only the starting value, so the first real ChangeState never matches it and always
    /// runs.
    /// </summary>
    private enum States { None, Normal, Press, Click, Disable }
    private States _currentStates = States.None;
    private bool _groupsAllowInteraction;
    
    public bool Interactable
    {
        get => _interactable;
        set
        {
            _interactable = value;
            UpdateCurrentInteractable();
        }
    }


    private Animator _animator;
    /// <summary>
    /// Group state is read first because IsInteractable depends on it. _animator is still null
    /// here, so these calls only record the state and trigger no animation.
    /// </summary>
    private void Awake()
    {
        OnCanvasGroupChanged();
        UpdateCurrentInteractable();

        // UpdateCurrentInteractable has just set _currentInteractable and the matching state, so
        // this call returns early.
        ChangeState(_currentInteractable.Value ? States.Normal : States.Disable);
        _animator = GetComponent<Animator>();
    }

    private bool IsInteractable()
    {
        return _groupsAllowInteraction && _interactable;
    }

    private void ChangeState(States state)
    {
        if (_currentStates == state)
            return;
        
        // Without an Animator the state is still tracked, so press and click logic keep working.
        if (_animator == null)
        {
            _currentStates = state;
            return;
        }

       
        string stateName;
        switch (state)
        {
            case States.Click:
                stateName = _clickState;
                break;
            case States.Disable:
                stateName = _disabledState;
                break;
            case States.Press:
                stateName = _pressedState;
                break;
            case States.Normal:
                // Skips the trigger when the animator is already in, or moving into, the normal
                // state, so the trigger is not queued again.
                if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_normalState) || _animator.GetNextAnimatorStateInfo(0).IsName(_normalState))
                {
                    _currentStates = state;
                    return;
                }
                stateName = _normalState;
                break;
            default:
                return;
        }

        _currentStates = state;
        _animator.SetTrigger(stateName);
    }

    public void OnClickComplite()
    {
        if (onClickCompleteEvent != null)
            onClickCompleteEvent.Invoke();
    }
    
    public void OnClickBegin()
    {
        if (onClickEvent != null)
            onClickEvent.Invoke();
    }

    private bool _select = false;
    /// <summary>
    /// &amp;&amp; binds tighter than ||. A click counts after a press whose pointer did not leave,
    /// or always on an object tagged WaitClick.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!IsInteractable())
            return;

        if (_select && _currentStates == States.Press || gameObject.CompareTag("WaitClick"))
        {
            ChangeState(States.Click);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!IsInteractable())
            return;
        _select = true;
        
        if (_currentStates != States.Disable)
            ChangeState(States.Press);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!IsInteractable())
            return;
        
        // The release runs the click check while _select is still set. The event system's click
        // that follows finds _select cleared and acts only for WaitClick objects.
        OnPointerClick(eventData);
        _select = false;
        
        if (_currentStates != States.Disable)
            ChangeState(States.Normal);
    }
    
    private readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();

    /// <summary>
    /// Unity calls this when a CanvasGroup above changes. It walks from this transform to the root
    /// and stops at the first transform holding a non-interactable group. For example, a parent
    /// panel with interactable false yields false and the Disable state.
    /// </summary>
    protected void OnCanvasGroupChanged()
    {
        // Figure out if parent groups allow interaction
        // If no interaction is blocked then we assume it is true.
        var groupAllowInteraction = true;
        Transform t = transform;
        while (t != null)
        {
            t.GetComponents(m_CanvasGroupCache);
            bool shouldBreak = false;
            for (var i = 0; i < m_CanvasGroupCache.Count; i++)
            {
                // if the parent group does not allow interaction
                // we need to break
                if (!m_CanvasGroupCache[i].interactable)
                {
                    groupAllowInteraction = false;
                    shouldBreak = true;
                }
            }

            if (shouldBreak)
                break;

            t = t.parent;
        }

        _groupsAllowInteraction = groupAllowInteraction;
        // When groups allow interaction, the current state is passed back, which ChangeState
        // ignores. The return to Normal comes from UpdateCurrentInteractable on the next Update.
        ChangeState(_groupsAllowInteraction ? _currentStates : States.Disable);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _select = false;
    }

    private void Update()
    {
        UpdateCurrentInteractable();
    }

    public void UpdateCurrentInteractable()
    {
        var interactable = IsInteractable();
        if (_currentInteractable != interactable || !_currentInteractable.HasValue)
        {
            _currentInteractable = interactable;
            if (interactable)
            {
                _onInteractable.Invoke();
                ChangeState(States.Normal);
            }
            else
            {
                _onNotInteractable.Invoke();
                // Dropping the selection stops a release after re-enabling from counting as a
                // click.
                _select = false;
                ChangeState(States.Disable);
            }
        }
    }
}
