/*
 * Runs a refresh of a PhysicalFileCollection as a task. The constructor builds a
 * PhysicalFileRefresh for the collection and the long-name flag. Execute then hands that refresher
 * a proxy created from this task.
 */
#region Imports
using System;

using GalroRo.Interior.Threading;

using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Job;
#endregion
/////////////////////////////////////////////////
namespace BatchFileRename.Engine.Processor {
	public class TaskRefreshFiles : TaskBase {
		#region Fields
		private PhysicalFileRefresh m_pfrRefresh	= null;
		#endregion
		#region Constructor
		internal TaskRefreshFiles(PhysicalFileCollection pfcSource, Boolean bLongFileName) {
			m_pfrRefresh					= new PhysicalFileRefresh(pfcSource, bLongFileName);
		}
		#endregion
		#region Task Overrides
		protected override void Execute(ITaskManager tmManager) {
			m_pfrRefresh.ExecuteRefresh(this.CreateProxy());
		}
		#endregion
	}
}
