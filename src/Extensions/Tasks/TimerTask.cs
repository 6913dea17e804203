using System;
using System.Collections;

namespace Extensions.Tasks
{
	/// <summary>
	/// Runs the action after the wait time in scaled seconds; Start again restarts the wait.
	/// </summary>
	public class TimerTask : BaseTask
	{
		private readonly Action _action;
		private float _waitTime;

		public TimerTask(float waitTime, Action action)
		{
			_waitTime = waitTime;
			_action = action;
		}

		/// <summary>
		/// Takes effect from the next Start.
		/// </summary>
		public TimerTask UpdateWaitTime(float waitTime)
		{
			_waitTime = waitTime;
			return this;
		}

		protected override IEnumerator Run(int run)
		{
			yield return TaskHelper.WaitTime(_waitTime);

			if (Finish(run) && _action != null)
				_action();
		}
	}
}
