using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using GalroRo.Interior.IO.LongPath.Interop;

namespace GalroRo.Interior.IO.LongPath
{
    /// <summary>
    /// Long-path version of the System.IO directory listing.
    /// </summary>
    public static class Directory
    {
        /// <summary>
        /// The files and folders directly inside path, without "." and "..". Each FileName is
        /// path as given joined to the entry name. A folder that cannot be listed throws on the
        /// first MoveNext.
        /// </summary>
        public static IEnumerable<FileInfo> EnumerateFileSystemEntries(string path)
        {
            string normalizedSearch = Path.Combine(Common.NormalizeLongPath(path), "*");
            NativeMethods.WIN32_FIND_DATA fdFound;

            using (SafeFindHandle sfhFind = NativeMethods.FindFirstFile(normalizedSearch, out fdFound))
            {
                if (sfhFind.IsInvalid)
                {
                    throw Common.GetExceptionFromLastWin32Error();
                }

                do
                {
                    if (fdFound.cFileName != "." && fdFound.cFileName != "..")
                    {
                        FileInfo fiEntry = new FileInfo();
                        fiEntry.Update(path, ref fdFound);
                        yield return fiEntry;
                    }
                }
                while (NativeMethods.FindNextFile(sfhFind, out fdFound));

                if (Marshal.GetLastWin32Error() != NativeMethods.ERROR_NO_MORE_FILES)
                {
                    throw Common.GetExceptionFromLastWin32Error();
                }
            }
        }
    }
}
