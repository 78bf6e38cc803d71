/*
 * Reads file metadata in two ways: a MIME type looked up by file extension from the registry, and
 * EXIF properties parsed from a JPEG. The EXIF test builds a little-endian TIFF block by hand,
 * puts it into a System.Drawing JPEG as an APP1 segment just after the start marker, and checks
 * the values EXIFPropertyCollection reads back.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Xunit;
using GalroRo.Interior.IO.Common;
using GalroRo.Interior.IO.FileTags.EXIF;
using GalroRo.Interior.IO.MIMETypes;

namespace BatchFileRename.Tests.IO
{
    public class FileTagsTests
    {
        /// <summary>
        /// MONO_REGISTRY_PATH=stubs/registry (the test command sets it) serves the
        /// HKEY_CLASSES_ROOT "Content Type" values.
        /// </summary>
        [Fact]
        public void MIMETypesComeFromRegistry()
        {
            MIMETypeCollection mtc = new MIMETypeCollection();
            // Extensions match without regard to case, and a directory in the path does not
            // matter.
            Assert.Equal(FileDisposition.Audio, mtc.FromFileName("/music/Song.MP3").MainType);
            Assert.Equal("image/jpeg", mtc.FromFileName("photo.jpg").ToString().ToLowerInvariant());
            // An unknown extension gives the shared MIMEType.Empty instance, not null.
            Assert.Same(MIMEType.Empty, mtc.FromFileName("notes.unknownext"));
        }

        /// <summary>
        /// libgdiplus saves no property items into a JPEG, so the test puts a TIFF-coded EXIF block
        /// (APP1) into the JPEG System.Drawing wrote: IFD0 holds Make, Orientation and the EXIF
        /// IFD offset; the EXIF IFD holds FNumber and DateTimeOriginal.
        /// </summary>
        [Fact]
        public void EXIFPropertiesReadFromJpeg()
        {
            MemoryStream msTiff = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(msTiff);
            // Writes one 12-byte IFD entry: tag, type, count and a 4-byte value, or the offset of
            // the value when it does not fit in 4 bytes.
            Action<short, short, int, int> entry = (tag, type, count, value) => { bw.Write(tag); bw.Write(type); bw.Write(count); bw.Write(value); };
            // "II" marks little-endian byte order, and IFD0 starts at offset 8, just after this
            // 8-byte header.
            bw.Write(Encoding.ASCII.GetBytes("II*\0")); bw.Write(8);
            // IFD0 takes 2 + 3×12 + 4 = 42 bytes from offset 8, so the Make string that follows is
            // at offset 50, and the EXIF IFD after the 6-byte string is at offset 56. The short
            // Orientation value 6 fits in the value field itself.
            bw.Write((short)3); entry(0x010F, 2, 6, 50); entry(0x0112, 3, 1, 6); entry(unchecked((short)0x8769), 4, 1, 56); bw.Write(0);
            bw.Write(Encoding.ASCII.GetBytes("Maker\0"));
            // The EXIF IFD takes 2 + 2×12 + 4 = 30 bytes from offset 56, so the FNumber rational
            // is at 86 and the 20-byte date string is at 86 + 8 = 94.
            bw.Write((short)2); entry(unchecked((short)0x829D), 5, 1, 86); entry(unchecked((short)0x9003), 2, 20, 94); bw.Write(0);
            // The rational is 28/10, which the test expects to read as 2.80.
            bw.Write(28); bw.Write(10); bw.Write(Encoding.ASCII.GetBytes("2020:01:02 03:04:05\0"));

            MemoryStream msJpeg = new MemoryStream();
            using (Bitmap bmp = new Bitmap(16, 8)) bmp.Save(msJpeg, ImageFormat.Jpeg);
            byte[] abJpeg = msJpeg.ToArray(), abTiff = msTiff.ToArray();
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            using (FileStream fs = File.Create(strFile))
            {
                // A JPEG segment length counts its own two bytes, the 6-byte "Exif\0\0" header and
                // the TIFF data, but not the FF E1 marker.
                int intLen = 2 + 6 + abTiff.Length;
                // The first two bytes of the JPEG are its start marker; APP1 goes right after
                // them, and the rest of the JPEG follows.
                fs.Write(abJpeg, 0, 2);
                fs.Write(new byte[] { 0xFF, 0xE1, (byte)(intLen >> 8), (byte)intLen }, 0, 4);
                fs.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
                fs.Write(abTiff, 0, abTiff.Length);
                fs.Write(abJpeg, 2, abJpeg.Length - 2);
            }

            EXIFPropertyCollection epc = EXIFPropertyCollection.FromFile(strFile);
            // The file is deleted before the asserts, so it is removed even when one of them
            // fails.
            File.Delete(strFile);
            Assert.Equal("Maker", epc.Manufacturer);
            Assert.Equal("Right side top", epc.Orientation);
            Assert.Equal(string.Format("{0:F2}", 2.8), epc.FNumber);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), epc[EXIFTagID.DateTimeOriginal].Value);
            Assert.Equal(EXIFType.UnsignedRational, epc["FNumber"].EXIFType);
        }
    }
}
