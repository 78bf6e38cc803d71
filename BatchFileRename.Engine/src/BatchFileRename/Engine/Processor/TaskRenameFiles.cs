using GalroRo.Interior.Threading;
using GalroRo.Interior.Threading.Managment;

using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Job;

namespace BatchFileRename.Engine.Processor
{
	/// <summary>
	/// Renames, or rolls back, the files of a job collection.
	/// </summary>
	public class TaskRenameFiles : TaskBase
	{
		private RenameJobCollection		m_rjcSource = null;
		private bool					m_bRollback = false;

		/// <summary>Initatises the new task.</summary>
		public TaskRenameFiles(RenameJobCollection rjcSource, bool bRollback)
		{
			this.m_rjcSource = rjcSource;
			this.m_bRollback = bRollback;
		}

		/// <summary>The actual action of the task.</summary>
		protected override void Execute(ITaskManager tmManager)
		{	
			// The direction is fixed at construction. Both directions hand the collection a fresh
			// proxy from CreateProxy.
			if(this.m_bRollback)
			{
				this.m_rjcSource.RollbackFiles(this.CreateProxy());
			}
			else
			{
				this.m_rjcSource.RenameFiles(this.CreateProxy());
			}
		}
	}
}
