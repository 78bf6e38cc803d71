using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using GalroRo.Interior.IO.LongPath.Interop;

namespace GalroRo.Interior.IO.LongPath
{
    /// <summary>
    /// Path handling and error translation shared by the long-path classes.
    /// </summary>
    public static class Common
    {
        private const string LongPathPrefix = @"\\?\";
        private const string UNCLongPathPrefix = @"\\?\UNC\";

        /// <summary>
        /// False when the path cannot be read, as well as when it does not exist.
        /// </summary>
        internal static bool Exists(string path, out bool isDirectory)
        {
            uint uintAttributes = NativeMethods.GetFileAttributes(NormalizeLongPath(path));

            isDirectory = false;
            if (uintAttributes == NativeMethods.INVALID_FILE_ATTRIBUTES)
            {
                return false;
            }

            isDirectory = ((FileAttributes)uintAttributes & FileAttributes.Directory) != 0;
            return true;
        }

        internal static string NormalizeLongPath(string path)
        {
            return NormalizeLongPath(path, "path");
        }

        /// <summary>
        /// Makes the path full and gives it the "\\?\" prefix ("\\?\UNC\" for "\\server\share").
        /// A path the system cannot resolve throws ArgumentException naming paramName.
        /// </summary>
        internal static string NormalizeLongPath(string path, string paramName)
        {
            StringBuilder sbFull = new StringBuilder(path.Length + 1);
            uint uintLength = NativeMethods.GetFullPathName(path, (uint)sbFull.Capacity, sbFull, IntPtr.Zero);

            // A buffer that is too small gets the needed size back, terminator included.
            if (uintLength > sbFull.Capacity)
            {
                sbFull.Capacity = (int)uintLength;
                uintLength = NativeMethods.GetFullPathName(path, (uint)sbFull.Capacity, sbFull, IntPtr.Zero);
            }

            if (uintLength == 0)
            {
                throw new ArgumentException(GetExceptionFromLastWin32Error().Message, paramName);
            }

            string strFull = sbFull.ToString();
            if (strFull.StartsWith(LongPathPrefix))
            {
                return strFull;
            }
            else if (strFull.StartsWith(@"\\"))
            {
                return UNCLongPathPrefix + strFull.Substring(2);
            }

            return LongPathPrefix + strFull;
        }

        /// <summary>
        /// Turns the last Win32 error into the exception System.IO throws for it.
        /// </summary>
        internal static Exception GetExceptionFromLastWin32Error()
        {
            int intError = Marshal.GetLastWin32Error();
            string strMessage = new Win32Exception(intError).Message;

            switch (intError)
            {
                case NativeMethods.ERROR_FILE_NOT_FOUND:
                    return new FileNotFoundException(strMessage);

                case NativeMethods.ERROR_PATH_NOT_FOUND:
                    return new DirectoryNotFoundException(strMessage);

                case NativeMethods.ERROR_ACCESS_DENIED:
                    return new UnauthorizedAccessException(strMessage);

                case NativeMethods.ERROR_FILENAME_EXCED_RANGE:
                    return new PathTooLongException(strMessage);
            }

            // The HRESULT of a Win32 error is 0x8007 followed by the error code.
            return new IOException(strMessage, unchecked((int)0x80070000) | intError);
        }

        /// <summary>
        /// The details of a file or folder. FileName is the path as given; a path that is not
        /// found gives a FileInfo whose Exists is false.
        /// </summary>
        public static FileInfo GetFileInfo(string path)
        {
            FileInfo fiRet = new FileInfo(path);
            NativeMethods.WIN32_FIND_DATA fdFound;

            using (SafeFindHandle sfhFind = NativeMethods.FindFirstFile(NormalizeLongPath(path), out fdFound))
            {
                if (!sfhFind.IsInvalid)
                {
                    // Update joins the found name to the folder part, so FileName stays as given.
                    fiRet.Update(path.Substring(0, path.Length - Path.GetFileName(path).Length), ref fdFound);
                }
            }

            return fiRet;
        }

        /// <summary>
        /// Renames or moves a file or folder. An existing destination is not replaced.
        /// </summary>
        public static void Move(string sourcePath, string destinationPath)
        {
            string normalizedSource = NormalizeLongPath(sourcePath, "sourcePath");
            string normalizedDestination = NormalizeLongPath(destinationPath, "destinationPath");

            if (!NativeMethods.MoveFile(normalizedSource, normalizedDestination))
            {
                throw GetExceptionFromLastWin32Error();
            }
        }
    }
}
