using System.Runtime.InteropServices;

namespace GalroRo.Windows.API
{
    /// <summary>
    /// kernel32 declarations.
    /// </summary>
    public static class Kernel32
    {
        /// <summary>
        /// The drive types GetDriveType returns.
        /// </summary>
        public enum DRIVE_TYPE : uint { UNKNOWN = 0, NO_ROOT_DIR = 1, REMOVABLE = 2, FIXED = 3, REMOTE = 4, CDROM = 5, RAMDISK = 6 }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetDriveTypeW")]
        public static extern DRIVE_TYPE GetDriveType(string lpRootPathName);
    }
}
