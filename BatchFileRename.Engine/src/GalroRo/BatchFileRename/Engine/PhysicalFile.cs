/*
 * Holds a snapshot of one file or directory under a collection's root: its name, its path relative
 * to the root, its depth, its size and its timestamps. The constructor overload decides how the
 * first snapshot is read, either through System.IO or through the LongPath FileInfo. After that,
 * the owning file set's LongFileName flag decides how Refresh and MoveTo read it again. A missing
 * item is marked by resetting Created to DateTime.MinValue, and Exists tests exactly that. Owner
 * must be set before Refresh, MoveTo or a non-empty TagValues assignment, because each of them
 * dereferences it. Without an owner, the path getters return an empty string.
 */
#region Imports
using System;

using GalroRo.Interior.IO;
using GalroRo.Interior.IO.Common;
using GalroRo.Interior.IO.FileTags;
using GalroRo.Interior.IO.LongPath;

using IOI			= System.IO;
using IOF			= System.IO.File;
using IOD			= System.IO.Directory;
using IOP			= System.IO.Path;
#endregion
/////////////////////////////////////////////////
namespace GalroRo.BatchFileRename.Engine {
	public class PhysicalFile {
		#region Fields
		/// <summary>
		/// Only the TagValues getter and setter take this lock.
		/// </summary>
		private Object m_objLock											= new Object();

		private PhysicalFileCollection m_pfcOwner							= null;
		/// <summary>
		/// This is the rename entry built for this file, and the owning collection sets it to null
		/// before the file is processed again.
		/// </summary>
		private RenameFile _rnAscociated									= null;
		private FileDisposition _fdCategory									= FileDisposition.Unknown;
		private TagValueCollection _tdcTagValues							= null;
		
		/// <summary>
		/// Stays 0 until the owning collection installs the file and stamps a fresh ID on it.
		/// </summary>
		private UInt64 m_ulID												= 0;
		private Boolean m_bFile												= true;
		private String m_strName											= String.Empty;
		private String m_strLocalPath										= String.Empty;
		private Int32 m_intDepth											= 0;
		/// <summary>
		/// Null for directories and for items that were not found on disk.
		/// </summary>
		private Nullable<Int64> m_lnSize									= null;
		private DateTime m_dtCreated										= DateTime.MinValue;
		private DateTime m_dtLastAccessed									= DateTime.MinValue;
		private DateTime m_dtLastModified									= DateTime.MinValue;
		#endregion
		#region Constructor
		internal PhysicalFile(String strRootPath, Int32 intDepth, IOI.FileSystemInfo fsiSource) {
			m_intDepth														= intDepth;
			// Fixed at construction, and it later picks FileInfo or DirectoryInfo when _RefreshS
			// and _MoveToS rebuild the snapshot.
			m_bFile															= (fsiSource is IOI.FileInfo);

			_UpdateS(strRootPath, fsiSource);
		}
		
		internal PhysicalFile(String strRootPath, Int32 intDepth, FileInfo fsiSource) {
			m_intDepth														= intDepth;
			m_bFile															= !fsiSource.IsDirectory();

			_UpdateL(strRootPath, fsiSource);
		}
		#endregion
		/////////////////////////////////////////////////
		#region Properties
		public UInt64 ID {
			get { return m_ulID; }
			internal set { m_ulID	= value; }
		}
		
		public String FileName {
			get { return m_strName; }
		}
		
		public String DirectoryName {
			get {
				if(m_pfcOwner != null) {
					// With root "C:\Root\" and local path "Sub\", this gives "C:\Root\Sub\", so
					// the result keeps the trailing separator.
					return m_pfcOwner.RootDirectory + m_strLocalPath;
				} else return String.Empty;
			}
		}
		
		public String LocalPath {
			get { return m_strLocalPath; }
		}
		
		public Int32 Depth {
			get { return m_intDepth; }
		}
		
		public Nullable<Int64> Size {
			get { return m_lnSize; }
		}
		
		public DateTime Created {
			get { return m_dtCreated; }
		}
		
		public DateTime LastAccessed {
			get { return m_dtLastAccessed; }
		}
		
		public DateTime LastModified {
			get { return m_dtLastModified; }
		}

		public FileDisposition FileCategory {
			get { return _fdCategory; }
			internal set { _fdCategory = value; }
		}
		
		public TagValueCollection TagValues {
			get {
				lock(m_objLock) {
					return _tdcTagValues;
				}
			}
			internal set {
				lock(m_objLock) {
					// Assigning the collection already held does nothing, so its descriptors are
					// not detached and then reattached.
					if(!Object.Equals(_tdcTagValues, value)) {
						if(_tdcTagValues != null) {
							// The descriptors are detached from the old collection before it is
							// dropped.
							_tdcTagValues.Descriptors = null;
							_tdcTagValues = null;
						}

						if(value != null) {
							// An empty collection is stored as null, so TagValues reads null
							// whenever there are no values.
							if(value.Count > 0) {
								_tdcTagValues = value;
							}
						}
						
						if(_tdcTagValues != null) {
							// Reaches through Owner to its FileSet, so this path needs both of
							// them set.
							_tdcTagValues.Descriptors = this.Owner.FileSet.TagsSelected;
						}
					}
				}
			}
		}
		#endregion
		#region Methods

		public String GetFullPath() {
			return this._FullPath;
		}
		
		public Boolean IsFile() {
			return m_bFile;
		}
		
		public Boolean Exists() {
			// Never touches the disk; it only reads the Created value left by the last update.
			return (m_dtCreated > DateTime.MinValue);
		}

		public void Refresh() {
			// Both branches depend on m_pfcOwner, which must be non-null here.
			if(m_pfcOwner.FileSet.LongFileName) {
				this._RefreshL();
			} else {
				this._RefreshS();
			}
		}
		
		public void MoveTo(String strDestPath) {
			if(m_pfcOwner.FileSet.LongFileName) {
				this._MoveToL(strDestPath);
			} else {
				this._MoveToS(strDestPath);
			}
		}
		#endregion
		#region Support Properties
		private String _RootPath {
			get {
				if(m_pfcOwner != null) {
					return m_pfcOwner.RootDirectory;
				} else return String.Empty;
			}
		}
		
		private String _FullPath {
			get {
				if(m_pfcOwner != null) {
					return m_pfcOwner.RootDirectory + m_strLocalPath + m_strName;
				} else return String.Empty;
			}
		}
		
		internal PhysicalFileCollection Owner {
			get { return m_pfcOwner; }
			set { m_pfcOwner = value; }
		}
		
		internal RenameFile RenameFile {
			get { return _rnAscociated; }
			set { _rnAscociated = value; }
		}
		#endregion
		#region Support Methods
		private void _RefreshS() {
			if(m_bFile) {
				this._UpdateS(this._RootPath, new IOI.FileInfo(this._FullPath));
			} else {
				this._UpdateS(this._RootPath, new IOI.DirectoryInfo(this._FullPath));
			}
		}

		private void _MoveToS(String strDestPath) {
			if(m_bFile) {
				// The move runs first, so if it throws, the snapshot keeps its old values. The
				// re-read that follows cuts the local path by the root's length, so the
				// destination has to lie under the root.
				IOF.Move(this._FullPath, strDestPath);
				this._UpdateS(this._RootPath, new IOI.FileInfo(strDestPath));
			} else {
				IOD.Move(this._FullPath, strDestPath);
				this._UpdateS(this._RootPath, new IOI.DirectoryInfo(strDestPath));
			}
		}

		private void _UpdateS(String strRootPath, IOI.FileSystemInfo fsiSource) {
			String strFullPath				= fsiSource.FullName;
			m_strName						= fsiSource.Name;
			// For root "C:\Root\" (8 chars), full name "C:\Root\Sub\a.txt" (17 chars) and name
			// "a.txt" (5 chars), this is Substring(8, 4), which gives "Sub\". The root must be a
			// literal prefix of the full name.
			m_strLocalPath					= strFullPath.Substring(strRootPath.Length, strFullPath.Length - strRootPath.Length - m_strName.Length);
			// A missing item gets a null size and MinValue times, and Exists reads that as absent.
			if(fsiSource.Exists) {
				if(fsiSource is IOI.FileInfo) {
					m_lnSize				= ((IOI.FileInfo)fsiSource).Length;
				} else m_lnSize				= null;
				m_dtCreated					= fsiSource.CreationTime;
				m_dtLastAccessed			= fsiSource.LastAccessTime;
				m_dtLastModified			= fsiSource.LastWriteTime;
			} else {
				m_lnSize					= null;
				m_dtCreated					= DateTime.MinValue;
				m_dtLastAccessed			= DateTime.MinValue;
				m_dtLastModified			= DateTime.MinValue;
			}
		}
		
		
		private void _RefreshL() {
			// Common.GetFileInfo is used here, so reading the item follows the LongPath route
			// rather than System.IO.
			this._UpdateL(this._RootPath, Common.GetFileInfo(this._FullPath));
		}
		
		private void _MoveToL(String strDestPath) {
			Common.Move(this._FullPath, strDestPath);
			this._UpdateL(this._RootPath, Common.GetFileInfo(strDestPath));
		}

		private void _UpdateL(String strRootPath, FileInfo fsiSource) {
			// fsiSource.FileName holds the full path, because the next line cuts the root and the
			// name from it.
			m_strName						= IOP.GetFileName(fsiSource.FileName);
			m_strLocalPath					= fsiSource.FileName.Substring(strRootPath.Length, fsiSource.FileName.Length - strRootPath.Length - m_strName.Length);
			if(fsiSource.Exists) {
				if(!fsiSource.IsDirectory()) {
					// The LongPath size is cast to Int64 to fit the nullable field.
					m_lnSize				= (Int64)fsiSource.Size;
				} else m_lnSize				= null;
				m_dtCreated					= fsiSource.CreationTime;
				m_dtLastAccessed			= fsiSource.LastAccessTime;
				m_dtLastModified			= fsiSource.LastWriteTime;
			} else {
				m_lnSize					= null;
				m_dtCreated					= DateTime.MinValue;
				m_dtLastAccessed			= DateTime.MinValue;
				m_dtLastModified			= DateTime.MinValue;
			}
		}
		#endregion
	}
}
