/*
 * Keeps a sorted, bindable list of FileListView rows in step with a FileSet. When Files is
 * assigned, the list detaches its handlers from the old set and attaches them to the new one. From
 * then on, the set's refresh events add, update or remove rows. Its rule events recount the rows
 * that are marked and have a Changed new-name state, and its rename filter lets only marked rows
 * be renamed. Each row and its RenameFile point at each other through _Owner and Tag, which is how
 * engine events find their row. Rows also get shared status images, file icons and mark-changed
 * notifications from the list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GalroRo.BatchFileRename.Engine;
using GalroRo.Interior.Forms.Drawing;
using BatchFileRename.Engine.Events;
namespace GalroRo.BatchFileRename.WinGUI
{
	public class FileListViewCollection : GalroRo.Interior.Forms.Collections.SortedBindingList<FileListView>
	{
		private FileSet m_fsFileSet;
		/// <summary>
		/// Reset to zero on ApplyRulesBegin and ClearItems, then raised or lowered by
		/// ApplyRulesFile, RemoveItem and the rows' own calls to _IncMarkedChangeCount and
		/// _DecMarkedChangeCount.
		/// </summary>
		private int m_intMarkedChangeCount;
		/// <summary>
		/// While true, _FireFileMarkedChangedEvent raises nothing; MarkFiles and ClearFileMarks
		/// never set it, so a caller doing bulk marking sets it around them.
		/// </summary>
		private bool m_bHoldMarkChangedEvents;
		private IconCache m_fiIcons;
		/// <summary>
		/// Indexed by the integer value of RenameFile.Status in _GetStatusImage, so a status
		/// outside 0 to 4 throws IndexOutOfRangeException.
		/// </summary>
		private Image[] m_aimgState;


		public FileListViewCollection()
		{
			m_fiIcons = new IconCache(false);
			m_aimgState = new Image[5];
			m_aimgState[0] = global::BatchFileRename.WinGUI.Properties.Resources.ArrangeSideBySideHS;
			m_aimgState[1] = global::BatchFileRename.WinGUI.Properties.Resources.FormRunHS;
			m_aimgState[2] = global::BatchFileRename.WinGUI.Properties.Resources.ConflictHS;
			m_aimgState[3] = global::BatchFileRename.WinGUI.Properties.Resources.TaskHS;
			m_aimgState[4] = global::BatchFileRename.WinGUI.Properties.Resources.DeleteHS;
		}

		#region " Properties "
		public FileSet Files
		{
			get { return m_fsFileSet; }
			set
			{
				// Assigning the same set again, or null when already null, changes nothing and so
				// never subscribes the handlers twice.
				if (!object.Equals(m_fsFileSet, value))
				{
					// Detaching first stops the old set's events from editing this list after the
					// swap.
					if (m_fsFileSet != null)
					{
						m_fsFileSet.RenameFiles.RefreshBegin -= RenameFiles_BeforeRefresh;
						m_fsFileSet.RenameFiles.RefreshFile -= RenameFiles_RefreshFile;
						m_fsFileSet.RenameFiles.RefreshEnd -= RenameFiles_AfterRefresh;

						m_fsFileSet.RenameFiles.ApplyRulesBegin -= RenameFiles_ApplyRulesBegin;
						m_fsFileSet.RenameFiles.ApplyRulesFile -= RenameFiles_ApplyRulesFile;
						m_fsFileSet.RenameFiles.ApplyRulesEnd -= RenameFiles_ApplyRulesEnd;
						m_fsFileSet.RenameFilterFile -= FileSet_RenameFilterFile;
					}

					// Setting null leaves the existing rows in place; it only stops further
					// updates.
					m_fsFileSet = value;

					if (m_fsFileSet != null)
					{
						m_fsFileSet.RenameFiles.RefreshBegin += RenameFiles_BeforeRefresh;
						m_fsFileSet.RenameFiles.RefreshFile += RenameFiles_RefreshFile;
						m_fsFileSet.RenameFiles.RefreshEnd += RenameFiles_AfterRefresh;

						m_fsFileSet.RenameFiles.ApplyRulesBegin += RenameFiles_ApplyRulesBegin;
						m_fsFileSet.RenameFiles.ApplyRulesFile += RenameFiles_ApplyRulesFile;
						m_fsFileSet.RenameFiles.ApplyRulesEnd += RenameFiles_ApplyRulesEnd;
						m_fsFileSet.RenameFilterFile += FileSet_RenameFilterFile;
					}

				}
			}
		}

		public int MarkedChangeCount
		{
			get { return m_intMarkedChangeCount; }
		}

		public bool HoldMarkChangedEvents
		{
			get { return m_bHoldMarkChangedEvents; }
			set { m_bHoldMarkChangedEvents = value; }
		}
		#endregion

		/// <summary>
		/// Marks are cleared first, so afterwards exactly the given positions are marked; for [0,
		/// 2] on four rows, rows 0 and 2 end up marked. Positions are in the list's current order,
		/// and a null array or an out-of-range index throws.
		/// </summary>
		public void MarkFiles(int[] aintFileIndexes)
		{
			this.ClearFileMarks();

			for (int intCounter = 0; intCounter < aintFileIndexes.Length; intCounter ++)
			{
				this[aintFileIndexes[intCounter]].Marked = true;
			}
			
		}

		public void ClearFileMarks()
		{
			for (int intCounter = 0; intCounter < this.Count; intCounter++)
				this[intCounter].Marked = false;
		}

		#region " File Marked Changed Event "
		/// <summary>
		/// One instance, m_fmceFileMarkedArgs, is reused for every raise, and Reset overwrites
		/// Index each time, so a handler must not keep the object.
		/// </summary>
		public class FileMarkedChangedEventArgs : EventArgs
		{
			private int m_intIndex;

			internal FileMarkedChangedEventArgs()
			{ }

			public int Index
			{
				get { return m_intIndex; }
			}

			internal void Reset(int intIndex)
			{
				m_intIndex = intIndex;
			}

		}

		public delegate void FileMarkedChangedEventHandler(object sender, FileMarkedChangedEventArgs e);
		private event FileMarkedChangedEventHandler m_evntFileMarkedChangedEvent;
		private FileMarkedChangedEventArgs m_fmceFileMarkedArgs = new FileMarkedChangedEventArgs();

		public event FileMarkedChangedEventHandler FileMarkedChanged
		{
			add { m_evntFileMarkedChangedEvent += value; }
			remove { m_evntFileMarkedChangedEvent -= value; }
		}
		#endregion

		/// <summary>
		/// Linking happens before the base insert so that code reacting to the insert already sees
		/// the row's owner and the RenameFile-to-row Tag.
		/// </summary>
		protected override void InsertItem(int index, FileListView item)
		{
			item._Owner = this;
			item.CurrentFile.Tag = item;
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			FileListView flvCurrent = this[index];
			// A removed file leaves the count of marked files to rename, as unmarking it would.
			if (flvCurrent.Marked && flvCurrent.NewNameState == RenameFile.Status.Changed) m_intMarkedChangeCount--;
			// Clearing Tag makes later engine events for this file find no row and skip it.
			flvCurrent._Owner = null;
			flvCurrent.CurrentFile.Tag = null;
			base.RemoveItem(index);
		}

		/// <summary>
		/// Every row is unlinked and the count zeroed, since no marked rows remain after the clear.
		/// </summary>
		protected override void ClearItems()
		{
			for (int intCounter = 0; intCounter < this.Count; intCounter++)
			{
				this[intCounter]._Owner = null;
				this[intCounter].CurrentFile.Tag = null;
			}
			m_intMarkedChangeCount = 0;
			base.ClearItems();
		}

		internal void _FireFileMarkedChangedEvent(FileListView flvSender)
		{
			if (m_bHoldMarkChangedEvents) return;
			if (m_evntFileMarkedChangedEvent != null)
			{
				// IndexOf gives the row's position in the current sort order, or -1 if the row is
				// not in the list.
				int intIndex = this.IndexOf(flvSender);
				m_fmceFileMarkedArgs.Reset(intIndex);
				m_evntFileMarkedChangedEvent(this, m_fmceFileMarkedArgs);
			}
		}

		internal void _IncMarkedChangeCount()
		{
			m_intMarkedChangeCount++;
		}

		internal void _DecMarkedChangeCount()
		{
			m_intMarkedChangeCount--;
		}

		internal Image _GetStatusImage(RenameFile.Status stsFetch)
		{
			return m_aimgState[(int)stsFetch];
		}

		internal IconCache.IIconReference _GetFileIcon(string strFileName)
		{
			return m_fiIcons.OpenFileIcon(strFileName);
		}

		internal IconCache.IIconReference _GetFolderIcon()
		{
			return m_fiIcons.OpenSystemIcon_FolderClosed();
		}

		private void RenameFiles_BeforeRefresh(object sender, EventArgs e)
		{
			// A refresh rebuilds the list from the PhysicalLoad events that follow it.
			this.Clear();
		}

		private void RenameFiles_RefreshFile(object sender, FileUpdateEventArgs e)
		{
			switch (e.Change)
			{
				case FileUpdateType.PhysicalLoad:
					{
						this.Add(new FileListView(e.Item));
						break;
					}
				case FileUpdateType.PhysicalRefresh:
					{
						// Files whose Tag holds no row are ignored here and in the delete case.
						FileListView flvCurrent = (e.Item.Tag as FileListView);
						if (flvCurrent != null)
						{
							this.ItemChanged(flvCurrent);
						}
						break;
					}
				case FileUpdateType.PhysicalDelete:
					{
						FileListView flvCurrent = (e.Item.Tag as FileListView);
						if (flvCurrent != null)
						{
							// Remove goes through RemoveItem, which fixes the marked count and
							// unlinks the row.
							this.Remove(flvCurrent);
						}
						break;
					}
			}
		}

		private void RenameFiles_AfterRefresh(object sender, EventArgs e)
		{ 
				
		}

		private void RenameFiles_ApplyRulesBegin(object sender, EventArgs e)
		{
			// The count is rebuilt from scratch by the ApplyRulesFile events that follow.
			m_intMarkedChangeCount = 0;
		}

		private void RenameFiles_ApplyRulesFile(object sender, RuleAppliedEventArgs e)
		{
			FileListView flvCurrent = (e.Item.Tag as FileListView);
			if (flvCurrent != null)
			{
				flvCurrent._RefreshNewIcon();

				// The count only includes files that are both marked and have a Changed new-name
				// state, so MarkedChangeCount reads 3 when 5 files are marked and 3 of them rename
				// cleanly.
				if ((flvCurrent.Marked == true) && (e.Item.NewNameState == RenameFile.Status.Changed))
				{
					m_intMarkedChangeCount++;
				}
			}
		}

		private void RenameFiles_ApplyRulesEnd(object sender, EventArgs e)
		{ }

		/// <summary>
		/// e.Index indexes the set's RenameFiles, not this list's sorted order. Only marked rows
		/// are renamed, and a file with no row is never renamed.
		/// </summary>
		private void FileSet_RenameFilterFile(object sender, DetectRenameFileEventArgs e)
		{
			RenameFile rfFile = m_fsFileSet.RenameFiles[e.Index];
			FileListView flvCurrent = (rfFile.Tag as FileListView);
			if (flvCurrent != null)
			{
				e.Rename = flvCurrent.Marked;
			}
			else
			{
				e.Rename = false;
			}
		}

	}
}
