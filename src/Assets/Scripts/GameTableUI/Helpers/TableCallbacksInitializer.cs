using System;
using GameTableUI.Systems;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.GameTableUI.Helpers
{
  /// <summary>
  /// Keeps table callbacks attached only while the table UI is active, and detaches them when it is
  /// deactivated.
  /// </summary>
  class TableCallbacksInitializer
  {
    private readonly Action _addCallbacks;
    private readonly Action _removeCallbacks;

    private bool _isInitialized;

    public TableCallbacksInitializer(Action addCallbacks, Action removeCallbacks)
    {
      _addCallbacks    = addCallbacks;
      _removeCallbacks = removeCallbacks;
    }

    public void Check()
    {
      if (TableUISystem.Instance == null)
      {
        return;
      }

      // On every change of the active state, detaches and reattaches only while active; removing
      // first avoids duplicate subscriptions.
      if (TableUISystem.Instance.IsActive != _isInitialized)
      {
        _removeCallbacks();
        if (TableUISystem.Instance.IsActive)
        {
          _addCallbacks();
        }
        _isInitialized = TableUISystem.Instance.IsActive;
      }

      if (TableUISystem.Instance.IsDeactivated == _isInitialized)
      {
        _removeCallbacks();
      }
      // Remembers the active state for the next call, even when the instance was just deactivated.
      _isInitialized = TableUISystem.Instance.IsActive;
    }
  }
}
