/*
 * Models a directory node in an in-memory file tree whose contents load lazily. Each directory
 * owns a FileCollection of children. A newly built directory is flagged NeedsRefresh, so the first
 * public read of its contents calls CheckState. CheckState asks the Device at the top of the tree,
 * if there is one, to refresh the node physically. Path lookup walks down through child
 * collections. Renaming a root directory changes the owning Device's Path instead of the node's
 * name.
 */
using System;

namespace GalroRo.Interior.IO.FileSystem
{
	public class Directory : File
	{
		/// <summary>
		/// Both platform separator characters, so FromPath accepts paths written with either one;
		/// on Windows these are backslash and forward slash.
		/// </summary>
		public static char[] PathSeperators = new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };

        /// <summary>
        /// Child collection owned by this directory; every constructor creates it with this as
        /// owner before InitialiseState runs.
        /// </summary>
        private FileCollection fcChildren;

        /// <summary>
        /// The (Directory)null cast selects the File(Directory) base constructor; a bare null would
        /// match both the Device and Directory overloads.
        /// </summary>
        public Directory()
            : base((Directory)null)
        {
            fcChildren = new FileCollection(this);
            InitialiseState();
        }

        protected internal Directory(Device devParent)
            : base(devParent)
        {
            fcChildren = new FileCollection(this);
            InitialiseState();
        }

        protected internal Directory(Directory dirParent)
            : base(dirParent)
        {
            fcChildren = new FileCollection(this);
            InitialiseState();
        }

        protected internal Directory(Directory dirParent, string strName) : base(dirParent)
        {
            fcChildren = new FileCollection(this);
            _Name = strName;
            InitialiseState();
        }

        /// <summary>
        /// Copies only the metadata held by File; the new directory starts with its own empty child
        /// collection.
        /// </summary>
        protected internal Directory(Directory dirParent, File fileCopy) : base(dirParent, fileCopy)
        {
            fcChildren = new FileCollection(this);
            InitialiseState();
        }

        #region Interface Structures

        /// <summary>
        /// The clone has no parent, no children and fresh state flags, and InitialiseState marks it
        /// NeedsRefresh again.
        /// </summary>
        public override object Clone()
        {
            return new Directory(null, this);
        }

        #endregion

        #region Public Attributes

        public FileCollection Files
        {
            get
            {
                // Triggers the lazy physical refresh if one is due, so callers never see a stale
                // collection.
                CheckState();
                return fcChildren;
            }
        }

        public override System.IO.FileAttributes Attributes
        {
            get { return base.Attributes;  }
            // The Directory bit is always ORed back in, so a directory's attributes can't lose it
            // through this setter.
            set { base.Attributes = (value | System.IO.FileAttributes.Directory); }
        }

        public void CreateSubSirectory(string strName)
        {
            // Without a Device at the top of the tree the subdirectory is only added in memory;
            // otherwise the Device performs the physical creation.
            Device devRoot = Root;

            CheckState();
            if (devRoot == null)
            {
                fcChildren._AddDir(strName);
            }
            else
            {
                devRoot.PhysicalCreateDirectory(this, strName);
            }
        }

        public override void Rename(string strTo)
        {
            // A root directory's parent is a Device, so renaming it changes the device's Path.
            if (IsRoot())
            {
                ((Device)_Parent).Path = strTo;
            }
            else
            {
                base.Rename(strTo);
            }
        }

        public File FromPath(string strPath)
        {
            File fileRet = null;
            Directory dirLoop = this;

            string[] astrParts;
            int nLoop = 0;

            // Empty parts from leading, trailing or doubled separators are skipped. For example
            // "/a//b" becomes "", "a", "", "b", and only "a" and "b" are looked up.
            astrParts = strPath.Split(PathSeperators);
            while (dirLoop != null && nLoop < astrParts.Length)
            {
                if (astrParts[nLoop].Length > 0)
                {
                    fileRet = dirLoop.Files[astrParts[nLoop]];
                    // If a part resolves to a non-directory, dirLoop becomes null and the walk
                    // stops. That file is returned even when parts remain, so "a/f.txt/x" yields
                    // f.txt. An empty path or one made only of separators returns null.
                    dirLoop = fileRet as Directory;
                }
                ++nLoop;
            }

            return fileRet;
        }

        public void Refresh(bool bForce)
        {
            // Without force, this only refreshes if the directory is already flagged.
            if (bForce) _SetFlags(File.StateFlags.NeedsRefresh);
            CheckState();
        }

        public void NeedsRefresh(bool bRecurse)
        {
            _SetFlags(File.StateFlags.NeedsRefresh);
            
            if (bRecurse)
            {
                // Flags every child as well, passing bRecurse on to the collection.
                fcChildren._SetAllFlags(File.StateFlags.NeedsRefresh, bRecurse);
            }
        }

        public File[] GetFiles()
        {
            File[] afRet;
            int nCount = 0;
       
            CheckState();

            // Sized from the collection's FileCount and filled with non-directory children in
            // enumeration order.
            afRet = new File[fcChildren.FileCount];

            foreach (File fileChild in fcChildren)
            {
                if (!fileChild.IsDirectory())
                {
                    afRet[nCount++] = fileChild;
                }
            }

            return afRet;
        }

        public Directory[] GetDirectories()
        {
            Directory[] adirRet;
            int nCount = 0;

            CheckState();

            adirRet = new Directory[fcChildren.DirectoryCount];

            foreach (File fileChild in fcChildren)
            {
                if (fileChild.IsDirectory())
                {
                    adirRet[nCount++] = (Directory)fileChild;
                }
            }

            return adirRet;
        }

        public File[] GetFiles(FilterAcceptReject farFilter, bool bIncludeDirs)
        {
            System.Collections.ArrayList aryRet = new System.Collections.ArrayList();

            CheckState();

            foreach (File fileChild in fcChildren)
            {
                // Directories reach the filter only when bIncludeDirs is true. The result holds
                // exactly the children that pass.
                if (!fileChild.IsDirectory() || bIncludeDirs)
                {
                    if (farFilter.TestFile(fileChild))
                    {
                        aryRet.Add(fileChild);
                    }
                }
            }

            return (File[])aryRet.ToArray(typeof(File));
        }

        public bool IsRoot()
        {
            // A directory is root exactly when its parent object is a Device rather than a
            // Directory.
            return (_Parent is Device);
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Raw access for internal code; unlike Files it does not call CheckState, so reading it
        /// never triggers a refresh.
        /// </summary>
        internal FileCollection _Children
        {
            get { return fcChildren; }
        }

        #endregion

        #region Methods

        private void InitialiseState()
        {
            // Uses base.Attributes directly to add the Directory bit and mark the node for its
            // first lazy load.
            base.Attributes |= System.IO.FileAttributes.Directory;
            _SetFlags(File.StateFlags.NeedsRefresh);
        }

        private void CheckState()
        {
            // Refreshes only when NeedsRefresh is set and RefreshPending is clear. For example, a
            // state of NeedsRefresh|RefreshPending masks to both bits, which doesn't equal
            // NeedsRefresh, so no refresh runs while one is pending.
            if ((_State & (File.StateFlags.NeedsRefresh | File.StateFlags.RefreshPending))
                == File.StateFlags.NeedsRefresh)
            {
                Device devRoot = Root;
                if (devRoot != null)
                {
                    devRoot.PhysicalRefresh(this);
                }
            }
        }

        #endregion
    }
}
