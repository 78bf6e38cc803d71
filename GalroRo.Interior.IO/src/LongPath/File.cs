using System;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Security.AccessControl;
using Microsoft.Win32.SafeHandles;

using GalroRo.Interior.IO.LongPath.Interop;

namespace GalroRo.Interior.IO.LongPath
{
    /// <summary>
    /// Long-path versions of System.IO file calls that go through native APIs on normalized paths.
    /// </summary>
    public static class File
    {
        #region Path-Only Calls

        /// <summary>
        /// Returns false for directories and for paths that do not exist.
        /// </summary>
        public static bool Exists(string path)
        {
            // Per the Microsoft File.Exists spec, do not return whether the given string is a directory.
            bool isDirectory;
            if (global::GalroRo.Interior.IO.LongPath.Common.Exists(path, out isDirectory))
                return !isDirectory;
            else
                return false;
        }

        public static void Delete(string path)
        {
            string normalizedPath = Common.NormalizeLongPath(path);

            if (!NativeMethods.DeleteFile(normalizedPath))
            {
                throw Common.GetExceptionFromLastWin32Error();
            }
        }

        public static void Copy(string sourcePath, string destinationPath, bool overwrite)
        {
            string normalizedSource = Common.NormalizeLongPath(sourcePath, "sourcePath");
            string normalizedDestination = Common.NormalizeLongPath(destinationPath, "destinationPath");

            // Since the API takes an arg called 'failIfExists' we inverse the value of the
            // overwrite flag we were given by the caller. We are effectively translating a
            // positive call to overwrite the file into a fail if it exists.
            if (!NativeMethods.CopyFile(normalizedSource, normalizedDestination, !overwrite))
            {
                throw Common.GetExceptionFromLastWin32Error();
            }
        }
        #endregion

        #region Handle-Returning Calls

        public static FileStream Open(string path, FileMode mode, FileAccess access)
        {
            return Open(path, mode, access, FileShare.None, 0, FileOptions.None);
        }

        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Open(path, mode, access, share, 0, FileOptions.None);
        }

        /// <summary>
        /// A bufferSize of 0 is replaced with 1024 bytes. The stream is created from a handle
        /// because FileStream would refuse the long path string.
        /// </summary>
        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options )
        {
            if (bufferSize == 0)
            {
                bufferSize = 1024;
            }

            string normalizedPath = Common.NormalizeLongPath(path);

            SafeFileHandle handle = GetFileHandle(normalizedPath, mode, access, share, options);

            FileStream stream = new FileStream(handle, access, bufferSize, (options & FileOptions.Asynchronous) == FileOptions.Asynchronous);
            if (mode == FileMode.Append)
            {
                stream.Seek(0, SeekOrigin.End);
            }
            return stream;
        }
        #endregion

        #region Private Methods

        private static SafeFileHandle GetFileHandle(string normalizedPath, FileMode mode, FileAccess access, FileShare share, FileOptions options)
        {
            // Translate the parameters for file access into the more involved Windows format
            NativeMethods.EFileAccess underlyingAccess = GetUnderlyingAccess(access);

            // Try to open the file - this can also be achieved with File.Open, but constructing a
            // FileStream requires a filename (which we don't have).
            SafeFileHandle handle = NativeMethods.CreateFile(
                normalizedPath, 
                underlyingAccess, 
                (uint)share, 
                IntPtr.Zero, 
                (uint)(mode == FileMode.Append ? FileMode.OpenOrCreate : mode), 
                (uint)options, 
                IntPtr.Zero );

            if (handle.IsInvalid)
            {
                // Throw an exception if the handle could not be created or opened
                throw Common.GetExceptionFromLastWin32Error();
            }

            return handle;
        }

        /// <summary>
        /// Any value outside Read, Write and ReadWrite throws.
        /// </summary>
        private static NativeMethods.EFileAccess GetUnderlyingAccess(FileAccess access)
        {
            switch (access)
            {
                case FileAccess.Read:
                    return NativeMethods.EFileAccess.GenericRead;

                case FileAccess.Write:
                    return NativeMethods.EFileAccess.GenericWrite;

                case FileAccess.ReadWrite:
                    return NativeMethods.EFileAccess.GenericRead | NativeMethods.EFileAccess.GenericWrite;
            }

            throw new ArgumentOutOfRangeException("access");
        }
        #endregion
    }
}
