namespace GalroRo.Interior.Threading.Managment
{
	/// <summary>
	/// A queued task whose progress is watched through IMonitored. The work is given a proxy
	/// monitor (CreateProxy) that records the progress here and stops once the task is abandoned.
	/// </summary>
	public abstract class TaskMonitored : IMonitored, ITask
	{
		private readonly object m_objLock = new object();
		private volatile TaskStatus m_tsStatus = TaskStatus.Waiting;
		private volatile int m_intPosition = 0;
		private volatile int m_intSize = -1;
		private volatile string m_strMessage = string.Empty;

		/// <summary>The work of the task.</summary>
		protected abstract void Execute(ITaskManager tmManager);

		void ITask.Execute(ITaskManager tmOwner, ITaskExecutor teExecutor)
		{
			lock (m_objLock)
			{
				// An abandoned task does not start
				if (m_tsStatus != TaskStatus.Waiting)
					return;
				m_tsStatus = TaskStatus.Executing;
			}
			try
			{
				Execute(tmOwner);
			}
			finally
			{
				SetStatus(TaskStatus.Completed);
			}
		}

		/// <summary>Makes a monitor for the work of this task.</summary>
		protected IMonitor CreateProxy()
		{
			return new MonitorProxy(this);
		}

		/// <summary>Sets the status; an abandoned task stays abandoned.</summary>
		protected void SetStatus(TaskStatus tsStatus)
		{
			lock (m_objLock)
			{
				if (m_tsStatus != TaskStatus.Abandoned)
					m_tsStatus = tsStatus;
			}
		}

		public bool IsExecuting()
		{
			TaskStatus tsStatus = m_tsStatus;

			return tsStatus == TaskStatus.Waiting || tsStatus == TaskStatus.Executing;
		}

		public virtual void Abandon()
		{
			lock (m_objLock)
			{
				if (IsExecuting())
					m_tsStatus = TaskStatus.Abandoned;
			}
		}

		public int TaskPosition
		{
			get { return m_intPosition; }
		}

		public int TaskSize
		{
			get { return m_intSize; }
		}

		public string Message
		{
			get { return m_strMessage; }
		}

		/// <summary>The monitor handed to the work: it writes into the task.</summary>
		private class MonitorProxy : IMonitor
		{
			private readonly TaskMonitored m_tmOwner;

			internal MonitorProxy(TaskMonitored tmOwner)
			{
				m_tmOwner = tmOwner;
			}

			public void UpdateProgress(string strMessage)
			{
				m_tmOwner.m_strMessage = strMessage;
			}

			public void UpdateProgress(int intPosition, int intSize)
			{
				m_tmOwner.m_intSize = intSize;
				m_tmOwner.m_intPosition = intPosition;
			}

			public bool IsExecuting()
			{
				return m_tmOwner.m_tsStatus == TaskStatus.Executing;
			}
		}
	}
}
