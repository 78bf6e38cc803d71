using System;
using System.Collections.Generic;
using System.Threading;

namespace GalroRo.Interior.Threading
{
	/// <summary>
	/// Runs queued tasks in order on its own background thread. When the list is empty OnIdle is
	/// called and the thread waits for the next Push (or for the time OnIdle returns).
	/// </summary>
	public class ThreadQueue<TTask, TExecutor> : ITaskManager, IDisposable
		where TTask : class, ITask
		where TExecutor : Executor.ExecutorThread<TTask>, new()
	{
		private readonly object m_objLock = new object();
		private readonly AutoResetEvent m_areWake = new AutoResetEvent(false);
		private readonly TaskList<TTask> m_tlTasks;
		private readonly TExecutor m_teExecutor = new TExecutor();
		private Thread m_thrWorker = null;
		private bool m_bRun = false;
		private ThreadPriority m_tpPriority = ThreadPriority.Normal;

		public ThreadQueue()
		{
			m_tlTasks = new TaskList<TTask>(m_objLock, m_areWake);
		}

		/// <summary>The priority of the queue's thread.</summary>
		public ThreadPriority Thread_Priority
		{
			get { return m_tpPriority; }
			set
			{
				lock (m_objLock)
				{
					m_tpPriority = value;
					if (m_thrWorker != null)
						m_thrWorker.Priority = value;
				}
			}
		}

		/// <summary>The tasks waiting to run.</summary>
		protected TaskList<TTask> Task_List
		{
			get { return m_tlTasks; }
		}

		/// <summary>The executor that runs the tasks.</summary>
		protected TExecutor Executor
		{
			get { return m_teExecutor; }
		}

		/// <summary>The number of tasks waiting to run.</summary>
		public int TasksQueued
		{
			get { return m_tlTasks.Count; }
		}

		/// <summary>Starts the queue's thread, or keeps a stopping one running.</summary>
		public void Thread_Start()
		{
			lock (m_objLock)
			{
				m_bRun = true;
				if (m_thrWorker == null)
				{
					m_thrWorker = new Thread(Thread_Main);
					m_thrWorker.IsBackground = true;
					m_thrWorker.Name = GetType().Name;
					m_thrWorker.Priority = m_tpPriority;
					m_thrWorker.Start();
				}
			}
		}

		/// <summary>
		/// Asks the thread to end once the task it runs is done; it can be called from the
		/// thread itself (OnIdle).
		/// </summary>
		public void Thread_Stop()
		{
			lock (m_objLock)
			{
				m_bRun = false;
			}
			m_areWake.Set();
		}

		/// <summary>Removes the matching waiting tasks and abandons them and the running one if it matches.</summary>
		public void KillTask(Predicate<TTask> pMatch)
		{
			List<TTask> lstKill;

			lock (m_objLock)
			{
				lstKill = m_tlTasks.RemoveAll(pMatch);

				TTask tCurrent = m_teExecutor.m_tCurrent;

				if (tCurrent != null && pMatch(tCurrent))
					lstKill.Add(tCurrent);
			}

			foreach (TTask tKill in lstKill)
				tKill.Abandon();
		}

		/// <summary>True when a waiting or running task matches.</summary>
		public bool IsTaskInProcess(Predicate<TTask> pMatch)
		{
			lock (m_objLock)
			{
				TTask tCurrent = m_teExecutor.m_tCurrent;

				return (tCurrent != null && pMatch(tCurrent)) || m_tlTasks.Exists(pMatch);
			}
		}

		/// <summary>
		/// Called on the queue's thread when no task waits, under the queue's lock so that no Push
		/// and Thread_Start can come between its test and a Thread_Stop. Returns the time to wait
		/// (ms) before it is called again unless a task is pushed; the base waits for a push.
		/// </summary>
		protected virtual int OnIdle()
		{
			return Timeout.Infinite;
		}

		/// <summary>Abandons all tasks and waits for the thread to end.</summary>
		public void Dispose()
		{
			Thread thrWorker;

			lock (m_objLock)
			{
				thrWorker = m_thrWorker;
			}
			KillTask(delegate(TTask tTest) { return true; });
			Thread_Stop();

			if (thrWorker != null && thrWorker != Thread.CurrentThread)
				thrWorker.Join();
		}

		private void Thread_Main()
		{
			while (true)
			{
				TTask tTask;
				int intWait = Timeout.Infinite;

				lock (m_objLock)
				{
					if (!m_bRun)
					{
						m_thrWorker = null;
						return;
					}
					tTask = m_tlTasks.Pop();
					m_teExecutor.m_tCurrent = tTask;
					if (tTask == null)
						intWait = OnIdle();
				}

				if (tTask != null)
				{
					m_teExecutor.Execute(this, tTask);
					lock (m_objLock)
					{
						m_teExecutor.m_tCurrent = null;
					}
				}
				else
				{
					m_areWake.WaitOne(intWait);
				}
			}
		}
	}
}
