using System;
using System.Collections.Generic;
using System.Threading;

namespace GalroRo.Interior.Threading
{
	/// <summary>
	/// The tasks waiting in a ThreadQueue, run first in first out. Pushing a task wakes the
	/// queue's thread.
	/// </summary>
	public class TaskList<T> where T : class
	{
		private readonly List<T> m_lstTasks = new List<T>();
		private readonly object m_objLock;
		private readonly AutoResetEvent m_areWake;

		internal TaskList(object objLock, AutoResetEvent areWake)
		{
			m_objLock = objLock;
			m_areWake = areWake;
		}

		/// <summary>Adds a task to the end of the list.</summary>
		public void Push(T tTask)
		{
			lock (m_objLock)
			{
				m_lstTasks.Add(tTask);
			}
			m_areWake.Set();
		}

		/// <summary>The number of tasks waiting.</summary>
		public int Count
		{
			get { lock (m_objLock) { return m_lstTasks.Count; } }
		}

		/// <summary>Takes the first task off the list; null when empty. Called under the lock.</summary>
		internal T Pop()
		{
			if (m_lstTasks.Count == 0)
				return null;

			T tTask = m_lstTasks[0];

			m_lstTasks.RemoveAt(0);
			return tTask;
		}

		/// <summary>Takes the matching tasks off the list. Called under the lock.</summary>
		internal List<T> RemoveAll(Predicate<T> pMatch)
		{
			List<T> lstRemoved = m_lstTasks.FindAll(pMatch);

			m_lstTasks.RemoveAll(pMatch);
			return lstRemoved;
		}

		/// <summary>True when a task matches. Called under the lock.</summary>
		internal bool Exists(Predicate<T> pMatch)
		{
			return m_lstTasks.Exists(pMatch);
		}
	}
}
