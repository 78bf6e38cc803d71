namespace GalroRo.Interior.Threading
{
	/// <summary>
	/// A task that reports its own start and end. Running is true from UpdateStarted until
	/// UpdateComplete or until the queue abandons the task, so long loops test it to stop early.
	/// </summary>
	public abstract class TaskSimple : ITask
	{
		private readonly object m_objSync = new object();
		private volatile bool m_bRunning = false;

		/// <summary>Runs the task on the queue's thread.</summary>
		public abstract void Execute(ITaskManager tmOwner, ITaskExecutor teExecutor);

		/// <summary>
		/// Called after the queue has cleared Running when the task is killed; an override can
		/// wait for the task here.
		/// </summary>
		public virtual void Abandon()
		{
		}

		void ITask.Abandon()
		{
			lock (m_objSync)
			{
				m_bRunning = false;
			}
			Abandon();
		}

		/// <summary>The lock shared by Execute and Abandon.</summary>
		protected object SyncObject
		{
			get { return m_objSync; }
		}

		/// <summary>True while the task runs and has not been abandoned.</summary>
		protected bool Running
		{
			get { return m_bRunning; }
		}

		/// <summary>Marks the task as started.</summary>
		protected void UpdateStarted()
		{
			m_bRunning = true;
		}

		/// <summary>Marks the task as complete.</summary>
		protected void UpdateComplete()
		{
			m_bRunning = false;
		}

		/// <summary>Marks the task as complete after a failure (the task logs the failure itself).</summary>
		protected void UpdateComplete(System.Exception expError)
		{
			m_bRunning = false;
		}
	}
}
