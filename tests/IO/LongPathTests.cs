/*
 * Checks the LongPath wrappers for listing, file info and moving against a real temporary tree
 * whose deepest file path is longer than 260 characters. xUnit builds a fresh instance for each
 * test, so each test gets its own uniquely named root, filled in the constructor and deleted with
 * all its contents in Dispose. Paths use "/" throughout and are compared as full path strings.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using LP = GalroRo.Interior.IO.LongPath;

namespace BatchFileRename.Tests.IO
{
    /// <summary>LongPath through the kernel32 stand-in (stubs/win32/kernel32.c).</summary>
    public class LongPathTests : IDisposable
    {
        // Two folder levels with 120-character names put the files past the 260 character limit.
        private readonly string _strRoot = Path.Combine(Path.GetTempPath(), "lp" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// Two levels below the root, each level named with 120 characters, ending in "/".
        /// </summary>
        private readonly string _strDeep;

        public LongPathTests()
        {
            // The root is at least "lp" plus 32 hex digits plus "/", and the two levels add 242
            // more, so b.txt's path always ends up past 260 characters.
            _strDeep = _strRoot + new string('d', 120) + "/" + new string('e', 120) + "/";
            System.IO.Directory.CreateDirectory(_strDeep);
            // Five bytes, which the test later reads back as Size 5.
            System.IO.File.WriteAllText(_strRoot + "a.txt", "12345");
            System.IO.File.WriteAllText(_strDeep + "b.txt", "x");
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(_strRoot, true);
        }

        /// <summary>
        /// Walks the tree depth first, giving each folder as its full name plus "/" followed by
        /// everything under it, and each file as its full name.
        /// </summary>
        private static string[] List(string strDir)
        {
            return LP.Directory.EnumerateFileSystemEntries(strDir)
                .SelectMany(fi => fi.IsDirectory() ? new[] { fi.FileName + "/" }.Concat(List(fi.FileName)) : new[] { fi.FileName })
                .ToArray();
        }

        [Fact]
        public void ListsTreeAndRenamesFile()
        {
            string[] astrFound = List(_strRoot);
            string strB = _strDeep + "b.txt";
            Assert.True(strB.Length > 260);
            // There are four entries: a.txt, the first level folder (the root plus 120 characters
            // plus "/"), the deep folder and b.txt. Both sides are sorted because the listing
            // order is not fixed.
            Assert.Equal(new[] { _strRoot + "a.txt", _strDeep.Substring(0, _strRoot.Length + 121), _strDeep, strB }.OrderBy(s => s),
                astrFound.OrderBy(s => s));

            // The root holds exactly one file, a.txt, beside the one folder, so Single picks it.
            LP.FileInfo fiA = LP.Directory.EnumerateFileSystemEntries(_strRoot).Single(fi => !fi.IsDirectory());
            Assert.Equal(5UL, fiA.Size);
            // One second of tolerance allows for differences in timestamp precision.
            Assert.Equal(System.IO.File.GetLastWriteTime(_strRoot + "a.txt"), fiA.LastWriteTime, TimeSpan.FromSeconds(1));

            LP.Common.Move(strB, _strDeep + "c.txt");
            Assert.False(LP.Common.GetFileInfo(strB).Exists);
            LP.FileInfo fiC = LP.Common.GetFileInfo(_strDeep + "c.txt");
            Assert.True(fiC.Exists);
            Assert.Equal(_strDeep + "c.txt", fiC.FileName);
            Assert.Equal("x", System.IO.File.ReadAllText(_strDeep + "c.txt"));
        }

        /// <summary>
        /// d.txt exists as the target for the first case, so the move fails because the target
        /// exists. In every case d.txt must keep its content.
        /// </summary>
        [Theory]
        [InlineData("a.txt", "d.txt", typeof(IOException))]
        [InlineData("missing.txt", "x.txt", typeof(FileNotFoundException))]
        [InlineData("a.txt", "nodir/x.txt", typeof(DirectoryNotFoundException))]
        public void MoveFailsWithSystemIOException(string strFrom, string strTo, Type tyExpected)
        {
            System.IO.File.WriteAllText(_strRoot + "d.txt", "keep");
            Exception ex = Record.Exception(() => LP.Common.Move(_strRoot + strFrom, _strRoot + strTo));
            Assert.IsType(tyExpected, ex);
            Assert.Equal("keep", System.IO.File.ReadAllText(_strRoot + "d.txt"));
        }

        [Fact]
        public void ListingMissingFolderThrowsOnEnumeration()
        {
            // ToList forces the listing to enumerate, which is where the test expects the
            // exception.
            Assert.Throws<DirectoryNotFoundException>(() => LP.Directory.EnumerateFileSystemEntries(_strRoot + "nodir").ToList());
        }
    }
}
