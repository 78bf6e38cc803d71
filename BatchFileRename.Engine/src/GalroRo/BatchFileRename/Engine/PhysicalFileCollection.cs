/*
 * Keeps the current PhysicalFile snapshots for a FileSet and feeds them to that set's RenameFiles
 * collection. Changing the root, the filter or the depth calls the parent's RefreshStart. A
 * refresh first empties the collection in _RefreshBegin, then installs the new list in
 * _SetRefreshedFiles, which gives each file an owner and a fresh ID. Tag updates run through
 * _TagUpdateBegin, _TagUpdateGetFiles, _TagUpdateResult and _TagUpdateComplete, and results are
 * matched back to files by ID. m_objLock guards the list and the dictionary.
 */
#region Imports
using System;
using System.Collections.Generic;

using GalroRo.Interior.IO;
using GalroRo.Interior.IO.Common;
using GalroRo.Interior.IO.FileTags;
using GalroRo.Interior.IO.LongPath;

using GalroRo.BatchFileRename.Engine.Job;
#endregion
/////////////////////////////////////////////////
namespace GalroRo.BatchFileRename.Engine {
	public class PhysicalFileCollection {
		#region Constants
		public enum FileSystemFilter {
			Files		= 0,
			Directories	= 1,
		}
		#endregion
		/////////////////////////////////////////////////
		#region Events
		private event EventHandler m_evntRefreshBegin;
		private event EventHandler m_evntRefreshEnd;
		private event EventHandler m_evntTagUpdateBegin;
		private event EventHandler m_evntTagUpdateEnd;
		#endregion
		#region Fields
		private Object m_objLock											= new Object();

		/// <summary>
		/// The list keeps the files in order. The dictionary below indexes the same files by ID for
		/// FindID and for tag results.
		/// </summary>
		private List<PhysicalFile> m_lstFiles								= new List<PhysicalFile>();
		private Dictionary<UInt64, PhysicalFile> m_dictFiles				= new Dictionary<UInt64, PhysicalFile>();
		/// <summary>
		/// Static, so IDs keep counting across every collection and every refresh instead of
		/// restarting at 1.
		/// </summary>
		private static UInt64 s_ulNextFileID								= 1;
		private FileSet m_rsParent											= null;

		private String m_strRootDir											= String.Empty;
		private Int32 m_intTargetDeapth										= -1;
		private FileSystemFilter m_fsfFilter								= FileSystemFilter.Files;
		#endregion
		#region Constructor
		internal PhysicalFileCollection(FileSet rsParent) {
			m_rsParent						= rsParent;
		}
		#endregion
		/////////////////////////////////////////////////
		#region Properties
		public Int32 Count {
			get {
				lock(m_objLock) {
					return m_lstFiles.Count;
				}
			}
		}
		
		public FileSet FileSet {
			get { return m_rsParent; }
			internal set { m_rsParent = value; }
		}
		
		public String RootDirectory {
			get { return m_strRootDir; }
			set {
				if(!Object.Equals(m_strRootDir, value)) {
					m_strRootDir			= value;

					// RefreshStart runs only when the value actually changes.
					m_rsParent.RefreshStart();
				}
			}
		}
		
		public FileSystemFilter SystemFilter {
			get { return m_fsfFilter; }
			set {
				if(!Object.Equals(m_fsfFilter, value)) {
					m_fsfFilter				= value;

					m_rsParent.RefreshStart();
				}
			}
		}
		
		public Int32 SubDirectoryDeapth {
			get { return m_intTargetDeapth; }
			set {
				// Values below -1 are clamped, so -5 is stored as -1.
				value						= Math.Max(-1, value);
				if(!Object.Equals(m_intTargetDeapth, value)) {
					m_intTargetDeapth		= value;

					// With the Directories filter, the new depth is stored without starting a
					// refresh.
					if(m_fsfFilter == FileSystemFilter.Files) {
						m_rsParent.RefreshStart();
					}
				}
			}
		}
		#endregion
		#region Methods
		internal PhysicalFile FindID(UInt64 ulID) {
			PhysicalFile pfResult;

			// Returns null when the ID is absent, because TryGetValue leaves the out value at its
			// default.
			m_dictFiles.TryGetValue(ulID, out pfResult);
			return pfResult;
		}
		
		internal void RefreshBlock(IEnumerable<PhysicalFile> pfcFiles) {
			RenameFileCollection rfcOwner;
			lock(m_objLock) {
				rfcOwner					= m_rsParent.RenameFiles;
				foreach(PhysicalFile pfCurrent in pfcFiles) {
					// Files detached by _RefreshBegin have a null Owner, so they are skipped here.
					if(pfCurrent.Owner == this) {
						pfCurrent.Refresh();
						// A file still present is reported as updated. A vanished file is reported
						// as deleted and then removed from both the list and the dictionary.
						if(pfCurrent.Exists()) {
							rfcOwner.Physical_FileUpdated(pfCurrent);
						} else {
							rfcOwner.Physical_FileDeleted(pfCurrent);
							m_lstFiles.Remove(pfCurrent);
							m_dictFiles.Remove(pfCurrent.ID);
						}
					}
				}
			}
		}
		#endregion
		/////////////////////////////////////////////////
		#region Event Accessors
		public event EventHandler RefreshBegin {
			add { m_evntRefreshBegin		+= value; }
			remove { m_evntRefreshBegin		-= value; }
		}
		
		public event EventHandler RefreshEnd {
			add { m_evntRefreshEnd			+= value; }
			remove { m_evntRefreshEnd		-= value; }
		}
		
		public event EventHandler TagUpdateBegin {
			add { m_evntTagUpdateBegin		+= value; }
			remove { m_evntTagUpdateBegin	-= value; }
		}
		
		public event EventHandler TagUpdateEnd {
			add { m_evntTagUpdateEnd		+= value; }
			remove { m_evntTagUpdateEnd		-= value; }
		}
		#endregion
		#region Event Interactors
		internal void _DoLocalRefresh() {
			lock(m_objLock) {
				// Rebuilds every rename entry from the current list without touching the disk, then
				// applies the rules to it.
				m_rsParent.RenameFiles.FileList_ProcessStart();
				for(Int32 intCnt = 0; intCnt < m_lstFiles.Count; intCnt++) {
					PhysicalFile pfCurrent		= m_lstFiles[intCnt];
					// Dropping the old link makes ProcessFile build a fresh rename entry for the
					// file.
					pfCurrent.RenameFile		= null;
					m_rsParent.RenameFiles.FileList_ProcessFile(pfCurrent);
				}
				m_rsParent.RenameFiles.FileList_ProcessStop();
				m_rsParent.RenameFiles.FileList_Updated();
			}
		}
		
		internal void _RefreshBegin() {
			lock(m_objLock) {
				for(Int32 intCnt = 0; intCnt < m_lstFiles.Count; intCnt++) {
					PhysicalFile pfCurrent		= m_lstFiles[intCnt];
					// Detaching each file makes RefreshBlock ignore it if it was already queued.
					pfCurrent.Owner				= null;
					pfCurrent.RenameFile		= null;
				}
				m_lstFiles.Clear();
				m_dictFiles.Clear();
			}
			
			// Raised after the lock is released, so handlers do not run under it.
			if(m_evntRefreshBegin != null) {
				m_evntRefreshBegin(this, EventArgs.Empty);
			}
		}
		
		internal void _SetRefreshedFiles(List<PhysicalFile> lstFiles) {
			// ProcessStart is called before the lock is taken, and ProcessStop is called after it
			// is released.
			m_rsParent.RenameFiles.FileList_ProcessStart();
			lock(m_objLock) {
				// The caller's list becomes the collection's own. The dictionary is not cleared
				// here, since _RefreshBegin does that, so it must run first or old IDs stay
				// reachable.
				m_lstFiles					= lstFiles;

				for(Int32 intCnt = 0; intCnt < m_lstFiles.Count; intCnt++) {
					PhysicalFile pfCurrent	= m_lstFiles[intCnt];
					pfCurrent.Owner			= this;
					// Because IDs are new on every refresh, tag results gathered for an earlier
					// list match nothing in _TagUpdateResult.
					pfCurrent.ID			= s_ulNextFileID++;
					pfCurrent.RenameFile	= null;
					m_dictFiles.Add(pfCurrent.ID, pfCurrent);
					m_rsParent.RenameFiles.FileList_ProcessFile(m_lstFiles[intCnt]);
				}

				GC.Collect();
			}
			m_rsParent.RenameFiles.FileList_ProcessStop();
			
			if(m_evntRefreshEnd != null) {
				m_evntRefreshEnd(this, EventArgs.Empty);
			}
		}
		
		internal void _TagUpdateBegin() {
			lock(m_objLock) {
				if(m_evntTagUpdateBegin != null) {
					m_evntTagUpdateBegin(this, EventArgs.Empty);
				}
			}
		}
		
		internal List<PhysicalFile> _TagUpdateGetFiles(Dictionary<FileDisposition, List<TagDescriptor>> dictTagsSelected) {
			List<PhysicalFile> lstResult	= new List<PhysicalFile>();

			lock(m_objLock) {
				for(Int32 intCnt = 0; intCnt < m_lstFiles.Count; intCnt++) {
					PhysicalFile pfCurrent	= m_lstFiles[intCnt];
					// Only files whose category has selected tags are returned, yet every file has
					// its values cleared below.
					if(dictTagsSelected.ContainsKey(pfCurrent.FileCategory)) {
						lstResult.Add(pfCurrent);
					}
					
					pfCurrent.TagValues		= null;
				}
			}

			return lstResult;
		}
		
		internal void _TagUpdateResult(Dictionary<UInt64, TagValueCollection> dictValues) {
			lock(m_objLock) {
				PhysicalFile pfOwner;
				foreach(KeyValuePair<UInt64, TagValueCollection> kvpPair in dictValues) {
					// IDs that are no longer in the collection are skipped without error.
					if(m_dictFiles.TryGetValue(kvpPair.Key, out pfOwner)) {
						pfOwner.TagValues	= kvpPair.Value;
					}
				}
				// Empties the caller's dictionary.
				dictValues.Clear();
				GC.Collect();
			}
		}
		
		internal void _TagUpdateComplete() {
			lock(m_objLock) {
				// Unlike the refresh events, this one is raised while the lock is held.
				if(m_evntTagUpdateEnd != null) {
					m_evntTagUpdateEnd(this, EventArgs.Empty);
				}
			}
		}
		#endregion
    }
}
