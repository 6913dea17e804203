namespace Extensions.Tasks
{
	/// <summary>
	/// A routine run by the TaskManager. Start restarts a task that is still active; Stop drops it
	/// without running the rest of its body.
	/// </summary>
	public interface ITask
	{
		/// <summary>
		/// True while the TaskManager holds a live routine of this task.
		/// </summary>
		bool IsRunning { get; }

		/// <summary>
		/// True from Start until the task has finished or was stopped.
		/// </summary>
		bool IsCallRun { get; }

		/// <summary>
		/// True when the task is not active: never started, finished or stopped.
		/// </summary>
		bool IsStoped { get; }

		/// <summary>
		/// Runs the first step at once when on the main thread.
		/// </summary>
		ITask Start();

		/// <summary>
		/// Runs the first step on the next Update.
		/// </summary>
		ITask StartDeferred();

		void Stop();
	}
}
