using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace GalroRo.Windows.API
{
    /// <summary>
    /// Shell (shell32) icon lookups.
    /// </summary>
    public static class Shell
    {
        /// <summary>
        /// The system icons the shell hands out.
        /// </summary>
        public enum SystemIcons { FolderClosed, FolderOpen }

        internal const uint SHGFI_ICON = 0x100;
        internal const uint SHGFI_LARGEICON = 0x0;
        internal const uint SHGFI_SMALLICON = 0x1;
        internal const uint SHGFI_OPENICON = 0x2;
        internal const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        internal const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;
        internal const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "SHGetFileInfoW")]
        internal static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        /// <summary>
        /// Gets a system icon; the caller owns the returned copy.
        /// </summary>
        public static Icon GetSystemIcon(SystemIcons siIcon, bool bLarge)
        {
            uint uintFlags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (bLarge ? SHGFI_LARGEICON : SHGFI_SMALLICON);

            if (siIcon == SystemIcons.FolderOpen) uintFlags |= SHGFI_OPENICON;
            return GetIcon("folder", FILE_ATTRIBUTE_DIRECTORY, uintFlags, true);
        }

        /// <summary>
        /// Gets the icon associated with a file path or an extension, or null when there is none.
        /// The returned icon wraps the shell's handle: the caller destroys it with User32.DestroyIcon.
        /// </summary>
        public static Icon GetFileIcon(string strPath, bool bLarge)
        {
            uint uintFlags = SHGFI_ICON | (bLarge ? SHGFI_LARGEICON : SHGFI_SMALLICON);

            // A bare extension or a missing file is looked up by its attributes (its type) only.
            if (!File.Exists(strPath)) uintFlags |= SHGFI_USEFILEATTRIBUTES;
            return GetIcon(strPath, FILE_ATTRIBUTE_NORMAL, uintFlags, false);
        }

        private static Icon GetIcon(string strPath, uint uintAttributes, uint uintFlags, bool bCopy)
        {
            SHFILEINFO shfi = new SHFILEINFO();

            if (SHGetFileInfo(strPath, uintAttributes, ref shfi, (uint)Marshal.SizeOf(shfi), uintFlags) == IntPtr.Zero || shfi.hIcon == IntPtr.Zero) return null;
            if (!bCopy) return Icon.FromHandle(shfi.hIcon);

            Icon icoReturn = (Icon)Icon.FromHandle(shfi.hIcon).Clone();
            User32.DestroyIcon(shfi.hIcon);
            return icoReturn;
        }
    }
}
