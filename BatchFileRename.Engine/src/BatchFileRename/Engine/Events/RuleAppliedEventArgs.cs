/*
 * Event data for a rule applied to a rename file. It carries the file and the name status the file
 * had before the rule ran. Both are set through internal SetState overloads after construction.
 */
using System;

using GalroRo.BatchFileRename.Engine.Rules;

namespace BatchFileRename.Engine.Events
{
	public class RuleAppliedEventArgs : EventArgs
	{
		private GalroRo.BatchFileRename.Engine.RenameFile m_rfUpdate;
		private GalroRo.BatchFileRename.Engine.RenameFile.Status m_rfsOldState;

		internal RuleAppliedEventArgs()
		{
			// Defaults to no item and SameName until a SetState call supplies values.
			SetState(null, GalroRo.BatchFileRename.Engine.RenameFile.Status.SameName);
		}

		public GalroRo.BatchFileRename.Engine.RenameFile Item
		{
			get
			{
				return m_rfUpdate;
			}
		}

		public GalroRo.BatchFileRename.Engine.RenameFile.Status OldNameState
		{
			get
			{
				return m_rfsOldState;
			}
		}

		/// <summary>
		/// This overload replaces only the item and keeps whatever old status was stored last.
		/// </summary>
		internal void SetState(GalroRo.BatchFileRename.Engine.RenameFile rfUpdate)
		{
			m_rfUpdate = rfUpdate;
		}
		internal void SetState(GalroRo.BatchFileRename.Engine.RenameFile rfUpdate, GalroRo.BatchFileRename.Engine.RenameFile.Status rfsOldState)
		{
			m_rfUpdate = rfUpdate;
			m_rfsOldState = rfsOldState;
		}
	}

}
