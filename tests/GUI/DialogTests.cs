/*
 * Each test gets a fresh work folder under ProcessFixture.Root, opens the main window on its
 * "files" subfolder and waits until every file is listed. It then clicks toolbar buttons and
 * answers modal dialogs through OnDialogs, checking rule set files on disk and the window's state.
 * Form_Main's private fields are read by reflection through Field, so Set and Files always reflect
 * the live objects. The constructor empties the rule set folder, so listings see only sets the
 * test makes, and Dispose closes the window, declining to save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.BatchFileRename.WinGUI;

namespace BatchFileRename.Tests.GUI
{
    /// <summary>
    /// The dialogs as Form_Main opens them: its toolbar buttons are clicked and each modal dialog
    /// is driven from a timer that runs inside the dialog's own message loop.
    /// </summary>
    [Collection("Process")]
    public class DialogTests : IDisposable
    {
        private readonly ProcessFixture.TestContext m_ecContext;
        /// <summary>
        /// xUnit creates a class instance per test, so each test gets its own uniquely named
        /// folder.
        /// </summary>
        private readonly string m_strWork = Path.Combine(ProcessFixture.Root, "Dialogs-" + Guid.NewGuid().ToString("N"));
        private readonly string m_strSets;
        private Form_Main m_frmMain;

        public DialogTests(ProcessFixture pfProcess)
        {
            // The private _strExeDirectory field is set on the shared context, and the export
            // reads it later, so this must happen before any window opens.
            m_ecContext = (ProcessFixture.TestContext)pfProcess.Context;
            // the export copies the command line from the GUI's exe folder, not the test host's
            typeof(GalroRo.ApplicationCore.Common.ExecutionContextCommon).GetField("_strExeDirectory", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(m_ecContext, Path.GetDirectoryName(typeof(Form_Main).Assembly.Location));
            m_strSets = m_ecContext.RuleSetPath;
            // Deleting the whole rule set folder starts every test with no saved sets; tests that
            // need it create it again.
            if (Directory.Exists(m_strSets))
                Directory.Delete(m_strSets, true);
            Directory.CreateDirectory(Path.Combine(m_strWork, "files"));
        }

        /// <summary>
        /// Closes the window once its scans are done; a changed rule set asks to be saved: no.
        /// </summary>
        public void Dispose()
        {
            // Nothing to close when the window was never opened or is already gone.
            if (m_frmMain != null && !m_frmMain.IsDisposed)
            {
                // Waits for the running task to finish; a changed set makes Close show the save
                // prompt, which is answered No.
                PumpUntil(() => Set.CurrentTask == null);
                if (Set.RuleSet.HasChanged())
                    OnDialogs(m_frmMain.Close, Answer(DialogResult.No));
                else
                    m_frmMain.Close();
            }
        }

        /// <summary>
        /// The GUI started on a folder holding these files, once it lists them.
        /// </summary>
        private void OpenMain(params string[] astrFiles)
        {
            // Each file's content is its own name.
            foreach (string strName in astrFiles)
                File.WriteAllText(Path.Combine(m_strWork, "files", strName), strName);
            m_frmMain = m_ecContext.OpenMain(Path.Combine(m_strWork, "files"));
            // Waits until no task runs and the list holds every file; with no files, until the
            // task ends.
            PumpUntil(() => Set.CurrentTask == null && Files.Count == astrFiles.Length);
        }

        private T Field<T>(string strName)
        {
            // Reads a private instance field of Form_Main by name; a wrong name makes GetField
            // return null and the call throw.
            return (T)typeof(Form_Main).GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_frmMain);
        }

        private FileSet Set { get { return Field<FileSet>("m_fsCurrentFiles"); } }
        private FileListViewCollection Files { get { return Field<FileListViewCollection>("m_blstFiles"); } }

        private static void PumpUntil(Func<bool> fnDone)
        {
            // Hands the condition to MainWindowTests.Until, then checks it again, so a condition
            // that still fails ends the test with "timed out".
            MainWindowTests.Until(fnDone);
            Assert.True(fnDone(), "timed out");
        }

        /// <summary>
        /// Runs the action; each step is run on the next modal form it opens, in order.
        /// </summary>
        private static void OnDialogs(Action actShow, params Action<Form>[] aactSteps)
        {
            // Each tick takes the last open, visible modal form not handled yet and runs the next
            // step on it, so each dialog gets at most one step. A WinForms timer ticks on this
            // thread, so it keeps firing inside a dialog's own loop while actShow blocks. Once
            // actShow returns the timer is disposed, and the final assert fails if any step found
            // no dialog.
            Queue<Action<Form>> qSteps = new Queue<Action<Form>>(aactSteps);
            HashSet<Form> hsDone = new HashSet<Form>();

            using (System.Windows.Forms.Timer timPoll = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timPoll.Tick += delegate
                {
                    Form frmOpen = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !hsDone.Contains(f));
                    if (frmOpen == null || qSteps.Count == 0) return;
                    hsDone.Add(frmOpen);
                    qSteps.Dequeue()(frmOpen);
                };
                timPoll.Start();
                actShow();
            }
            Assert.Empty(qSteps);
        }

        private static T Find<T>(Form frmIn, string strName) where T : Control
        {
            // Searches child controls recursively by Name and requires exactly one match.
            return (T)frmIn.Controls.Find(strName, true).Single();
        }

        private static Action<Form> SaveAs(string strName)
        {
            return f => { Find<TextBox>(f, "txtName").Text = strName; Find<Button>(f, "btnOK").PerformClick(); };
        }

        private static Action<Form> Answer(DialogResult drAnswer)
        {
            // Setting DialogResult on a modal form closes it with that result.
            return f => f.DialogResult = drAnswer;
        }

        /// <summary>
        /// Adds a change case rule (title case) and waits for the new names.
        /// </summary>
        private void AddChangeCase()
        {
            Field<ToolStripButton>("tsbChangeCase").PerformClick();
            // Waits until every file shows a changed new name and the rename button is enabled.
            PumpUntil(() => Files.Cast<FileListView>().All(f => f.NewNameState == RenameFile.Status.Changed) && Field<Button>("btnRename").Enabled);
        }

        private string[] Listing(string strDir)
        {
            // File names only, in ordinal order, so upper case comes first: "One.txt",
            // "Three.txt", "two.txt".
            return Directory.GetFiles(strDir).Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void ChangedSetIsSavedOnNewAndOpensAgain()
        {
            OpenMain("one.txt");
            // Adding the rule changes the set, so closing and New both prompt to save.
            Field<ToolStripButton>("tsbChangeCase").PerformClick();

            // closing asks to save first; Cancel keeps the window
            OnDialogs(m_frmMain.Close, Answer(DialogResult.Cancel));
            Assert.True(m_frmMain.Visible);

            // New asks to save; Yes asks for a name
            OnDialogs(Field<ToolStripButton>("tsbRuleSetNew").PerformClick, Answer(DialogResult.Yes), SaveAs("Upper first"));
            Assert.Equal(new[] { "Upper first.ruleset" }, Listing(m_strSets));
            // After saving, New leaves an empty set.
            Assert.Empty(Set.RuleSet.Rules);

            // The open menu lists exactly one saved set; clicking it loads that set with its
            // change case rule and no unsaved change.
            ToolStripItem tsiOpen = Field<ToolStripDropDownItem>("tsbRuleSetOpen").DropDownItems.Cast<ToolStripItem>().Single();
            Assert.Equal("Upper first", tsiOpen.Text);
            tsiOpen.PerformClick();
            Assert.Equal("Upper first", Set.RuleSet.Name);
            Assert.IsType<Rule_ChangeCase>(Set.RuleSet.Rules.Cast<Rule_Base>().Single());
            Assert.False(Set.RuleSet.HasChanged());
        }

        [Fact]
        public void ManageRenamesAndDeletesSets()
        {
            Directory.CreateDirectory(m_strSets);
            foreach (string strName in new[] { "A", "B", "C" })
                new RuleSet().SaveAs(Path.Combine(m_strSets, strName + ".ruleset"));
            OpenMain();

            string[] astrListed = null;
            OnDialogs(Field<ToolStripButton>("tsbRuleSetManage").PerformClick, f =>
            {
                ListBox lstSets = Find<ListBox>(f, "lstRuleSets");
                // Index 0 is A, renamed to A2; index 1 is then B, which is deleted, leaving A2 and
                // C.
                lstSets.SelectedIndex = 0;
                Find<TextBox>(f, "txtName").Text = "A2";
                Find<Button>(f, "btnRename").PerformClick();
                lstSets.SelectedIndex = 1;
                Find<Button>(f, "btnDelete").PerformClick();
                astrListed = lstSets.Items.Cast<object>().Select(o => o.ToString()).ToArray();
                // The dialog is closed with Cancel, yet the rename and delete are expected to be
                // on disk and in the open menu already.
                Find<Button>(f, "btnCancel").PerformClick();
            });

            Assert.Equal(new[] { "A2", "C" }, astrListed);
            Assert.Equal(new[] { "A2.ruleset", "C.ruleset" }, Listing(m_strSets));
            Assert.Equal(new[] { "A2", "C" }, Field<ToolStripDropDownItem>("tsbRuleSetOpen").DropDownItems.Cast<ToolStripItem>().Select(t => t.Text).OrderBy(t => t));
        }

        [Fact]
        public void ExportedCommandLineRenamesAsTheGUIShows()
        {
            string strOut = Path.Combine(m_strWork, "out");
            OpenMain("one.txt", "two.txt");
            AddChangeCase();
            // The names the GUI previews, in ordinal order, which the exported job must produce.
            string[] astrPreview = Files.Cast<FileListView>().Select(f => f.NewName).OrderBy(s => s, StringComparer.Ordinal).ToArray();

            // the folder cannot be opened here (no desktop): its error is the second dialog
            OnDialogs(Field<ToolStripButton>("tsbExportCmd").PerformClick, f =>
            {
                Form_ExportCommand fecBox = (Form_ExportCommand)f;
                fecBox.BatchName = "Job";
                fecBox.Directory = strOut;
                fecBox.CreateSubDir = true;
                fecBox.Rollback = false;
                Find<Button>(f, "btnOK").PerformClick();
            }, Answer(DialogResult.OK));

            string strJob = Path.Combine(strOut, "Job");
            // The job folder must hold at least the set, the batch file and the command line
            // program with its libraries.
            Assert.Superset(new HashSet<string> { "Job.ruleset", "Job.bat", "BatchFileRename.CommandLine.exe",
                "BatchFileRename.Engine.dll", "GalroRo.Interior.IO.dll" }, new HashSet<string>(Listing(strJob)));

            // the .bat's command, with the folder given relative ('/' starts an option)
            string[] astrArgs = Regex.Matches(File.ReadAllText(Path.Combine(strJob, "Job.bat")), "\"([^\"]*)\"|(\\S+)")
                .Cast<Match>().Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
            Assert.Equal(new[] { "BatchFileRename.CommandLine", Path.Combine(m_strWork, "files"), "Job.ruleset" }, astrArgs.Take(3));
            Directory.CreateDirectory(Path.Combine(strJob, "copy"));
            // The source files are copied into "copy" inside the job folder, and the program is
            // run there under mono on that relative folder with the remaining arguments quoted.
            foreach (string strFile in Directory.GetFiles(astrArgs[1]))
                File.Copy(strFile, Path.Combine(strJob, "copy", Path.GetFileName(strFile)));
            ProcessStartInfo psiRun = new ProcessStartInfo("mono", "BatchFileRename.CommandLine.exe copy " + string.Join(" ", astrArgs.Skip(2).Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = strJob, UseShellExecute = false
            };
            using (Process prcRun = Process.Start(psiRun))
                prcRun.WaitForExit();
            // The copies must end up with the previewed names, while the source folder keeps its
            // original names.
            Assert.Equal(astrPreview, Listing(Path.Combine(strJob, "copy")));
            Assert.Equal(new[] { "one.txt", "two.txt" }, Listing(astrArgs[1]));
        }

        [Fact]
        public void CtrlERenamesTheMarkedFiles()
        {
            OpenMain("one.txt", "two.txt", "three.txt");
            AddChangeCase();
            // Unmarking "two.txt" leaves it out of the rename.
            Files.Cast<FileListView>().Single(f => f.CurrentName == "two.txt").Marked = false;

            // Calls the protected OnKeyDown by reflection with Ctrl+E, so no keyboard focus is
            // needed.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_frmMain, new object[] { new KeyEventArgs(Keys.Control | Keys.E) });

            Assert.Equal(new[] { "One.txt", "Three.txt", "two.txt" }, Listing(Path.Combine(m_strWork, "files")));
            // The renamed files report Renamed, while the unmarked one keeps its old name and
            // stays Changed.
            Assert.Equal(new[] { "One.txt Renamed", "Three.txt Renamed", "two.txt Changed" },
                Files.Cast<FileListView>().Select(f => f.CurrentName + " " + f.NewNameState).OrderBy(s => s, StringComparer.Ordinal));
        }
    }
}
