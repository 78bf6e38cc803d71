using System;
using System.Drawing;
using GalroRo.BatchFileRename.Engine;
using GalroRo.Interior.Forms.Drawing;

namespace GalroRo.BatchFileRename.WinGUI
{
	/// <summary>
	/// One row of the file list: a RenameFile with its rename mark and the values the grid shows.
	/// </summary>
	public class FileListView
	{
		private FileListViewCollection m_flvcOwner;
		private RenameFile m_rfFile;
		private bool m_bMarked;
		private IconCache.IIconReference m_irCurrentIcon;
		private IconCache.IIconReference m_irNewIcon;
		private Image m_imgCurrentIcon;
		private Image m_imgNewIcon;

		public FileListView(RenameFile rfFile)
		{
			m_rfFile = rfFile;
		}

		internal FileListViewCollection _Owner
		{
			get { return m_flvcOwner; }
			set { m_flvcOwner = value; }
		}

		public RenameFile CurrentFile
		{
			get { return m_rfFile; }
		}

		/// <summary>
		/// Marked files are the ones renamed; the owner counts those marked whose name changes.
		/// </summary>
		public bool Marked
		{
			get { return m_bMarked; }
			set
			{
				if (m_bMarked != value)
				{
					m_bMarked = value;
					if (m_flvcOwner != null)
					{
						if (m_rfFile.NewNameState == RenameFile.Status.Changed)
						{
							if (m_bMarked) m_flvcOwner._IncMarkedChangeCount();
							else m_flvcOwner._DecMarkedChangeCount();
						}
						m_flvcOwner._FireFileMarkedChangedEvent(this);
					}
				}
			}
		}

		public RenameFile.Status NewNameState
		{
			get { return m_rfFile.NewNameState; }
		}

		public Image NewNameStateImage
		{
			get { return m_flvcOwner._GetStatusImage(m_rfFile.NewNameState); }
		}

		/// <summary>
		/// Setting the name renames the file on disk.
		/// </summary>
		public string CurrentName
		{
			get { return m_rfFile.CurrentName; }
			set
			{
				m_rfFile.CurrentName = value;
				m_imgCurrentIcon = null;
				m_imgNewIcon = null;
			}
		}

		public string NewName
		{
			get { return m_rfFile.NewName; }
		}

		public Exception LastError
		{
			get { return m_rfFile.LastError; }
		}

		public Image CurrentIcon
		{
			get
			{
				if (m_imgCurrentIcon == null) m_imgCurrentIcon = _OpenIcon(m_rfFile.CurrentName, ref m_irCurrentIcon);
				return m_imgCurrentIcon;
			}
		}

		public Image NewIcon
		{
			get
			{
				if (m_imgNewIcon == null) m_imgNewIcon = _OpenIcon(m_rfFile.NewName, ref m_irNewIcon);
				return m_imgNewIcon;
			}
		}

		public long? Size
		{
			get { return m_rfFile.Physical.Size; }
		}

		public DateTime LastModified
		{
			get { return m_rfFile.Physical.LastModified; }
		}

		/// <summary>
		/// The file's folder below the root folder
		/// </summary>
		public string CurrentPath
		{
			get { return m_rfFile.Physical.LocalPath; }
		}

		public int Depth
		{
			get { return m_rfFile.Physical.Depth; }
		}

		/// <summary>
		/// The new name may have another extension: its icon is read again when next shown.
		/// </summary>
		internal void _RefreshNewIcon()
		{
			m_imgNewIcon = null;
		}

		private Image _OpenIcon(string strName, ref IconCache.IIconReference irIcon)
		{
			IconCache.IIconReference irOld = irIcon;

			// The reference keeps the icon in the owner's cache while this row shows it.
			irIcon = m_rfFile.Physical.IsFile() ? m_flvcOwner._GetFileIcon(strName) : m_flvcOwner._GetFolderIcon();
			if (irOld != null) irOld.Dispose();

			return irIcon.Image.ToBitmap();
		}
	}
}
