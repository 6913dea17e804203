/*
 * Two tasks that run a routine factory with one or two stored arguments; the arguments are read
 * when Start calls Run, and the run ends through Finish once the produced routine has been
 * yielded.
 */
using System;
using System.Collections;

namespace Extensions.Tasks
{
	/// <summary>
	/// Runs the routine with the argument set at construction or by SetInvokeArg; the argument is
	/// taken when the task starts.
	/// </summary>
	public class TaskCoroutineArgs<T> : BaseTask
	{
		private readonly Func<T, IEnumerator> _coroutine;
		private T _arg;

		public TaskCoroutineArgs(Func<T, IEnumerator> coroutine)
		{
			_coroutine = coroutine;
		}

		public TaskCoroutineArgs(T arg, Func<T, IEnumerator> coroutine)
		{
			_arg = arg;
			_coroutine = coroutine;
		}

		public TaskCoroutineArgs<T> SetInvokeArg(T arg)
		{
			_arg = arg;
			return this;
		}

		protected override IEnumerator Run(int run)
		{
			// Not an iterator, so _arg is read now, during Start; a later SetInvokeArg only
			// affects the next Start.
			return Run(run, _arg);
		}

		private IEnumerator Run(int run, T arg)
		{
			yield return _coroutine(arg);
			// The result is ignored: a run that was stopped or replaced just leaves the task state
			// alone.
			Finish(run);
		}
	}

	/// <summary>
	/// Two-argument form of TaskCoroutineArgs.
	/// </summary>
	public class TaskCoroutineArgs<T1, T2> : BaseTask
	{
		private readonly Func<T1, T2, IEnumerator> _coroutine;
		private T1 _arg1;
		private T2 _arg2;

		public TaskCoroutineArgs(Func<T1, T2, IEnumerator> coroutine)
		{
			_coroutine = coroutine;
		}

		public TaskCoroutineArgs(T1 arg1, T2 arg2, Func<T1, T2, IEnumerator> coroutine)
		{
			_arg1 = arg1;
			_arg2 = arg2;
			_coroutine = coroutine;
		}

		public TaskCoroutineArgs<T1, T2> SetInvokeArg(T1 arg1, T2 arg2)
		{
			_arg1 = arg1;
			_arg2 = arg2;
			return this;
		}

		protected override IEnumerator Run(int run)
		{
			// As in the one-argument form, both arguments are fixed at Start.
			return Run(run, _arg1, _arg2);
		}

		private IEnumerator Run(int run, T1 arg1, T2 arg2)
		{
			yield return _coroutine(arg1, arg2);
			Finish(run);
		}
	}
}
