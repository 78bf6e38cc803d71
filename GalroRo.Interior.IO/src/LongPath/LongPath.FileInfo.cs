using System;
using GalroRo.Interior.IO.LongPath.Interop;
using System.IO;
using GalroRo.Interior.IO.Common;

namespace GalroRo.Interior.IO.LongPath
{
    /// <summary>
    /// Holds the details of a file or directory
    /// </summary>
    public class FileInfo
    {
        /// <summary>
        /// The name of the file
        /// </summary>
        public string FileName;

        /// <summary>
        /// The date the file was created
        /// </summary>
        public DateTime CreationTime;

        /// <summary>
        /// The last date the file was accessed.
        /// </summary>
        /// <remarks>
        /// If system configured not to maintain last access time of files system is incapable of supporting this property.
        /// </remarks>
        public DateTime LastAccessTime;

        /// <summary>
        /// The date the file was last written to.
        /// </summary>
        public DateTime LastWriteTime;

        /// <summary>
        /// The size of the file in bytes
        /// </summary>
        public UInt64   Size;

        /// <summary>
        /// Bit flags that denote the type of the file. 
        /// Possible options are defined in FileAttributes enum
        /// </summary>
        public FileAttributes Attributes;

        /// <summary>
        ///  Creates an Empty FileInfo structure - DateTime.MinValue is used to denote invalid dates in structure
        /// </summary>
        internal FileInfo()
        {
        }

        /// <summary>
        /// Creates a placeholder for a filename that can be updated
        /// </summary>
        /// <param name="strFileName">File or Directory to create</param>
        internal FileInfo(string strFileName)
        {

            // Exists reads CreationTime, so MinValue here marks the entry as not found until
            // Update fills it.
            FileName = strFileName;
            CreationTime = DateTime.MinValue;
            LastAccessTime = DateTime.MinValue;
            LastWriteTime = DateTime.MinValue;
            Size = 0;
            Attributes = 0;

        }


        /// <summary>
        /// Creates a FileInfo from a BY_HANDLE_FILE_INFORMATION structure polulated in a call to 
        /// GetFileInformationByHandle.
        /// </summary>
        /// <remarks>
        /// Used internally for FileInfo classes - note the way the sizes are read, this is because the entire size of the file
        /// is contained in two 32 bit Integer fields containing the high and low 32-bit words
        /// </remarks>
        internal FileInfo(string strFileName, ref NativeMethods.BY_HANDLE_FILE_INFORMATION win32FileInfo)
        {

            FileName = strFileName;
            // FILETIME splits a count of 100-nanosecond intervals into two 32-bit words. The high
            // word is cast to long before the shift, because a 32-bit value shifted by 32 is left
            // unmoved. For example, high 1 and low 0 give 4294967296 intervals. FromFileTime
            // returns local time.
            CreationTime = DateTime.FromFileTime(((long)win32FileInfo.ftCreationTime.dwHighDateTime << 32) + win32FileInfo.ftCreationTime.dwLowDateTime);
            LastAccessTime = DateTime.FromFileTime(((long)win32FileInfo.ftLastAccessTime.dwHighDateTime << 32) + win32FileInfo.ftLastAccessTime.dwLowDateTime);
            LastWriteTime = DateTime.FromFileTime(((long)win32FileInfo.ftLastWriteTime.dwHighDateTime << 32) + win32FileInfo.ftLastWriteTime.dwLowDateTime);
            // The size is joined the same way: high 1 and low 5 give 4294967301 bytes.
            Size = ((ulong)win32FileInfo.nFileSizeHigh << 32) + win32FileInfo.nFileSizeLow;
            Attributes = win32FileInfo.dwFileAttributes;
        }

        /// <summary>
        /// Is the Data this class initialised with current or Create is MinValue
        /// </summary>
        public bool Exists
        {
            get
            {
                // Any real creation time is later than MinValue. Both constructors without native
                // data leave it at MinValue, so Exists is false for them.
                return (this.CreationTime > DateTime.MinValue);
            }
        }

        /// <summary>
        /// Is the File a directory
        /// </summary>
        /// <returns>True if file was determined to be a directory</returns>
        public bool IsDirectory()
        {
            return ((this.Attributes & FileAttributes.Directory) != 0);
        }


        /// <summary>
        /// Updates this classes values with non-default property values from win32_find_data
        /// </summary>
        /// <param name="win32FindData">Data returned from FindFirstFile and FindNextFile</param>
        internal void Update(string strRoot, ref NativeMethods.WIN32_FIND_DATA win32FindData)
        {
            // The find data holds only the bare name, so it is joined to the searched root to keep
            // a full path.
            FileName = Path.Combine(strRoot,win32FindData.cFileName);
            CreationTime = DateTime.FromFileTime(((long)win32FindData.ftCreationTime.dwHighDateTime << 32) + win32FindData.ftCreationTime.dwLowDateTime);
            LastAccessTime = DateTime.FromFileTime(((long)win32FindData.ftLastAccessTime.dwHighDateTime << 32) + win32FindData.ftLastAccessTime.dwLowDateTime);
            LastWriteTime = DateTime.FromFileTime(((long)win32FindData.ftLastWriteTime.dwHighDateTime << 32) + win32FindData.ftLastWriteTime.dwLowDateTime);
            Size = ((ulong)win32FindData.nFileSizeHigh << 32) + win32FindData.nFileSizeLow;
            Attributes = win32FindData.dwFileAttributes;
        }
    }
}
