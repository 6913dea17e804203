using System.Collections;
using Extensions.Tasks.Manager;

namespace Extensions.Tasks
{
	/// <summary>
	/// Common life cycle of the tasks: every Start opens a new run with its own number, so a run
	/// that was stopped or replaced can no longer change the state of the task.
	/// </summary>
	public abstract class BaseTask : ITask
	{
		private int _taskId = -1;
		private int _run;

		protected bool TryExecuteNow = true;

		public bool IsRunning => IsCallRun && _taskId != -1;

		public bool IsCallRun { get; private set; }

		public bool IsStoped => !IsCallRun;

		public ITask Start()
		{
			return Begin(TryExecuteNow);
		}

		public ITask StartDeferred()
		{
			return Begin(false);
		}

		public void Stop()
		{
			_run++;

			if (!IsCallRun)
				return;

			IsCallRun = false;
			var id = _taskId;
			_taskId = -1;
			TaskManager.StopTask(id);
		}

		/// <summary>
		/// The body of one run; it calls Finish(run) when its work is done.
		/// </summary>
		protected abstract IEnumerator Run(int run);

		/// <summary>
		/// Marks the run as ended. Returns false when the run was stopped or replaced meanwhile, and
		/// then the body must not do its work.
		/// </summary>
		protected bool Finish(int run)
		{
			if (run != _run || !IsCallRun)
				return false;

			IsCallRun = false;
			_taskId = -1;
			return true;
		}

		private ITask Begin(bool tryExecuteNow)
		{
			Stop();

			var run = _run;
			IsCallRun = true;

			var id = TaskManager.StartTask(Run(run), tryExecuteNow);

			// Stopped or restarted from inside its own first step: the old routine must not go on.
			if (run != _run)
			{
				TaskManager.StopTask(id);
				return this;
			}

			// Already finished in the first step.
			if (!IsCallRun)
				return this;

			// The manager did not take the routine.
			if (id == -1)
			{
				IsCallRun = false;
				return this;
			}

			_taskId = id;
			return this;
		}
	}
}
