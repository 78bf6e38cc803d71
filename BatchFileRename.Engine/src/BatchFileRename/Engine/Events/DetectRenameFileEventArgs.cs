using System;

namespace BatchFileRename.Engine.Events
{
	/// <summary>Event arguments for DetectRenameFile() event.</summary>
	public class DetectRenameFileEventArgs : EventArgs
	{
		private GalroRo.BatchFileRename.Engine.RenameFileCollection		m_rfcSource = null;
		/// <summary>
		/// The index is -1 until SetState is called. Reading RenameFile before then indexes the
		/// collection with -1.
		/// </summary>
		private int													m_intIndex = -1;
		private bool												m_bRename = true;

		internal DetectRenameFileEventArgs(GalroRo.BatchFileRename.Engine.RenameFileCollection rfcSource)
		{
			this.m_rfcSource = rfcSource;
		}

		/// <summary>The index of the current RenameFile being evaluated.</summary>
		public int Index
		{
			get
			{
				return this.m_intIndex;
			}
		}
		
		/// <summary>The RenameFile being evaluated.</summary>
		public GalroRo.BatchFileRename.Engine.RenameFile RenameFile
		{
			get
			{
				return this.m_rfcSource[this.m_intIndex];
			}
		}

		/// <summary>Wether the file should be included in a rename.</summary>
		public bool Rename
		{
			get
			{
				return this.m_bRename;
			}
			set
			{
				this.m_bRename = value;
			}
		}

		/// <summary>
		/// One instance is reused for each file. Rename is reset to true so a veto from the
		/// previous file does not carry over.
		/// </summary>
		internal void SetState(int intNewIndex)
		{
			this.m_intIndex = intNewIndex;
			this.m_bRename = true;
		}
	}
}
