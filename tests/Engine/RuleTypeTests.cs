/*
 * Applies each rule type on its own to one file in a fresh temporary folder and checks the NewName
 * the engine proposes. A second test checks how names and numbering follow the list after a file
 * is removed. The engine calls go in the command-line program's order: the rule set, then depth
 * and root folder, then RefreshDirect, LoadTagsDirect and ApplyRules. Each test instance has its
 * own folder, which Dispose deletes with everything in it.
 */
using System;
using System.IO;
using Xunit;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.Interior.IO.Common;
using GalroRo.Interior.IO.FileTags;

namespace BatchFileRename.Tests.Engine
{
    /// <summary>
    /// Each of the 14 rule types, alone in a rule set, gives one file the name its settings imply;
    /// the engine is driven in the command-line program's order.
    /// </summary>
    public class RuleTypeTests : IDisposable
    {
        /// <summary>
        /// The trailing "/" lets file names be appended with a plain +.
        /// </summary>
        private readonly string _strRoot = Path.Combine(Path.GetTempPath(), "rt" + Guid.NewGuid().ToString("N")) + "/";

        public void Dispose()
        {
            Directory.Delete(_strRoot, true);
        }

        /// <summary>
        /// Sixteen rows cover the 14 types. Worked cases: NumbersAdd with Start 5 and ZeroPadding 2
        /// gives "005 - ". NumbersReplace adds 10 to 7 and pads to 3 digits, giving 017.
        /// DateTimeReplace reads the date month first under en-US, and one added day rolls it into
        /// the next year. The test MP3 has only a title, so FileTagAdd falls back to EmptyText at
        /// the end. Plain TextReplace also matches "Cat". Whole-word regex leaves catalog and
        /// hotdog alone.
        /// </summary>
        public static TheoryData<Rule_Base, string, string> Rules = new TheoryData<Rule_Base, string, string>
        {
            { new Rule_TextAdd { Text = "New " }, "a.txt", "New a.txt" },
            { new Rule_SpaceAdd { ExpandSource = Rule_SpaceAdd.CharacterClass.Capital_Letters, ExpandWhere = Rule_SpaceAdd.Placement.Before }, "MyHolidaySnap.txt", "My Holiday Snap.txt" },
            { new Rule_PathNameAdd(), "Trip/a.txt", "Trip - a.txt" },
            { new Rule_NumbersAdd { Start = 5, ZeroPadding = 2 }, "a.txt", "005 - a.txt" },
            { new Rule_DateTimeAdd { From = Rule_DateTimeAdd.Source.File_Modified, Display = Rule_DateTimeAdd.Format.Sortable }, "a.txt", "2020-01-02 03.04.05 - a.txt" },
            { new Rule_FileTagAdd { Category = FileDisposition.Audio, Tag = new TagID(FileDisposition.Audio, (int)AudioTag.Album), EmptyText = "No Album", Position = new AddTextAction { TextAction = AddTextAction.Action.AddEnd } }, "a.mp3", "a - No Album.mp3" },
            { new Rule_SpaceRemove(), "__my  file__.txt", "my file.txt" },
            { new Rule_TextRemove { Length = 4 }, "IMG_0001.txt", "0001.txt" },
            { new Rule_NumbersRemove(), "01 - Song 2.txt", "Song.txt" },
            { new Rule_NumbersRemove { RemoveFront = false, RemoveEnd = false, CentreAction = Rule_NumbersRemove.RemoveCentre.Remove }, "a12b34.txt", "ab34.txt" },
            { new Rule_TextReplace { SearchFor = "cat", ReplaceWith = "dog" }, "Cat cat.txt", "dog dog.txt" },
            { new Rule_TextReplace { SearchFor = "cat|dog", SearchType = Rule_TextReplace.SearchOptions.Regular_Expression, WholeWord = true, ReplaceWith = "pet" }, "catalog hotdog cat.txt", "catalog hotdog pet.txt" },
            { new Rule_NumbersReplace { Action = Rule_NumbersReplace.ReplaceOperation.Add, NumberReplace = "10", Digits = 3 }, "track 7.txt", "track 017.txt" },
            { new Rule_DateTimeReplace { MatchRegion = "en-US", Action = Rule_DateTimeReplace.ReplaceOperation.Add, ActionTimeSpan = TimeSpan.FromDays(1), OutputFormat = Rule_DateTimeReplace.Format.Custom, FormatCustom = "yyyy-MM-dd" }, "party 12-31-2020.txt", "party 2021-01-01.txt" },
            { new Rule_ChangeCase { NewCase = Rule_ChangeCase.CaseChange.Upper }, "abc.txt", "ABC.txt" },
            { new Rule_SplitName(), "Artist-Song.txt", "Song-Artist.txt" },
        };

        [Theory]
        [MemberData(nameof(Rules))]
        public void GivesTheNameItsSettingsImply(Rule_Base rbRule, string strFile, string strExpected)
        {
            string strPath = _strRoot + strFile;
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            // Only a title is written into the MP3, so its Album tag is empty.
            if (strFile.EndsWith(".mp3"))
                BatchFileRename.Tests.CommandLine.CommandLineTests.MakeMp3(strPath, "Song");
            else
                File.WriteAllText(strPath, strFile);
            // Every file gets this fixed modified time, which the DateTimeAdd row prints in
            // sortable form.
            File.SetLastWriteTime(strPath, new DateTime(2020, 1, 2, 3, 4, 5));
            RuleSet rsRules = new RuleSet();
            rsRules.Rules.Add(rbRule);
            FileSet fsFiles = new FileSet(false, true);

            fsFiles.RuleSet = rsRules;
            // Depth 1 lets the scan find Trip/a.txt, whose folder name PathNameAdd then adds.
            fsFiles.PhysicalFiles.SubDirectoryDeapth = 1;
            fsFiles.PhysicalFiles.RootDirectory = _strRoot;
            fsFiles.RefreshDirect();
            // Tags are loaded before the rules are applied, so FileTagAdd can read the MP3's tags.
            fsFiles.LoadTagsDirect();
            fsFiles.RenameFiles.ApplyRules();

            // Each row creates a single file, so it is always at index 0.
            Assert.Equal(strExpected, fsFiles.RenameFiles[0].NewName);
        }

        /// <summary>
        /// After a file is deleted, a later file renamed by hand and a number rule added use
        /// each file's place in the list as it now stands, and a removed rule no longer applies.
        /// </summary>
        [Fact]
        public void AfterADeleteRenamesAndNumbersFollowTheList()
        {
            Directory.CreateDirectory(_strRoot);
            foreach (string strName in new[] { "a.txt", "b.txt", "c.txt" })
                File.WriteAllText(_strRoot + strName, strName);
            RuleSet rsRules = new RuleSet();
            rsRules.Rules.Add(new Rule_TextAdd { Text = "New " });
            FileSet fsFiles = new FileSet(false, true);
            fsFiles.RuleSet = rsRules;
            fsFiles.PhysicalFiles.RootDirectory = _strRoot;
            fsFiles.RefreshDirect();
            fsFiles.RenameFiles.ApplyRules();

            // The first file is deleted from disk, and RefreshBlock is told it changed, which
            // drops it from the list and leaves b.txt and c.txt.
            PhysicalFile pfGone = fsFiles.RenameFiles[0].Physical;
            File.Delete(pfGone.GetFullPath());
            fsFiles.RefreshBlock(new[] { pfGone });
            // After the delete, index 1 holds c.txt, the last file.
            RenameFile rfLast = fsFiles.RenameFiles[1];
            rfLast.CurrentName = "z.txt";
            // Setting CurrentName recomputes NewName at once, without another ApplyRules call.
            Assert.Equal("New z.txt", rfLast.NewName);

            // The number rule is added before the text rule is removed. Names are recomputed
            // without ApplyRules, from the current list positions 1 and 2, so z.txt gets 02 and no
            // name keeps the "New " prefix.
            rsRules.Rules.Add(new Rule_NumbersAdd());
            rsRules.Rules.RemoveAt(0);
            Assert.Equal(new[] { "01 - " + fsFiles.RenameFiles[0].CurrentName, "02 - z.txt" },
                new[] { fsFiles.RenameFiles[0].NewName, rfLast.NewName });
        }
    }
}
