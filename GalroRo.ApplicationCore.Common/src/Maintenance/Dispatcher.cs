/*
 * Runs queued maintenance tasks on a worker thread of its base queue at lowest priority. QueueTask
 * pushes a task and starts the thread. OnIdle stops the thread once nothing is queued.
 * IsTaskRunning asks the base queue whether a task of the given type is in process.
 */
using GalroRo.Interior.Logging;
using GalroRo.Interior.Threading;
using GalroRo.Interior.Threading.Executor;
using System.Threading;

namespace GalroRo.ApplicationCore.Common.Maintenance
{
	public class Dispatcher : ThreadQueue<MaintenanceTask, ExecutorThread<MaintenanceTask>>
	{
		private ExecutionContextCommon m_ecfOwner = null;
		
		internal Dispatcher(ExecutionContextCommon ecfOwner)
		{
			Thread_Priority = ThreadPriority.Lowest;
			
			m_ecfOwner = ecfOwner;
		}

		public ExecutionContextCommon Owner
		{
			get
			{
				return m_ecfOwner;
			}
		}
		
		public bool IsTaskRunning<T>() where T : MaintenanceTask
		{
			return IsTaskInProcess(delegate(MaintenanceTask test) { return test is T; });
		}
				
		public void QueueTask(MaintenanceTask mtAdd)
		{			
			Task_List.Push(mtAdd);

			Thread_Start();
		}

		protected override int OnIdle()
		{
			if(TasksQueued == 0)
				Thread_Stop();

			return base.OnIdle();
		}
	}
}
