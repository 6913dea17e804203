/*
 * Writes the last ping, pong and response times to three labels as hour:minute:second.millisecond
 * text, overwriting all three on each call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Components
{
	class ConnectionComponent : MonoBehaviour
	{
		[SerializeField] private Text _lastPingText;
		[SerializeField] private Text _lastPongText;
		[SerializeField] private Text _lastResponseText;

		public void UpdateValue(DateTime lastPing, DateTime lastPong, DateTime lastResponse)
		{
			_lastPingText.text = lastPing.ToString("HH:mm:ss.fff");
			_lastPongText.text = lastPong.ToString("HH:mm:ss.fff");
			_lastResponseText.text = lastResponse.ToString("HH:mm:ss.fff");
		}
	}
}
