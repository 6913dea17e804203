/*
 * Lets the player send one error report per game recording. Sending passes "UserError" to
 * GameRecorder.CriticalError and raises the foreground, which stays up until GameRecorder starts a
 * new record. In demo mode the foreground is raised at once and no record handler is added.
 */
using Assets.GameMode;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Messages.SystemMessages;
using UnityEngine;

namespace Assets.Scripts.GameTableUI.Components
{
  class ErrorReportComponent : MonoBehaviour
  {
    [SerializeField] private Transform _foreground;

    private bool _isReportAlreadySent;

    #region Unity events

    private void Awake()
    {
      _foreground.gameObject.SetActive(false);

      if (GameLogicSelector.GameMode == GameModeType.Demo)
      {
        _foreground.gameObject.SetActive(true);
      }
      else
      {
        GameRecorder.OnRecordStarted += HandleRecordStarted;
      }
    }

    private void OnEnable()
    {
      // Keeps the foreground raised after a re-enable once a report was sent in the current
      // record.
      if (_isReportAlreadySent)
      {
        _foreground.gameObject.SetActive(true);
      }
    }

    private void OnDestroy()
    {
      GameRecorder.OnRecordStarted -= HandleRecordStarted;
    }

    #endregion

    private void HandleRecordStarted()
    {
      _isReportAlreadySent = false;
      _foreground.gameObject.SetActive(false);
    }

    public void OnSendReport()
    {
      _isReportAlreadySent = true;

      GameRecorder.CriticalError("UserError", LogType.Warning);
      _foreground.gameObject.SetActive(true);

      if (SystemMessages.Instance != null)
      {
        SystemMessages.Instance.OnRecordGameSending();
      }
    }
  }
}
