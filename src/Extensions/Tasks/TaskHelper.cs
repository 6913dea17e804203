using System;
using System.Collections;
using UnityEngine;

namespace Extensions.Tasks
{
	/// <summary>
	/// Waits to yield from routines run by the TaskManager.
	/// </summary>
	public static class TaskHelper
	{
		/// <summary>
		/// Waits the given scaled seconds, so a time scale of zero pauses it.
		/// </summary>
		public static IEnumerator WaitTime(float seconds)
		{
			var end = Time.time + seconds;
			while (Time.time < end)
				yield return null;
		}

		/// <summary>
		/// Waits the given real seconds, whatever the time scale.
		/// </summary>
		public static IEnumerator WaitUnscaledTime(float seconds)
		{
			var end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end)
				yield return null;
		}

		/// <summary>
		/// Returns null when the condition already holds (the caller then only yields one frame),
		/// otherwise a routine that waits until it holds.
		/// </summary>
		public static IEnumerator WaitTrueOrNull(Func<bool> condition)
		{
			return condition() ? null : WaitTrue(condition);
		}

		private static IEnumerator WaitTrue(Func<bool> condition)
		{
			while (!condition())
				yield return null;
		}
	}
}
