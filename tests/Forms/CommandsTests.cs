/*
 * Tests the command broker, the search-and-replace dialog, the task progress form and the
 * most-recently-used lists against live WinForms controls. Each test builds its own controls,
 * drives them by clicking buttons or setting values, then checks the resulting text, stacks,
 * visibility or disposal. The Process collection makes xUnit run these tests one at a time with
 * the other form tests. That matters because lookups such as the search dialog's Single() read the
 * process-wide Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalroRo.Interior.Forms.Collections;
using GalroRo.Interior.Forms.CommandStructure;
using GalroRo.Interior.Forms.CommandStructure.Interfaces;
using GalroRo.Interior.Forms.Controls;
using GalroRo.Interior.Forms.Dialogs;
using GalroRo.Interior.Forms.SettingsSpecialised;
using GalroRo.Interior.Settings;
using GalroRo.Interior.Threading.Managment;
using Xunit;

namespace BatchFileRename.Tests.Forms
{
    [Collection("Process")]
    public class CommandsTests
    {
        /// <summary>
        /// Undoable command that appends Suffix to the target TextBox. Execute remembers the text
        /// before the change so Undo can put it back; Redo does nothing, so only undo is checked.
        /// The static CanExecute is false for a read-only box, which matches the disabled button
        /// the first test expects.
        /// </summary>
        private class AppendCommand : ICommandUndo
        {
            /// <summary>
            /// Filled in by the initializer lambda given to Sources.Add; in the test it is "!", so
            /// "abc" becomes "abc!".
            /// </summary>
            public string Suffix;
            private TextBox m_txtTarget;
            private string m_strBefore;

            /// <summary>
            /// Casts without a check, so the target control must be a TextBox.
            /// </summary>
            public static bool CanExecute(Target tgtTarget) { return !((TextBox)tgtTarget.Control).ReadOnly; }

            public bool Execute(Target target, object[] aobjParams)
            {
                m_txtTarget = (TextBox)target.Control;
                // Captured before the append so that Undo restores the exact prior text, "abc" in
                // the test.
                m_strBefore = m_txtTarget.Text;
                m_txtTarget.Text += Suffix;
                return true;
            }

            public void Undo() { m_txtTarget.Text = m_strBefore; }
            public void Redo() { }
        }

        [Fact]
        public void CommandStructure_ButtonRunsTheCommandOnItsTargetAndPushesItForUndo()
        {
            CommandBroker cb = new CommandBroker();
            TextBox txt = new TextBox { Text = "abc" };
            Button btn = new Button();
            using (Form frm = Ui.Show(txt, btn))
            {
                // Ties the TextBox to the command type, and the next line ties the button to the
                // same type, which is how a click reaches this box.
                cb.Targets.AddTarget(new Target(txt, typeof(AppendCommand)));
                cb.Sources.Add(btn, typeof(AppendCommand), cmd => ((AppendCommand)cmd).Suffix = "!");
                btn.PerformClick();
                Assert.Equal("abc!", txt.Text);
                // Exactly one entry is expected: the single click pushed one command.
                Assert.Single(cb.UndoStack);

                // Undo is called on the popped command itself; it restores the text it saved in
                // Execute.
                cb.UndoStack.Pop().Undo();
                Assert.Equal("abc", txt.Text);

                // Once the box is read-only, UpdateControls is expected to disable the button.
                txt.ReadOnly = true;
                cb.UpdateControls();
                Assert.False(btn.Enabled);
            }
        }

        [Fact]
        public void SearchReplace_DialogReplacesInATextBox()
        {
            TextBox txt = new TextBox { Text = "one cat, two cats" };
            SearchReplace sr = new SearchReplace { ReplaceEnabled = true };
            // Only ReplaceAll is handled; the dialog's own regex does the replacement, so its
            // options decide what matches.
            sr.SearchAction += delegate(object sender, SearchReplace.SearchActionEventArgs e)
            {
                if (e.SearchAction == SearchReplace.SearchActionEventArgs.Action.ReplaceAll)
                    txt.Text = sr.GetSearchRegex().Replace(txt.Text, sr.ReplaceWithExp);
            };
            using (Form frm = Ui.Show(txt))
            {
                sr.Show(frm);
                // Single() fails unless exactly one search form is open, so no other test may
                // leave one behind.
                SearchReplace_Form srf = Application.OpenForms.OfType<SearchReplace_Form>().Single();
                // "CAT" in upper case still replaces "cat", but with whole word only "cats" is
                // left alone, giving "one dog, two cats".
                srf.FindWhat = "CAT";
                srf.ReplaceWith = "dog";
                srf.WholeWordOnly = true;
                srf.Controls.OfType<Button>().Single(b => b.Text == "Replace All").PerformClick();

                Assert.Equal("one dog, two cats", txt.Text);
                // The search text used is expected to be at the top of the find history.
                Assert.Equal("CAT", MRUList.GetTop(sr.FindWhatMRU));
                sr.Hide();
                Assert.False(sr.IsDialogVisible());
            }
        }

        /// <summary>
        /// Monitored task of fixed size 4 whose position and end are set by the test; Abandon ends
        /// it, and Message reports "Step n".
        /// </summary>
        private class SteppedTask : IMonitored
        {
            public int Position;
            public bool Finished;
            public bool IsExecuting() { return !Finished; }
            public void Abandon() { Finished = true; }
            public int TaskPosition { get { return Position; } }
            public int TaskSize { get { return 4; } }
            public string Message { get { return "Step " + Position; } }
        }

        [Fact]
        public void TaskProgress_FollowsTheTaskToItsEnd()
        {
            SteppedTask st = new SteppedTask();
            TaskProgress_Form tpf = new TaskProgress_Form(st);
            tpf.Show();
            LoadingCircle lc = tpf.Controls.OfType<LoadingCircle>().Single();
            ProgressBar pb = tpf.Controls.OfType<ProgressBar>().Single();
            // Each pump gives up after one second without failing, so the assert after it is what
            // reports a timeout.
            Ui.Pump(1000, () => lc.Visible);
            Assert.True(lc.Active);

            // At position 3 of 4 the progress bar should appear with value 3 and replace the
            // loading circle.
            st.Position = 3;
            Ui.Pump(1000, () => pb.Visible);
            Assert.Equal(3, pb.Value);
            Assert.False(lc.Visible);
            Assert.Contains(tpf.Controls.OfType<Label>(), l => l.Text == "Step 3");

            // Once the task stops executing, the form is expected to dispose itself.
            st.Finished = true;
            Ui.Pump(1000, () => tpf.IsDisposed);
            Assert.True(tpf.IsDisposed);
        }

        [Fact]
        public void MRU_ListsKeepTheMostRecentEntryFirst()
        {
            // Seven entries into a list of five: after "a" to "f" it holds f e d c b (a dropped);
            // storing "b" again moves it to the front instead of adding a copy, giving b f e d c.
            MRUList mru = new MRUList(new ComboBox()) { MaxItems = 5 };
            foreach (string strEntry in new[] { "a", "b", "c", "d", "e", "f", "b" })
            {
                mru.ComboBox.Text = strEntry;
                mru.StoreCurrent();
            }
            Assert.Equal("b%|%f%|%e%|%d%|%c", mru.GetList());

            MRUFileList mflFiles = new MRUFileList();
            // "x", "y", "x" reads back as x then y: the repeat moves to the front and is not
            // stored twice, and the order survives the write and read through Setting.
            foreach (string strFile in new[] { "x.ruleset", "y.ruleset", "x.ruleset" }) mflFiles.AddEntry(strFile);
            Setting setStore = new Setting();
            setStore.MRUFileListWrite("Recent", mflFiles);
            MRUFileList mflRead = new MRUFileList();
            setStore.MRUFileListRead("Recent", mflRead);
            Assert.Equal(new[] { "x.ruleset", "y.ruleset" }, Enumerable.Range(0, mflRead.Count).Select(i => mflRead[i]));
        }
    }
}
