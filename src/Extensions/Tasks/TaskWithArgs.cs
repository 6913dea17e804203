using System;
using System.Collections;

namespace Extensions.Tasks
{
	/// <summary>
	/// Runs the action with the argument given by SetArgs once the condition holds.
	/// </summary>
	public class TaskWithArgs<T> : BaseTask
	{
		private readonly Action<T> _action;
		private readonly Func<bool> _condition;
		private T _arg;

		public TaskWithArgs(Action<T> action, Func<bool> condition)
		{
			_action = action;
			_condition = condition;
		}

		public TaskWithArgs<T> SetArgs(T arg)
		{
			_arg = arg;
			return this;
		}

		protected override IEnumerator Run(int run)
		{
			return Run(run, _arg);
		}

		private IEnumerator Run(int run, T arg)
		{
			while (_condition != null && !_condition())
				yield return null;

			if (Finish(run))
				_action(arg);
		}
	}
}
