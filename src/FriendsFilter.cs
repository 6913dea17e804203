/*
 * Turns three toggles into a friend-list sort type and raises OnValueChange when that type
 * changes. Only a toggle switching on selects a type; switching one off does nothing. Start wires
 * the listeners, then reads the toggles once to set the initial type and reports it to current
 * subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal class FriendsFilter : MonoBehaviour
{
    /// <summary>
    /// None is the default of _currentValue before InitFilter runs; no toggle maps to it.
    /// </summary>
    public enum Type
    {
        None,
        ByPopularity,
        ByOnlineStatus,
        ByNewness
    }

    [SerializeField] private Toggle _toggleNew;
    [SerializeField] private Toggle _togglePopular;
    [SerializeField] private Toggle _toggleOnline;

    private Type _currentValue;

    /// <summary>
    /// Only handlers added before Start hear the initial value; later subscribers only hear
    /// changes.
    /// </summary>
    public event Action<Type> OnValueChange;

    public Type CurrentType => _currentValue;

    private void Start()
    {
        ClearEvents();
        _toggleNew.onValueChanged.AddListener(OnToggleNewValueChange);
        _togglePopular.onValueChanged.AddListener(OnTogglePopularValueChange);
        _toggleOnline.onValueChanged.AddListener(OnToggleOnlineValueChange);

        InitFilter();
    }

    private void OnDestroy()
    {
        ClearEvents();
    }

    private void ClearEvents()
    {
        _toggleNew.onValueChanged.RemoveListener(OnToggleNewValueChange);
        _togglePopular.onValueChanged.RemoveListener(OnTogglePopularValueChange);
        _toggleOnline.onValueChanged.RemoveListener(OnToggleOnlineValueChange);
    }

    private void OnToggleOnlineValueChange(bool arg)
    {
        // Reads isOn rather than arg, so only the switch-on event selects a type.
        if (_toggleOnline.isOn)
        {
            HandleToggleValueChange(Type.ByOnlineStatus);
        }
    }

    private void OnTogglePopularValueChange(bool arg)
    {
        if (_togglePopular.isOn)
        {
            HandleToggleValueChange(Type.ByPopularity);
        }
    }

    private void OnToggleNewValueChange(bool arg)
    {
        if (_toggleNew.isOn)
        {
            HandleToggleValueChange(Type.ByNewness);
        }
    }

    private void HandleToggleValueChange(Type newType)
    {
        var shouldEmitValueChangeEvent = false;

        // With no subscribers the value is still stored, just not reported.
        if (newType != _currentValue && OnValueChange != null)
            shouldEmitValueChangeEvent = true;

        _currentValue = newType;

        if (shouldEmitValueChangeEvent)
            OnValueChange(_currentValue);
    }

    private void InitFilter()
    {
        // The order of checks gives new priority over online. Popular is the fallback, so with no
        // toggle on the type is still ByPopularity.
        if (_toggleNew.isOn)
        {
            _currentValue = Type.ByNewness;
        }
        else if (_toggleOnline.isOn)
        {
            _currentValue = Type.ByOnlineStatus;
        }
        else
        {
            _currentValue = Type.ByPopularity;
        }

        // The initial value is raised without comparing it to the earlier value.
        if (OnValueChange != null)
            OnValueChange(_currentValue);
    }
}
