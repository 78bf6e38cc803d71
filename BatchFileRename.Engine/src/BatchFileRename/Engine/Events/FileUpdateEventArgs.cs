/*
 * Event data naming a rename file and the kind of update it had. Subscribers get read-only
 * properties, and engine code fills the values through the internal SetState.
 */
using System;

namespace BatchFileRename.Engine.Events
{
	public class FileUpdateEventArgs : EventArgs
	{
		private GalroRo.BatchFileRename.Engine.RenameFile m_rfUpdate;
		private FileUpdateType m_utChange;

		internal FileUpdateEventArgs()
		{
			// Starts with no item and PhysicalLoad until SetState supplies real values.
			SetState(null, FileUpdateType.PhysicalLoad);
		}

		public GalroRo.BatchFileRename.Engine.RenameFile Item
		{
			get
			{
				return m_rfUpdate;
			}
		}
		public FileUpdateType Change
		{
			get
			{
				return m_utChange;
			}
		}

		internal void SetState(GalroRo.BatchFileRename.Engine.RenameFile rfUpdate, FileUpdateType utChange)
		{
			m_rfUpdate = rfUpdate;
			m_utChange = utChange;
		}
	}
}
