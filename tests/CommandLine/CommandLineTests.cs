/*
 * Runs the built command-line program as a child mono process, from a fresh temporary work folder.
 * Each test saves a rules file through the engine's RuleSet, creates files under files/, runs the
 * program with relative paths and compares the sorted listing of files/ with the expected names.
 * xUnit creates a new instance for every test, so each test gets its own folder, and Dispose
 * deletes that folder with everything in it. MakeMp3 is internal static so that the engine tests
 * can reuse it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.Interior.IO.Common;
using GalroRo.Interior.IO.FileTags;

namespace BatchFileRename.Tests.CommandLine
{
    /// <summary>
    /// The command-line program run as the README starts it: mono, from a work folder, with
    /// relative paths and a rules file saved by the engine. Each run is its own process, so its
    /// one ExecutionContext never meets the test process's.
    /// </summary>
    public class CommandLineTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so the folder name is unique for
        /// each test instance.
        /// </summary>
        private readonly string _strWork = Path.Combine(Path.GetTempPath(), "cl" + Guid.NewGuid().ToString("N"));

        public CommandLineTests()
        {
            Directory.CreateDirectory(Path.Combine(_strWork, "files"));
        }

        public void Dispose()
        {
            Directory.Delete(_strWork, true);
        }

        /// <summary>Runs the program in the work folder and returns what it printed.</summary>
        private string Run(params string[] astrArgs)
        {
            // The program's path is taken from its assembly, which this test project references.
            string strExe = typeof(GalroRo.BatchFileRename.CommandLine.ExecutionContext).Assembly.Location;
            string strRoot = Path.GetDirectoryName(strExe);
            // This walks up the parent folders until one holds stubs/registry. If none does,
            // GetDirectoryName finally returns null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(strRoot, "stubs", "registry")))
                strRoot = Path.GetDirectoryName(strRoot);
            // Each argument is wrapped in double quotes so that names with spaces, such as " my
            // holiday  snap.JPG", reach the program as one argument.
            ProcessStartInfo psiRun = new ProcessStartInfo("mono", "\"" + strExe + "\" " + string.Join(" ", astrArgs.Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = _strWork, UseShellExecute = false, RedirectStandardOutput = true
            };
            // Mono reads MONO_REGISTRY_PATH as the folder for its registry emulation, so the child
            // sees the registry kept under stubs/registry.
            psiRun.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(strRoot, "stubs", "registry");
            using (Process prcRun = Process.Start(psiRun))
            {
                // All output is read before WaitForExit, so a full output pipe cannot stall the
                // child while the test waits for it.
                string strOut = prcRun.StandardOutput.ReadToEnd();
                prcRun.WaitForExit();
                return strOut;
            }
        }

        private void SaveRules(params Rule_Base[] arbRules)
        {
            RuleSet rsSave = new RuleSet();
            foreach (Rule_Base rbRule in arbRules)
                rsSave.Rules.Add(rbRule);
            // The file is saved in the work folder, where Run's relative "rules.xml" finds it.
            rsSave.SaveAs(Path.Combine(_strWork, "rules.xml"));
        }

        private string Files(params string[] astrNames)
        {
            foreach (string strName in astrNames)
            {
                string strPath = Path.Combine(_strWork, "files", strName);
                // Subfolders such as sub/deep are created before the file is written; each file's
                // content is its own relative name.
                Directory.CreateDirectory(Path.GetDirectoryName(strPath));
                File.WriteAllText(strPath, strName);
            }
            // The listing is returned so callers can check later that nothing changed.
            return Listing();
        }

        /// <summary>The files below files/, relative, sorted, joined by '|'.</summary>
        private string Listing()
        {
            // Stripping this prefix turns …/files/sub/c.txt into sub/c.txt; the '/' separator
            // matches Unix paths. Ordinal sorting makes the expected strings independent of
            // culture.
            string strDir = Path.Combine(_strWork, "files") + "/";
            return string.Join("|", Directory.GetFiles(strDir, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(strDir.Length)).OrderBy(f => f, StringComparer.Ordinal));
        }

        /// <summary>An MP3 of silent MPEG-1 layer III frames with an ID3 tag written by TagLibSharp.</summary>
        internal static void MakeMp3(string strPath, string strTitle)
        {
            // Forty copies of one 417-byte buffer, with its first three bytes set and the rest
            // zero, make up the audio; TagLibSharp then adds the title tag to the file.
            byte[] abFrame = new byte[417];
            abFrame[0] = 0xFF; abFrame[1] = 0xFB; abFrame[2] = 0x90;
            using (FileStream fsOut = File.Create(strPath))
                for (int i = 0; i < 40; i++)
                    fsOut.Write(abFrame, 0, abFrame.Length);
            using (TagLib.File tfTag = TagLib.File.Create(strPath))
            {
                tfTag.Tag.Title = strTitle;
                tfTag.Save();
            }
        }

        /// <summary>
        /// Both argument lists must print usage and leave files untouched: "/?" after the usual
        /// arguments, and a folder with no rules file.
        /// </summary>
        [Theory]
        [InlineData("files", "rules.xml", "/?")]
        [InlineData("files")]
        public void PrintsUsage(params string[] astrArgs)
        {
            SaveRules(new Rule_TextAdd { Text = "x" });
            string strBefore = Files("a.txt");

            Assert.Contains("usage:", Run(astrArgs));
            Assert.Equal(strBefore, Listing());
        }

        [Fact]
        public void RenamesByRulesFile()
        {
            // Trace: " my  holiday  snap.JPG" loses its edge spaces and doubled spaces, then
            // "holiday" becomes "Trip" and the extension becomes lower case, since only Extension
            // is lowered. " - 01" then goes on the end. In ordinal order the leading space sorts
            // before '_', so the second file gets 02, and its underscores are removed along with
            // the spaces.
            SaveRules(
                new Rule_SpaceRemove(),
                new Rule_TextReplace { SearchFor = "holiday", ReplaceWith = "Trip" },
                new Rule_ChangeCase { NewCase = Rule_ChangeCase.CaseChange.Lower, AppliesTo = Rule_Base.FileNamePart.Extension },
                new Rule_NumbersAdd { Position = new AddTextAction { TextAction = AddTextAction.Action.AddEnd } });
            Files(" my  holiday  snap.JPG", "__second   holiday.TXT");

            // "./files" holds a '/' after its start, which must not make it an option.
            string strOut = Run("./files", "rules.xml");

            Assert.Equal("my Trip snap - 01.jpg|second Trip - 02.txt", Listing());
            // Each rename is printed as from '<old>' to '<new>'.
            Assert.Contains("from '__second   holiday.TXT' to 'second Trip - 02.txt'", strOut);
        }

        /// <summary>
        /// Defaults rename only top-level files. FILTER limits renaming to *.txt, DEAPTH:1 also
        /// reaches sub/ but not sub/deep/, and DIRECTORIES renames the folder sub instead of the
        /// files.
        /// </summary>
        [Theory]
        [InlineData("", "sub/c.txt|sub/deep/d.txt|x_a.txt|x_b.log")]
        [InlineData("/FILTER:*.txt", "b.log|sub/c.txt|sub/deep/d.txt|x_a.txt")]
        [InlineData("/DEAPTH:1", "sub/deep/d.txt|sub/x_c.txt|x_a.txt|x_b.log")]
        [InlineData("/DIRECTORIES", "a.txt|b.log|x_sub/c.txt|x_sub/deep/d.txt")]
        public void ScanOptions(string strOption, string strExpected)
        {
            SaveRules(new Rule_TextAdd { Text = "x_" });
            Files("a.txt", "b.log", "sub/c.txt", "sub/deep/d.txt");

            // An empty option is dropped, so no empty argument reaches the program.
            Run(new[] { "files", "rules.xml", strOption }.Where(a => a.Length > 0).ToArray());

            Assert.Equal(strExpected, Listing());
        }

        [Theory]
        [InlineData(true, "a1.txt|a2.txt|a3.txt")]
        [InlineData(false, "a3.txt|c1.txt|c2.txt")]
        public void RollbackUndoesRenamesWhenOneFails(bool bRollback, string strExpected)
        {
            // a3.txt cannot become c3.txt: a folder holds that name, and folders are not listed.
            SaveRules(new Rule_TextReplace { SearchFor = "a", ReplaceWith = "c" });
            Files("a1.txt", "a2.txt", "a3.txt");
            // Listing uses GetFiles, so this folder never shows up in the expected strings.
            Directory.CreateDirectory(Path.Combine(_strWork, "files", "c3.txt"));

            // With /ROLLBACK the two renames that succeeded, a1 to c1 and a2 to c2, are undone
            // after a3 fails. Without it they stay, and a3.txt keeps its name.
            string strOut = Run(bRollback ? new[] { "files", "rules.xml", "/ROLLBACK" } : new[] { "files", "rules.xml" });

            Assert.Equal(strExpected, Listing());
            Assert.Equal(bRollback, strOut.Contains("Rolling back 2 files:"));
        }

        [Fact]
        public void NamesMp3AndJpegFromTheirTags()
        {
            // Each rule adds one tag only to files of its Category, so c.txt keeps its name. The
            // expected names show the tag added in front with " - ".
            SaveRules(
                new Rule_FileTagAdd { Category = FileDisposition.Audio, Tag = new TagID(FileDisposition.Audio, (int)AudioTag.Title) },
                new Rule_FileTagAdd { Category = FileDisposition.Image, Tag = new TagID(FileDisposition.Image, (int)ImageTag.CameraModel) });
            Files("c.txt");
            MakeMp3(Path.Combine(_strWork, "files", "a.mp3"), "Song");
            string strJpeg = Path.Combine(_strWork, "files", "b.jpg");
            // A blank 8×8 bitmap is saved as a JPEG to carry the EXIF model.
            using (Bitmap bmpImage = new Bitmap(8, 8))
                bmpImage.Save(strJpeg, ImageFormat.Jpeg);
            // libgdiplus keeps PropertyItems out of the JPEGs it writes, so TagLibSharp adds the EXIF.
            using (TagLib.Image.File tfImage = (TagLib.Image.File)TagLib.File.Create(strJpeg))
            {
                ((TagLib.IFD.IFDTag)tfImage.GetTag(TagLib.TagTypes.TiffIFD, true)).Model = "Cam9";
                // GetTag with true creates the TIFF IFD tag if the file has none, so Model can be
                // set and saved.
                tfImage.Save();
            }

            Run("files", "rules.xml");

            Assert.Equal("Cam9 - b.jpg|Song - a.mp3|c.txt", Listing());
        }
    }
}
