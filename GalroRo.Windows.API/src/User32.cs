/*
 * Declares DestroyIcon, which releases an icon handle; Shell calls it after cloning a shell icon.
 */
using System;
using System.Runtime.InteropServices;

namespace GalroRo.Windows.API
{
    /// <summary>
    /// user32 declarations.
    /// </summary>
    public static class User32
    {
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
