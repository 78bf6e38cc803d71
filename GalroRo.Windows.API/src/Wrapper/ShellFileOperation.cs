using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GalroRo.Windows.API.Wrapper
{
    /// <summary>
    /// File operations done by the shell (SHFileOperation).
    /// </summary>
    public static class ShellFileOperation
    {
        private const uint FO_DELETE = 3;
        private const ushort FOF_ALLOWUNDO = 0x40;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            public string pFrom;
            public string pTo;
            public ushort fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "SHFileOperationW")]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        /// <summary>
        /// Moves the files and folders to the recycle bin in one operation; true when all went.
        /// </summary>
        public static bool SendToRecycleBin(List<string> lststrPaths)
        {
            SHFILEOPSTRUCT fos = new SHFILEOPSTRUCT();

            fos.wFunc = FO_DELETE;
            fos.fFlags = FOF_ALLOWUNDO;
            // The shell takes a list of paths, each ended by a null, the list by a second null.
            fos.pFrom = string.Join("\0", lststrPaths.ToArray()) + "\0\0";
            return SHFileOperation(ref fos) == 0 && !fos.fAnyOperationsAborted;
        }
    }
}
