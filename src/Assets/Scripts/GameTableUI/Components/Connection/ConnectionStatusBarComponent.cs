/*
 * Drives a signal-bar indicator from ping/pong timestamps, with checks throttled to one every
 * CheckDelta unscaled seconds. Each check shows one more bar when the last pong is at most 500 ms
 * old, and hides one otherwise. A pong older than VeryBadConnectionDelta seconds switches the
 * colors to Bad for VeryBadConnectionTimeout seconds, after which they return to Good. The
 * extended panel receives the status after every check. Awake must run first, because it sets the
 * bar counters and the starting colors.
 */
using System;
using Zentenex.Helper.PrefabsManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Components.Connection
{
	public class ConnectionStatusBarComponent : MonoBehaviour
	{
		/// <summary>
		/// Uses unscaled time, so a changed time scale does not change how often the check runs.
		/// </summary>
		private const float CheckDelta = 0.7f;

		private const float VeryBadConnectionTimeout = 15f;
		private const float VeryBadConnectionDelta = 3f;

		[SerializeField] private Image[] _bars = default;
		[SerializeField] private Image _mainBackground;
		[SerializeField] private RectTransform _arrowImage;
		[SerializeField] private ConnectionBarExtendedPanelComponent _extendedPanel;
		[SerializeField] private ColorCategory _colors;

		public enum ConnectionStatus
		{
			None,
			Good,
			Average,
			Bad
		}

		private ConnectionStatus _currentStatus;
		private float _nextCheckTime;
		private float _veryBadConnectionEndTime;

		/// <summary>
		/// The first _activeBars entries of _bars are visible, so the value is also the index of
		/// the next bar to show.
		/// </summary>
		private int _activeBars;
		private int _maxBars;

		private void Awake()
		{
			// Assumes every bar starts out visible in the scene.
			_activeBars = _bars.Length;
			_maxBars = _bars.Length;
			_currentStatus = ConnectionStatus.Good;
			_mainBackground.color =_colors.Dictionary["GoodBack"];
			foreach (var bar in _bars)
			{
				bar.color = _colors.Dictionary["GoodBars"];
			}
		}

		public void UpdateStatus(DateTime lastPing, DateTime lastPong, DateTime lastResponse)
		{
			if (Time.unscaledTime > _nextCheckTime)
			{
				_nextCheckTime = Time.unscaledTime + CheckDelta;

				// Only lastPong affects the result; lastPing and lastResponse are not read.
				if ((DateTime.UtcNow - lastPong).TotalMilliseconds > 500)
				{
					DecreaseBars();
				}
				else
				{
					IncreaseBars();
				}

				if (_currentStatus != ConnectionStatus.Bad)
				{
					if ((DateTime.UtcNow - lastPong).TotalSeconds > VeryBadConnectionDelta)
					{
						// Bad lasts a fixed 15 s from entry, and staying stale does not extend it,
						// because the check above is skipped while Bad.
						_veryBadConnectionEndTime = Time.unscaledTime + VeryBadConnectionTimeout;
						_currentStatus = ConnectionStatus.Bad;

						_mainBackground.color = _colors.Dictionary["BadBack"];

						foreach (var bar in _bars)
						{
							bar.color = _colors.Dictionary["BadBars"];
						}
					}
				}

				// Example: a pong goes stale at t=10, so Bad holds until t=25. At the first check
				// after that the status returns to Good. If the pong is still over 3 s old, the
				// next check 0.7 s later turns it Bad again.
				if ((_currentStatus == ConnectionStatus.Bad) && (Time.unscaledTime > _veryBadConnectionEndTime))
				{
					_currentStatus = ConnectionStatus.Good;

					_mainBackground.color = _colors.Dictionary["GoodBack"];

					foreach (var bar in _bars)
					{
						bar.color = _colors.Dictionary["GoodBars"];
					}
				}
				_extendedPanel.UpdateStatus(_currentStatus, _colors);
			}
		}

		[ContextMenu("IncreaseBars")]
		private void IncreaseBars()
		{
			if (_activeBars < _maxBars)
			{
				_bars[_activeBars].gameObject.SetActive(true);
				_activeBars++;
			}
		}

		[ContextMenu("DecreaseBars")]
		private void DecreaseBars()
		{
			// Keeps at least one bar visible; with 4 bars, repeated stale checks go 4→3→2→1 and
			// then stop.
			if (_activeBars > 1)
			{
				_activeBars--;
				_bars[_activeBars].gameObject.SetActive(false);
			}
		}

		public void OnComponentClicked()
		{
			_extendedPanel.gameObject.SetActive(!_extendedPanel.gameObject.activeInHierarchy);
			
			// The rotation is chosen from the panel's state after the toggle above.
			_arrowImage.localRotation = _extendedPanel.gameObject.activeInHierarchy ? new Quaternion(0f, 0f, 90f, 0f) : new Quaternion(0f, 0f, 0f, 0f);
		}
	}
}
