/*
 * Runs one tag-reading pass over a PhysicalFileCollection as a task. The constructor builds a
 * PhysicalFileReadTags over the same collection. Execute brackets the read between the
 * collection's _TagUpdateBegin and _TagUpdateComplete calls.
 */
using GalroRo.Interior.Threading;
using GalroRo.Interior.Threading.Managment;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Job;

namespace BatchFileRename.Engine.Processor
{
	public class TaskReadFileTags : TaskBase
	{
		#region Members

		private PhysicalFileCollection			_pfcSource				= null;
		private PhysicalFileReadTags			m_pfrReadTags			= null;

		#endregion Members

		#region Public
		
		public TaskReadFileTags(PhysicalFileCollection pfcSource)
		{
			_pfcSource		= pfcSource;
			m_pfrReadTags	= new PhysicalFileReadTags(pfcSource);
		}

		#endregion Public

		#region Overrides

		protected override void Execute(ITaskManager tmManager)
		{
			_pfcSource._TagUpdateBegin();
			// The task's proxy from CreateProxy is passed to the reader. The task is marked
			// Completed before _TagUpdateComplete runs, so the collection's completion step comes
			// after the task already reports Completed.
			m_pfrReadTags.ExecuteReadTags( CreateProxy() );
			SetStatus(GalroRo.Interior.Threading.Managment.TaskStatus.Completed);
			_pfcSource._TagUpdateComplete();
		}

		#endregion Overrides
	}
}
