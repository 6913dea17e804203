/*
 * Sends ILogger messages to Unity's Debug console at info, warning and error levels.
 */
using UnityEngine;

namespace UINavigator.Core.Helpers
{
	internal class DebugLogger : ILogger
	{
		public void Log(string message)
		{
			Debug.Log(message);
		}

		public void LogWarning(string message)
		{
			Debug.LogWarning(message);
		}

		public void LogError(string message)
		{
			Debug.LogError(message);
		}
	}
}
