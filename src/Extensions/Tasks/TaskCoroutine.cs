using System;
using System.Collections;

namespace Extensions.Tasks
{
	/// <summary>
	/// Runs a new routine from the factory on every Start.
	/// </summary>
	public class TaskCoroutine : BaseTask
	{
		private readonly Func<IEnumerator> _coroutine;

		public TaskCoroutine(Func<IEnumerator> coroutine)
		{
			_coroutine = coroutine;
		}

		protected override IEnumerator Run(int run)
		{
			yield return _coroutine();
			Finish(run);
		}
	}
}
