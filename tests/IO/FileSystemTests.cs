using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;
using GalroRo.Interior.IO.FileSystem;
using GalroRo.Interior.IO.FileTransform;

namespace BatchFileRename.Tests.IO
{
    public class FileSystemTests : IDisposable
    {
        private readonly string _strDir = Path.Combine(Path.GetTempPath(), "fs" + Guid.NewGuid().ToString("N"));

        public FileSystemTests()
        {
            System.IO.Directory.CreateDirectory(Path.Combine(_strDir, "sub"));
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
            dev.FileChange += (s, e) => { if (e.Change == Device.FileChangeArgs.Action.Added) lstAdded.Add(e.File.Name); };
            dev.Filter.AcceptFilter.Add(new Filter("*.txt"));
            dev.Path = _strDir + "/";

            Assert.Equal(new[] { "a.txt" }, dev.Root.GetFiles().Select(f => f.Name));
            GalroRo.Interior.IO.FileSystem.Directory dirSub = dev.Root.GetDirectories().Single();
            Assert.Equal(new[] { "c.txt" }, dirSub.GetFiles().Select(f => f.Name));
            Assert.Equal(Path.Combine(_strDir, "sub", "c.txt"), dev.Root.FromPath("sub/c.txt").FullPath);
            Assert.Equal(new[] { "a.txt", "c.txt", "sub" }, lstAdded.OrderBy(s => s));
            Assert.True(dev.DeviceTestCaps(Device.DeviceCaps.Rename));
        }

        [Fact]
        public void ImageScaleWritesScaledCopy()
        {
            using (Bitmap bmp = new Bitmap(40, 20)) bmp.Save(Path.Combine(_strDir, "pic.png"));
            string strOut = Path.Combine(_strDir, "out");
            ImageScale isScale = new ImageScale(_strDir, strOut, 10);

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

            Assert.Equal(strOut, fm.DestinationPath);
            Assert.Equal("/sub/c.txt", fm.MakeLocalPath(Path.Combine(_strDir, "sub", "c.txt")));
            Assert.Equal(Path.Combine(strOut, "sub", "c.txt"), fm.MakeFullDestinationPath("/sub/c.txt"));
            Assert.Equal(string.Empty, new FileMapping(Path.Combine(_strDir, "nodir")).SourcePath);
            Assert.Throws<InvalidOperationException>(() => fm.ReadOnly().DestinationPath = strOut);
        }
    }
}
