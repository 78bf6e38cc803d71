using System;
using System.Runtime.Serialization;

namespace GalroRo.Interior.IO.FileSystem
{
    /// <summary>
    /// Storage containing local directories
    /// </summary>
    [Serializable]
    public class DirectoryLocal : Device, ISerializable
    {
        #region Construction & Serialization

        /// <summary>
        /// Initializes a new instance of the DirectoryLocal class
        /// </summary>
        public DirectoryLocal() { }

        /// <summary>
        /// Serialization constructor required by ISerializable; this class adds no state, so the
        /// base restores everything.
        /// </summary>
        protected DirectoryLocal(SerializationInfo info, StreamingContext context) : base (info, context) { }

        /// <summary>
        /// Serializes a DirectoryLocal instance
        /// </summary>
        /// <param name="info">information to serialize into</param>
        /// <param name="context">streaming context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Accessors for StorageType
        /// </summary>
        public override Storage StorageType { get { return Storage.Online; } }

        /// <summary>
        /// Accessors for DeviceCaps
        /// </summary>
        /// <param name="dcTest">caps to test</param>
        /// <returns>true if the caps are available</returns>
        public override bool DeviceTestCaps(DeviceCaps dcTest)
        {
            // True when any tested flag lies within the mask 0x3F, so a combined query passes if only
            // some of its flags fall in the mask.
            return ((((int)dcTest & 0x3F) == 0) ? false : true);
        }

        #endregion

        #region File Operations

        /// <summary>
        /// Lists only the immediate level, files first and then subdirectories, appending to the
        /// existing Files collection without clearing it.
        /// </summary>
        protected override void OnPhysicalRefresh(Directory dirRefresh)
        {
            // System.IO types are written out in full because File and Directory in this namespace
            // are the library's own types.
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dirRefresh.FullPath);

            System.IO.FileInfo[] afi = di.GetFiles();
            System.IO.DirectoryInfo[] adi;

            foreach (System.IO.FileInfo fi in afi)
                dirRefresh.Files._Add(this.ConvertFile(fi));

            adi = di.GetDirectories();

            foreach (System.IO.DirectoryInfo dirSub in adi)
                dirRefresh.Files._Add(this.ConvertDirectory(dirSub));
        }

        protected override void OnPhysicalCreateDirectory(Directory dirParent, string strName)
        {
            // CreateDirectory does nothing if the folder already exists.
            System.IO.Directory.CreateDirectory(dirParent.FullPath + System.IO.Path.DirectorySeparatorChar + strName);
        }

        protected override void OnPhysicalRename(File fileRename, string strNewName)
        {
            // The item stays in its parent folder; the move throws if an entry with the new name
            // already exists there.
            if (fileRename.IsDirectory())
                System.IO.Directory.Move(fileRename.FullPath, fileRename.Parent.FullPath + System.IO.Path.DirectorySeparatorChar + strNewName);
            else
                System.IO.File.Move(fileRename.FullPath, fileRename.Parent.FullPath + System.IO.Path.DirectorySeparatorChar + strNewName);
        }

        protected override void OnPhysicalUpdate(File fileUpdate)
        {
            if (fileUpdate.IsDirectory())
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(fileUpdate.FullPath);

                // Only attributes and the three times are written back; name and size are not.
                di.Attributes       = fileUpdate.Attributes;
                di.LastAccessTime   = fileUpdate.LastAccessTime;
                di.CreationTime     = fileUpdate.CreationTime;
                di.LastWriteTime    = fileUpdate.LastWriteTime;
            }
            else
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(fileUpdate.FullPath);

                // Read-only is set only after the times, which cannot be written while it is on.
                fi.Attributes       = fileUpdate.Attributes & ~System.IO.FileAttributes.ReadOnly;
                fi.LastAccessTime   = fileUpdate.LastAccessTime;
                fi.CreationTime     = fileUpdate.CreationTime;
                fi.LastWriteTime    = fileUpdate.LastWriteTime;
                fi.Attributes       = fileUpdate.Attributes;
            }
        }

        /// <summary>
        /// Performs a physical move
        /// </summary>
        /// <param name="fileMove">item to move</param>
        /// <param name="dirDest">new location</param>
        protected override void OnPhysicalMove(File fileMove, Directory dirDest)
        {
            if (fileMove.IsDirectory())
                System.IO.Directory.Move(fileMove.FullPath, dirDest.FullPath + System.IO.Path.DirectorySeparatorChar + fileMove.Name);
            else
                System.IO.File.Move(fileMove.FullPath, dirDest.FullPath + System.IO.Path.DirectorySeparatorChar + fileMove.Name);
        }

        /// <summary>
        /// Performs a physical delete
        /// </summary>
        /// <param name="fileDelete">file or directory to delete</param>
        protected override void OnPhysicalDelete(File fileDelete)
        {
            // A directory is deleted non-recursively, so this throws IOException if it is not
            // empty.
            if (fileDelete.IsDirectory())
                System.IO.Directory.Delete(fileDelete.FullPath);
            else
                System.IO.File.Delete(fileDelete.FullPath);
        }

        #endregion

        #region Utility Methods

        private File ConvertFile(System.IO.FileInfo fsiConvert)
        {
            return new global::GalroRo.Interior.IO.FileSystem.File()
            {
                // Only descriptive values are copied; the result is not yet linked to a parent.
                Name            = fsiConvert.Name,
                Size            = fsiConvert.Length,
                Attributes      = fsiConvert.Attributes,
                LastAccessTime  = fsiConvert.LastAccessTime,
                CreationTime    = fsiConvert.CreationTime,
                LastWriteTime   = fsiConvert.LastWriteTime
            };
        }

        /// <summary>
        /// DirectoryInfo has no length, so directories always report size 0.
        /// </summary>
        private Directory ConvertDirectory(System.IO.DirectoryInfo fsiConvert)
        {
            return new global::GalroRo.Interior.IO.FileSystem.Directory()
            {
                Name            = fsiConvert.Name,
                Size            = 0,
                Attributes      = fsiConvert.Attributes,
                LastAccessTime  = fsiConvert.LastAccessTime,
                CreationTime    = fsiConvert.CreationTime,
                LastWriteTime   = fsiConvert.LastWriteTime
            };
        }

        #endregion
    }
}
