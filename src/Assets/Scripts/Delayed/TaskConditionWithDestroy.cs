using System;
using System.Collections;
using Extensions.Tasks;
using UnityEngine;

namespace Assets.Scripts.Delayed
{
	/// <summary>
	/// Runs the action once the condition holds, unless the destroy rule holds first; then the task
	/// ends without running it.
	/// </summary>
	public class TaskConditionWithDestroy : BaseTask
	{
		private readonly Action _action;
		private readonly Func<bool> _condition;
		private readonly Func<Func<bool>> _destroyRule;

		/// <param name="destroyRule">Makes, at each start, the check that drops the task.</param>
		public TaskConditionWithDestroy(Action action, Func<bool> condition, Func<Func<bool>> destroyRule)
		{
			_action = action;
			_condition = condition;
			_destroyRule = destroyRule;
		}

		/// <summary>
		/// A destroy rule that holds once the given scaled seconds have passed since the start.
		/// </summary>
		public static Func<Func<bool>> CreateTimerDestroy(float seconds)
		{
			return () =>
			{
				var end = Time.time + seconds;
				return () => Time.time >= end;
			};
		}

		protected override IEnumerator Run(int run)
		{
			var destroy = _destroyRule != null ? _destroyRule() : null;

			while (!_condition())
			{
				if (destroy != null && destroy())
				{
					Finish(run);
					yield break;
				}

				yield return null;
			}

			if (Finish(run))
				_action();
		}
	}
}
