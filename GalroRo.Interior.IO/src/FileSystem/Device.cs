using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace GalroRo.Interior.IO.FileSystem
{
	/// <summary>
	/// The basic file system device
	/// </summary>
	[Serializable()]
	public class Device : ISerializable
	{
		/// <summary>
		/// Parameters for the file change event
		/// </summary>
		public class FileChangeArgs : EventArgs
		{
			/// <summary>
			/// The possible actions that can have occurred to a file
			/// </summary>
			public enum Action
			{
				/// <summary>
				/// The file was added (or an add requested)
				/// </summary>
				Added = 0,
				/// <summary>
				/// The file was changed - includes renaming
				/// </summary>
				Changed = 1,
				/// <summary>
				/// The file was deleted (or a delete requested)
				/// </summary>
				Deleted = 2
			}

			private Action actChange;
			private File fileChanged;

			/// <summary>
			/// Constructs a file change event
			/// </summary>
			/// <param name="actChange">The action taken involving a file</param>
			/// <param name="fileChanged">The file that was acted upon</param>
			public FileChangeArgs(Action actChange, File fileChanged)
			{
				this.actChange = actChange;
				this.fileChanged = fileChanged;
			}

			/// <summary>
			/// The file that was acted upon
			/// </summary>
			public File File
			{
				get { return fileChanged; }
			}
			/// <summary>
			/// The action taken involving the file
			/// </summary>
			public Action Change
			{
				get { return actChange; }
			}
		}

		/// <summary>
		/// Capabilities of a device
		/// </summary>
		public enum DeviceCaps
		{
			/// <summary>
			/// Device is capable of adding a file
			/// </summary>
			Add = 1,
			/// <summary>
			/// Device is capable of creating a directory
			/// </summary>
			CreateDir = 2,
			/// <summary>
			/// Device is capable of renaming a file
			/// </summary>
			Rename = 4,
			/// <summary>
			/// Device is capable of updating a file
			/// </summary>
			Update = 8,
			/// <summary>
			/// Device is capable of deleting a file
			/// </summary>
			Delete = 16,
			/// <summary>
			/// Device is capable of moving a file
			/// </summary>
			Move = 32
		};

		/// <summary>
		/// Storage capabilities and needs of the device
		/// </summary>
		public enum Storage
		{
			/// <summary>
			/// The device is immediately available (online/mounted)
			/// </summary>
			Online = 0,
			/// <summary>
			/// The device is available on a remote system - will take some time to retrieve
			/// </summary>
			NearLine = 1,
			/// <summary>
			/// The device is offline and may require human intervention to retrieve
			/// </summary>
			Offline = 2
		}

		/// <summary>
		/// Called when the file has been changed
		/// </summary>
		public delegate void FileChangeEvent(object sender, FileChangeArgs fcaInfo);
		/// <summary>
		/// Called whenever a file system action is about to take place
		/// </summary>
		public event EventHandler CommandExecuting;
		/// <summary>
		/// Called when the file has been changed
		/// </summary>
		public event FileChangeEvent FileChange;

		/// <summary>
		/// The root directory's name doubles as the device path (see Path).
		/// </summary>
		private Directory dirRoot;

		private string strTitle;

		private FilterAcceptReject farFilter;

		/// <summary>
		/// Constructs a file system device
		/// </summary>
		public Device()
		{
			// dirRoot is only assigned in the constructors. The root refers back to this device
			// for its physical operations.
			dirRoot = new Directory(this);
			farFilter = new FilterAcceptReject();
		}

#region Serialization
		protected Device(SerializationInfo info, StreamingContext context)
		{
			// Only the root name and the filter are serialized. Title, directory contents and
			// event subscribers are not, so a deserialized device starts with a fresh root that
			// holds only its name.
			dirRoot = new Directory(this);
			dirRoot.Name = info.GetString("Root");

			farFilter = (FilterAcceptReject)info.GetValue("Filter", typeof(FilterAcceptReject));
		}

		/// <summary>
		/// The "Root" and "Filter" keys must match the deserialization constructor. Overrides
		/// should call this base method so both keys are still written.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Root", dirRoot.Name);
			info.AddValue("Filter", farFilter);
		}
#endregion

		/// <summary>
		/// The filtering criteria intended for all files/directories
		/// </summary>
		public FilterAcceptReject Filter
		{
			get
			{
				return farFilter;
			}
		}

		/// <summary>
		/// The base directory of the file system
		/// </summary>
		public string Path
		{
			get
			{
				return dirRoot._Name;
			}
			set
			{
				//Trim off any ending slashes and check for equivalency - if so, set a refresh is needed
				string strNewPath = value.TrimEnd(Directory.PathSeperators);
				// Example: "C:\Data\" and "C:\Data" both become "C:\Data", so re-setting an
				// unchanged path with a trailing separator does not trigger a refresh. A null
				// value throws NullReferenceException.
				if (dirRoot._Name != strNewPath)
				{
					dirRoot.NeedsRefresh(true);
				}
				//Set the new path to the trimmed value
				dirRoot._Name = strNewPath;
			}
		}
		/// <summary>
		/// The title of the device
		/// </summary>
		/// <remarks>
		/// By default the title will return NULL - those who derive this object need
		/// to have the title property return a value that is pertinent to the device.
		/// This is to account for the multiple "root" instances
		/// </remarks>
		public virtual string Title
		{
			get
			{
				return strTitle;
			}
			set
			{
				strTitle = value;
			}
		}
		/// <summary>
		/// The root directory for this device
		/// </summary>
		public Directory Root
		{
			get
			{
				return dirRoot;
			}
		}
		/// <summary>
		/// Gets the storage type for the device
		/// </summary>
		public virtual Storage StorageType
		{
			get
			{
				// The base device always reports Offline. Derived devices override this to report
				// their real availability.
				return Storage.Offline;
			}
		}

		/// <summary>
		/// Tests the device capabilities
		/// </summary>
		/// <param name="dcTest">The capabilities to test against</param>
		/// <returns>True if the device supports the capability, otherwise false</returns>
		/// <remarks>
		/// A device should only return true if it supports the capability EXACTLY - IE, assume
		/// false unless the capability is understood otherwise
		/// </remarks>
		public virtual bool DeviceTestCaps(DeviceCaps dcTest)
		{
			// The base device supports nothing. DeviceCaps values are powers of two, so they can
			// be combined, and the remarks require an exact match.
			return false;
		}
		/// <summary>
		/// Closes the device when unused
		/// </summary>
		public virtual void DeviceClose()
		{
		}

		/// <summary>
		/// Called when a file system action is about to be performed
		/// </summary>
		protected internal virtual void OnCommandExecuting()
		{
			// Handlers run while the lock on this device is held. A handler must not wait on
			// another thread that raises this event on the same device, or both threads block.
			lock (this)
			{
				if (CommandExecuting != null)
				{
					CommandExecuting(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Called when a file is changed
		/// </summary>
		/// <param name="actChange">The action that took place</param>
		/// <param name="fileChanged">The file that had the action taken</param>
		protected internal virtual void OnFileChange(FileChangeArgs.Action actChange, File fileChanged)
		{
			// Raised synchronously on the caller's thread, without the lock used by
			// OnCommandExecuting.
			if (FileChange != null)
			{
				FileChange(this, new FileChangeArgs(actChange, fileChanged));
			}
		}

		/// <summary>
		/// Refresh protocol, in this order. First mark the directory as pending and set the sync
		/// state on every file. Then let the derived device re-add what physically exists. Finally,
		/// drop entries whose sync flag was not reset by an add.
		/// </summary>
		internal void PhysicalRefresh(Directory dirRefresh)
		{
			try
			{
				//Since we are refreshing the entire list, we default everything to the need to refresh flag - the
				//device removes this flag if it is a valid file or directory
				dirRefresh._SetFlags(File.StateFlags.RefreshPending);
				dirRefresh.Files._SetAllFlags(File.StateFlags.SyncMark, false);

				OnPhysicalRefresh(dirRefresh);

				//Now everything that didn't get the sync flag reset (through an add) needs to be removed
				//By convention, the file list should take care of itself in this regard
				dirRefresh.Files._RemoveAllFlagged(File.StateFlags.SyncMark, false);
			}
			catch (Exception ex)
			{
				// On failure nothing is removed. The marks are cleared so the list keeps its
				// previous content, and the exception is rethrown.
				dirRefresh.Files._ResetAllFlags(File.StateFlags.SyncMark, false);
				throw ex;
			}
			finally
			{
				//Since no matter what happened, the refresh has been completed, even if we ended up
				//in error land, reset the need to refresh flag
				dirRefresh._ResetFlags(File.StateFlags.RefreshPending | File.StateFlags.NeedsRefresh);
			}
		}
		/// <summary>
		/// Called when a request is made to physically refresh the specified directory
		/// </summary>
		/// <remarks>
		/// The object deriving this class needs to poll the physical file system for the
		/// specified directory and determine files that should be added and removed
		/// </remarks>
		protected virtual void OnPhysicalRefresh(Directory dirRefresh)
		{
		}

		/// <summary>
		/// The device acts first and the collection is updated only afterwards. If OnPhysicalAdd
		/// throws, the directory listing is unchanged.
		/// </summary>
		internal void PhysicalAdd(Directory dirParent, File fileAdd)
		{
			OnPhysicalAdd(dirParent, fileAdd);
			dirParent.Files._Add(fileAdd);
		}
		/// <summary>
		/// Called when a physical add is about to take place
		/// </summary>
		/// <param name="dirParent">The directory to add the file to</param>
		/// <param name="fileAdd">The file that needs to be added</param>
		protected virtual void OnPhysicalAdd(Directory dirParent, File fileAdd)
		{
		}

		/// <summary>
		/// Same order as PhysicalAdd: the new directory appears in the listing only after
		/// OnPhysicalCreateDirectory returns.
		/// </summary>
		internal void PhysicalCreateDirectory(Directory dirParent, string strName)
		{
			OnPhysicalCreateDirectory(dirParent, strName);
			dirParent.Files._AddDir(strName);
		}
		/// <summary>
		/// Called when a physical create directory is about to take place
		/// </summary>
		/// <param name="dirParent">The directory to add the new directory to</param>
		/// <param name="strName">The name of the new directory</param>
		protected virtual void OnPhysicalCreateDirectory(Directory dirParent, string strName)
		{
		}

		/// <summary>
		/// RenamePending is set only for the duration of the device call and is always cleared. The
		/// listing is renamed only after the device succeeds, and only when the file has a parent.
		/// </summary>
		internal void PhysicalRename(File fileRename, string strNewName)
		{
			Directory dirParent = fileRename.Parent;

			try
			{
				fileRename._SetFlags(File.StateFlags.RenamePending);
				OnPhysicalRename(fileRename, strNewName);

				if (dirParent != null)
				{
					dirParent.Files._Rename(fileRename, strNewName);					
				}
			}
			finally
			{
				fileRename._ResetFlags(File.StateFlags.RenamePending);
			}
		}
		/// <summary>
		/// Called when a physical rename is about to take place
		/// </summary>
		protected virtual void OnPhysicalRename(File fileRename, string strNewName)
		{
		}

		internal void PhysicalUpdate(File fileUpdate)
		{
			OnPhysicalUpdate(fileUpdate);
		}
		/// <summary>
		/// Called when a file needs to be physically updated
		/// </summary>
		protected virtual void OnPhysicalUpdate(File fileUpdate)
		{
		}

		/// <summary>
		/// MovePending brackets the device call and is always cleared. When the file has no parent,
		/// neither the source nor the destination listing is changed.
		/// </summary>
		internal void PhysicalMove(File fileMove, Directory dirDest)
		{
			Directory dirParent = fileMove.Parent;

			try
			{
				fileMove._SetFlags(File.StateFlags.MovePending);
				OnPhysicalMove(fileMove, dirDest);

				//If the original parent is NULL, then it did not have a items reference and won't need
				//re-linked or moved).
				if (dirParent != null)
				{
					dirParent.Files._Remove(fileMove);
					// dirDest must not be null whenever the file has a parent.
					dirDest.Files._Add(fileMove);
					if (fileMove.IsDirectory()) fileMove._SetFlags(File.StateFlags.NeedsRefresh);
				}
			}
			finally
			{
				fileMove._ResetFlags(File.StateFlags.MovePending);
			}
		}
		/// <summary>
		/// Called when a file needs to be moved between 2 directories
		/// </summary>
		protected virtual void OnPhysicalMove(File fileMove, Directory dirDest)
		{
		}

		/// <summary>
		/// DeletePending brackets the device call and is always cleared. The file leaves its
		/// parent's listing only if OnPhysicalDelete returns normally.
		/// </summary>
		internal void PhysicalDelete(File fileDelete)
		{
			Directory dirParent = fileDelete.Parent;

			try
			{
				fileDelete._SetFlags(File.StateFlags.DeletePending);
				OnPhysicalDelete(fileDelete);

				//If the original parent is NULL, then it did not have a items reference and won't need
				//removed (or moved).
				if (dirParent != null)
				{
					dirParent.Files._Remove(fileDelete);
				}
			}
			finally
			{
				fileDelete._ResetFlags(File.StateFlags.DeletePending);
			}
		}
		/// <summary>
		/// Called when a file needs to be deleted
		/// </summary>
		protected virtual void OnPhysicalDelete(File fileDelete)
		{
		}

		/// <summary>
		/// Adds a single file item to the specified file collection
		/// </summary>
		/// <param name="fcTarget">The file collection to add the item to</param>
		/// <param name="fileAdd">The item being added</param>
		/// <remarks>
		/// This method is available to all devices that inherit from the file device
		/// It was added because the FileCollection._Add method is Friend in scope, 
		/// hence not available from outside this assembly.  This allows the device 
		/// handlers to add files to collections so that they appear in the directory
		/// they have been refreshed under.
		/// </remarks>
		protected bool AddFileToCollection(FileCollection fcTarget, File fileAdd)
		{
			return fcTarget._Add(fileAdd);
		}
	}
}
