namespace GalroRo.Interior.Threading
{
	/// <summary>
	/// A task a ThreadQueue runs: TaskSimple and Managment.TaskMonitored are the two kinds.
	/// </summary>
	public interface ITask
	{
		/// <summary>Runs the task on the queue's thread.</summary>
		void Execute(ITaskManager tmOwner, ITaskExecutor teExecutor);

		/// <summary>Asks the task to stop, or not to start.</summary>
		void Abandon();
	}

	/// <summary>
	/// The queue that owns a task while it runs (a ThreadQueue); tasks cast it to their queue.
	/// </summary>
	public interface ITaskManager
	{
	}

	/// <summary>
	/// The executor that runs a task (an Executor.ExecutorThread).
	/// </summary>
	public interface ITaskExecutor
	{
	}
}
