using System;
using System.Collections;

namespace Extensions.Tasks
{
	/// <summary>
	/// Runs the action once, on the first step where the condition holds.
	/// </summary>
	public class Task : BaseTask
	{
		private Action _action;
		private Func<bool> _condition;

		/// <param name="tryExecuteNow">When the condition already holds at Start, run the action in
		/// the Start call itself instead of on the next Update.</param>
		public Task(Action action, Func<bool> condition, bool tryExecuteNow = true)
		{
			_action = action;
			_condition = condition;
			TryExecuteNow = tryExecuteNow;
		}

		public Task UpdateCompleteAction(Action action)
		{
			_action = action;
			return this;
		}

		public Task UpdateCondition(Func<bool> condition)
		{
			_condition = condition;
			return this;
		}

		protected override IEnumerator Run(int run)
		{
			while (_condition != null && !_condition())
				yield return null;

			// The task counts as ended before the action runs, so the action may start it again.
			if (Finish(run) && _action != null)
				_action();
		}
	}
}
