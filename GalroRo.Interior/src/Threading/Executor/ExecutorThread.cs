using System;

namespace GalroRo.Interior.Threading.Executor
{
	/// <summary>
	/// Runs the tasks of a ThreadQueue on the queue's thread, one at a time.
	/// </summary>
	public class ExecutorThread<T> : ITaskExecutor where T : class, ITask
	{
		/// <summary>Set and cleared by the queue under its lock.</summary>
		internal volatile T m_tCurrent = null;

		/// <summary>The task running now, or null.</summary>
		public T CurrentTask
		{
			get { return m_tCurrent; }
		}

		/// <summary>
		/// Runs the task; a failure is logged so that the queue's thread goes on with the next.
		/// </summary>
		internal void Execute(ITaskManager tmOwner, T tTask)
		{
			try
			{
				tTask.Execute(tmOwner, this);
			}
			catch (Exception expError)
			{
				Logging.Logging.WriteError("Executing task '" + tTask.GetType().Name + "'", "Threading", expError);
			}
		}
	}
}
