/*
 * Tests the local file-system layer: a directory device that lists and filters a folder tree,
 * image scaling into an output folder, path mapping between a source root and a destination root,
 * and smaller helpers for directory contents, tree comparison, EXIF reading and path checks. xunit
 * makes a new instance for each test and disposes it afterwards, so every test starts from its own
 * temporary folder holding a.txt, b.jpg, sub/c.txt and sub/d.png, and that folder is removed when
 * the test ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;
using GalroRo.Interior.IO;
using GalroRo.Interior.IO.FileSystem;
using GalroRo.Interior.IO.FileTags.EXIF;
using GalroRo.Interior.IO.FileTransform;
using FS = GalroRo.Interior.IO.FileSystem;

namespace BatchFileRename.Tests.IO
{
    public class FileSystemTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps each test instance's tree apart from the others.
        /// </summary>
        private readonly string _strDir = Path.Combine(Path.GetTempPath(), "fs" + Guid.NewGuid().ToString("N"));

        public FileSystemTests()
        {
            System.IO.Directory.CreateDirectory(Path.Combine(_strDir, "sub"));
            // Each file's text is its own relative name, so the file contents are never empty.
            foreach (string strName in new[] { "a.txt", "b.jpg", "sub/c.txt", "sub/d.png" })
                System.IO.File.WriteAllText(Path.Combine(_strDir, strName), strName);
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(_strDir, true);
        }

        [Fact]
        public void DeviceListsAndFiltersFolder()
        {
            DirectoryLocal dev = new DirectoryLocal();
            List<string> lstAdded = new List<string>();
            // Only Added changes are collected; the later assertion expects "sub" among them, so
            // folders are reported even though the filter lets through only .txt files.
            dev.FileChange += (s, e) => { if (e.Change == Device.FileChangeArgs.Action.Added) lstAdded.Add(e.File.Name); };
            // With only "*.txt" accepted, b.jpg and sub/d.png are left out of every listing.
            dev.Filter.AcceptFilter.Add(new Filter("*.txt"));
            dev.Path = _strDir + "/";

            Assert.Equal(new[] { "a.txt" }, dev.Root.GetFiles().Select(f => f.Name));
            GalroRo.Interior.IO.FileSystem.Directory dirSub = dev.Root.GetDirectories().Single();
            Assert.Equal(new[] { "c.txt" }, dirSub.GetFiles().Select(f => f.Name));
            // FromPath takes a path relative to the root, written with a forward slash, and gives
            // the full path under the test folder.
            Assert.Equal(Path.Combine(_strDir, "sub", "c.txt"), dev.Root.FromPath("sub/c.txt").FullPath);
            Assert.Equal(new[] { "a.txt", "c.txt", "sub" }, lstAdded.OrderBy(s => s));
            Assert.True(dev.DeviceTestCaps(Device.DeviceCaps.Rename));
        }

        [Fact]
        public void ImageScaleWritesScaledCopy()
        {
            // The scale target is 10, so 40x20 becomes a quarter of its width and the ratio is
            // kept: 20 / 4 gives the height of 5 asserted below.
            using (Bitmap bmp = new Bitmap(40, 20)) bmp.Save(Path.Combine(_strDir, "pic.png"));
            string strOut = Path.Combine(_strDir, "out");
            ImageScale isScale = new ImageScale(_strDir, strOut, 10);

            // GetFile takes a name relative to the source folder and returns where the scaled copy
            // was written, under the same name in the output folder.
            string strFile = isScale.GetFile("pic.png");
            Assert.Equal(Path.Combine(strOut, "pic.png"), strFile);
            using (Bitmap bmpOut = new Bitmap(strFile)) Assert.Equal(new Size(10, 5), bmpOut.Size);
            isScale.Dispose();
        }

        [Fact]
        public void FileMappingMapsBetweenRoots()
        {
            string strOut = Path.Combine(_strDir, "out");
            FileMapping fm = new FileMapping(_strDir + "/", strOut + "/");

            // Both roots were given with a trailing slash, but DestinationPath comes back without
            // it.
            Assert.Equal(strOut, fm.DestinationPath);
            // The local path keeps its leading separator, and MakeFullDestinationPath accepts that
            // same form back.
            Assert.Equal("/sub/c.txt", fm.MakeLocalPath(Path.Combine(_strDir, "sub", "c.txt")));
            Assert.Equal(Path.Combine(strOut, "sub", "c.txt"), fm.MakeFullDestinationPath("/sub/c.txt"));
            // A root that does not exist gives an empty SourcePath.
            Assert.Equal(string.Empty, new FileMapping(Path.Combine(_strDir, "nodir")).SourcePath);
            // The read-only copy rejects changes by throwing InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => fm.ReadOnly().DestinationPath = strOut);

            // A path written with backslashes matches the root; a mapping read back from its stored form keeps full roots.
            Assert.Equal("\\sub\\c.txt", fm.MakeLocalSourcePath(_strDir.Replace('/', '\\') + "\\sub\\c.txt"));
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream msStored = new MemoryStream();
            bf.Serialize(msStored, fm);
            msStored.Position = 0;
            FileMapping fmRead = (FileMapping)bf.Deserialize(msStored);
            Assert.Equal(new[] { fm.SourcePath, fm.DestinationPath }, new[] { fmRead.SourcePath, fmRead.DestinationPath });
        }

        [Fact]
        public void IOSlipsGiveExpectedResults()
        {
            FS.Directory dir = new FS.Directory();
            dir.Files.Add(new FS.File { Name = "x" });
            // The asserts that follow show that a file and a folder cannot share one name: the one
            // added later hides the earlier one.
            dir.CreateSubSirectory("x");
            Assert.Empty(dir.GetFiles());
            dir.Files.Add(new FS.File { Name = "x" });
            Assert.Empty(dir.GetDirectories());

            Func<string[], FS.Directory> fnTree = astrNames =>
            {
                FS.Directory dirTree = new FS.Directory();
                foreach (string strName in astrNames) dirTree.Files.Add(new FS.File { Name = strName });
                return dirTree;
            };
            FS.Directory dirOut = new FS.Directory();
            // Only names found in just one of the two trees count: b is only on the left and c and
            // d only on the right, giving 3, and dirOut receives all three.
            Comparer cmp = new Comparer { RelationShip = Comparer.Difference.Different };
            Assert.Equal(3, cmp.Compare(dirOut, fnTree(new[] { "a", "b" }), fnTree(new[] { "a", "c", "d" })));
            Assert.Equal(new[] { "b", "c", "d" }, dirOut.GetFiles().Select(f => f.Name));

            MemoryStream msPng = new MemoryStream();
            using (Bitmap bmpPng = new Bitmap(1, 1)) bmpPng.Save(msPng, ImageFormat.Png);
            using (Bitmap bmp = new Bitmap(msPng))
            {
                // PropertyItem has no public constructor, so an uninitialised instance is made and
                // then filled in.
                PropertyItem pi = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
                // Type 3 is an EXIF SHORT, two bytes little-endian, so the bytes 4, 0 hold the
                // value 4, which the EXIF standard names Flash for LightSource.
                pi.Id = (int)EXIFTagID.LightSource; pi.Type = 3; pi.Len = 2; pi.Value = new byte[] { 4, 0 };
                bmp.SetPropertyItem(pi);
                Assert.Equal("Flash", new EXIFPropertyCollection(bmp).LightSource);
            }

            string strOut = Path.Combine(_strDir, "out");
            FileMapping fm = new FileMapping(_strDir + "/", strOut + "/");
            Assert.Equal(Path.Combine(strOut, "sub", "c.txt"), fm.SourceToDestinationPath(Path.Combine(_strDir, "sub", "c.txt")));
            Assert.Equal(Path.Combine(_strDir, "sub", "c.txt"), fm.DestinationToSourcePath(Path.Combine(strOut, "sub", "c.txt")));

            // CouldExist accepts a path whose parent folders are not there yet, and the next
            // assertion checks that it created none of them.
            Assert.True(LocalPath.CouldExist(Path.Combine(_strDir, "new", "deeper")));
            Assert.False(System.IO.Directory.Exists(Path.Combine(_strDir, "new")));
        }
    }
}
