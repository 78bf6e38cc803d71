/*
 * Pairs a PhysicalFile with its proposed new name inside a RenameFileCollection. The constructor
 * links the physical file back to this object. Derived values (new path, new name length and
 * status) are cached and invalidated whenever the new name changes. The NewName setter keeps the
 * owner's conflict table in step. A manual rename goes through CurrentName, and a batch rename is
 * reported through _FileRenamed(false).
 */
using System;

using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.Engine
{
	public class RenameFile
	{
		private RenameFileCollection m_rfcOwner;
		private PhysicalFile m_pfActualFile						= null;
		private string m_strNewLocalPath						= null;
		private string m_strNewName								= null;
		private Exception m_expLastError						= null;

		/// <summary>
		/// Position within the owning collection; the collection can reassign it through the
		/// internal setter.
		/// </summary>
		private int m_intIndex									= -1;
		/// <summary>
		/// Dirty flag for NewNameState. It starts true, so the first read computes the state.
		/// </summary>
		private bool m_bUpdateState								= true;
		private Status m_sttNewNameState						= Status.SameName;
		/// <summary>
		/// -1 means not yet computed; NewNameLength fills it lazily.
		/// </summary>
		private int m_intNewNameLength							= -1;
		private object m_objTag									= null;

		internal RenameFile(RenameFileCollection rfcOwner, int intIndex, PhysicalFile pfSource)
		{
			m_rfcOwner			= rfcOwner;
			m_intIndex			= intIndex;
			m_pfActualFile		= pfSource;
			m_strNewName		= m_pfActualFile.FileName;
			m_strNewLocalPath	= null;

			pfSource.RenameFile	= this;
		}

		public ulong ID
		{
			get
			{
				return m_pfActualFile.ID;
			}
		}
		public int Index
		{
			get
			{
				return m_intIndex;
			}
			internal set
			{
				m_intIndex = value;
			}
		}
		public PhysicalFile Physical
		{
			get
			{
				return m_pfActualFile;
			}
		}
		public string CurrentName
		{
			get
			{
				return m_pfActualFile.FileName;
			}
			set
			{
				if(!object.Equals(m_pfActualFile.FileName, value))
				{
					// The new name is appended directly to DirectoryName, and the file is moved
					// before the owner is told of the change.
					string strNewFullPath = m_pfActualFile.DirectoryName + value;
					m_pfActualFile.MoveTo(strNewFullPath);
					_FileRenamed(true);
				}
			}
		}
		public string NewName
		{
			get
			{
				return m_strNewName;
			}
			set
			{
				if(!object.Equals(m_strNewName, value))
				{
					// The old path must be removed while the cached path still holds it. Clearing
					// the cache next makes the AddFile call rebuild the path from the new name, so
					// each file is counted under exactly one path.
					m_rfcOwner._Conflicts.RemoveFile(NewLocalPath);
					m_strNewName		= value;
					m_strNewLocalPath	= null;
					m_intNewNameLength	= -1;
					m_rfcOwner._Conflicts.AddFile(NewLocalPath);
					m_bUpdateState		= true;
				}
			}
		}
		public string NewLocalPath
		{
			get
			{
				if(m_strNewLocalPath == null)
				{
					// The path is cached until NewName changes.
					m_strNewLocalPath =	m_pfActualFile.LocalPath + m_strNewName;
				}
				return m_strNewLocalPath;
			}
		}
		public Status NewNameState
		{
			get
			{
				// Recomputed only when flagged, by NewName, a manual rename or
				// _UpdateNewNameState. The conflict check is included.
				if(m_bUpdateState)
				{
					m_sttNewNameState = _GetNewNameState( true );
					m_bUpdateState = false;
				}
				return m_sttNewNameState;
			}
			internal set
			{
				if(!object.Equals(m_sttNewNameState, value))
				{
					m_sttNewNameState = value;
					// Any state other than Renamed_Error drops the stored error.
					if(m_sttNewNameState != Status.Renamed_Error)
					{
						m_expLastError = null;
					}
				}
			}
		}
		public int NewNameLength
		{
			get
			{				
				if(m_intNewNameLength == -1)
				{
					// For example, a DirectoryName of 10 characters and a new name "a.txt" give
					// 15.
					m_intNewNameLength = (m_pfActualFile.DirectoryName + m_strNewName).Length;
				}
				return m_intNewNameLength;
			}
		}
		public object Tag
		{
			get
			{
				return m_objTag;
			}
			set
			{
				m_objTag = value;
			}
		}
		public Exception LastError
		{
			get
			{
				return m_expLastError;
			}
		}
		public bool WillChange()
		{
			return (this.NewNameState == Status.Changed);
		}
		/// <summary>
		/// With bManual true, the name changed outside the batch, so the owner is told and the
		/// state is recomputed later. With false, the batch rename succeeded and the state becomes
		/// Renamed.
		/// </summary>
		internal void _FileRenamed(bool bManual)
		{
			if(bManual)
			{
				m_rfcOwner.FileNameChanged( this );
				m_bUpdateState		= true;
			}
			else
			{
				NewNameState = Status.Renamed;
				m_rfcOwner.FileRenamed();
			}
		}
		internal void _UpdateNewNameState()
		{
			m_bUpdateState		= true;
		}
		internal Status _GetNewNameState(bool bConflict)
		{
			Status sttResult = Status.SameName;
			// The comparison is case-sensitive, so "a.txt" to "A.txt" counts as Changed.
			if(String.Compare(m_strNewName, m_pfActualFile.FileName, false) != 0)
			{
				sttResult = Status.Changed;
				if(bConflict)
				{
					// The NewName setter registers this file's own path, so a count above one
					// means another file proposes the same path.
					if(m_rfcOwner._Conflicts.CountFile( NewLocalPath ) > 1)
					{
						sttResult = Status.Changed_Conflict;
					}
				}
			}
			return sttResult;
		}

		internal RenameFileCollection _Owner
		{
			get
			{
				return m_rfcOwner;
			}
			set
			{
				m_rfcOwner = value;
			}
		}

		#region enum Status


		public enum Status : int
		{
			SameName					= 0,
			Changed						= 1,
			Changed_Conflict			= 2,
			Renamed						= 3,
			Renamed_Error				= 4,
			/// <summary>
			/// Count equals the number of states listed before it.
			/// </summary>
			Count						= 5,
		}


		#endregion enum Status
	}
}
