/*
 * Drives the main window end to end, built the way the program's startup builds it. The fixture's
 * context opens Form_Main on a folder of four files spread over two levels of subfolders. Each
 * test works the window through its private controls, reached by reflection, and stands in for
 * real input with PerformClick or protected On* handlers. Every test body runs inside Run, which
 * afterwards waits out each window's scan and closes it, declining the save prompt. Scans finish
 * in the background, so checks go through Until and Shows, which pump messages until the grid
 * settles. Dialogs are answered by a timer that clicks their buttons while the modal loop runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.BatchFileRename.WinGUI;
using Xunit;

namespace BatchFileRename.Tests.GUI
{
	/// <summary>
	/// 009: Form_Main as Main builds it (the context's ApplicationInitialise, the folder on the
	/// command line), driven through its controls; the background scans are waited for.
	/// </summary>
	[Collection("Process")]
	public class MainWindowTests
	{
		private readonly ProcessFixture.TestContext m_ecContext;
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own folder under the
		/// fixture root and never sees another test's renames or deletions.
		/// </summary>
		private readonly string m_strDir = Path.Combine(ProcessFixture.Root, "Files-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Set by Open, and in LaterLaunch switched to the second window, so the helpers below act
		/// on whichever window the test is driving.
		/// </summary>
		private Form_Main m_frmMain;

		public MainWindowTests(ProcessFixture pfProcess)
		{
			m_ecContext = (ProcessFixture.TestContext)pfProcess.Context;
			Directory.CreateDirectory(Path.Combine(m_strDir, "sub", "deeper"));
			// Each file holds its own relative path as text: a.txt is 5 bytes and bb.jpg is 6,
			// which are the sizes the listing test expects, and the recycle bin test reads the
			// text back to know the file it finds is bb.jpg.
			foreach (string strFile in new[] { "a.txt", "bb.jpg", "sub/c.txt", "sub/deeper/e.txt" })
				File.WriteAllText(Path.Combine(m_strDir, strFile), strFile);
		}

		#region Helpers

		private T Get<T>(string strField, Form frmMain = null)
		{
			// Reads a private field of the given window, or the current one by default; a misspelt
			// field name makes GetField return null, and the test fails with a
			// NullReferenceException here.
			return (T)typeof(Form_Main).GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frmMain ?? m_frmMain);
		}

		/// <summary>Runs the test and closes its windows after, all on the test's thread (a window's
		/// messages are pumped on the thread that made it); a changed rule set asks to be saved: no.</summary>
		private void Run(Action actTest)
		{
			try
			{
				actTest();
			}
			finally
			{
				// Walks the context's windows from the last to the first, so a window that leaves
				// the list as it closes does not shift the ones still to be visited.
				for (int intForm = m_ecContext.Forms.Count - 1; intForm >= 0; intForm--)
				{
					Form frmOpen = m_ecContext.Forms[intForm];
					// Closing while a scan is still running would race its callbacks, so each
					// window's current task is waited out first.
					Until(() => Get<FileSet>("m_fsCurrentFiles", frmOpen).CurrentTask == null);
					// Close is called under Answer, so a prompt to save a changed rule set is
					// answered No; with no prompt, Close simply returns and the timer is disposed.
					Answer("No", frmOpen.Close);
				}
			}
		}

		private DataGridView Grid { get { return Get<DataGridView>("dgvFiles"); } }
		private FileSet Files { get { return Get<FileSet>("m_fsCurrentFiles"); } }

		/// <summary>A column of the file list, rows in name order.</summary>
		private string[] Column(string strColumn)
		{
			// Rows are sorted ordinally by old name so results do not depend on the grid's own
			// sort; ordinal order puts capitals first, so "Done.txt" comes before "a.txt".
			// Convert.ToString turns a check cell into "True" or "False" and a null cell into "".
			return Grid.Rows.Cast<DataGridViewRow>().OrderBy(dgvr => (string)dgvr.Cells["dgvcOldFileName"].Value, StringComparer.Ordinal)
				.Select(dgvr => Convert.ToString(dgvr.Cells[strColumn].Value)).ToArray();
		}

		/// <summary>Pumps the window's messages until the condition holds or 20 s pass.</summary>
		internal static void Until(Func<bool> fnDone)
		{
			Stopwatch swWait = Stopwatch.StartNew();
			// A timeout does not throw; the caller's following assert then reports what was
			// actually shown.
			while (!fnDone() && swWait.ElapsedMilliseconds < 20000)
			{
				// DoEvents runs queued messages, including the Invoke calls the scan threads make,
				// so the grid can change while this thread waits.
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>Waits until the list shows these names (current, new) and the scan is done.</summary>
		private void Shows(string[] astrNames, string[] astrNew = null)
		{
			// The scan must be finished, the grid bound, and both columns must match; checking
			// only the names could pass before the new names are worked out.
			Until(() => Files.CurrentTask == null && Grid.DataSource != null && Column("dgvcOldFileName").SequenceEqual(astrNames)
				&& Column("dgchNewFileName").SequenceEqual(astrNew ?? astrNames));
			// The asserts repeat the condition so that a timeout fails with the actual and
			// expected columns.
			Assert.Equal(astrNames, Column("dgvcOldFileName"));
			Assert.Equal(astrNew ?? astrNames, Column("dgchNewFileName"));
		}

		/// <summary>Runs the action; the dialog it opens is answered with the named button (after
		/// fnBefore has set it up).</summary>
		private static void Answer(string strButton, Action actShow, Action<Form> fnBefore = null)
		{
			// A WinForms timer ticks on this thread, and its ticks are handled by the modal
			// dialog's own message loop while actShow is blocked inside ShowDialog.
			using (System.Windows.Forms.Timer timPoll = new System.Windows.Forms.Timer { Interval = 100 })
			{
				timPoll.Tick += delegate
				{
					// The topmost visible modal form is taken as the dialog; until it appears, or
					// until it has the wanted button, the tick does nothing and polling goes on.
					Form frmModal = Application.OpenForms.Cast<Form>().LastOrDefault(frm => frm.Modal && frm.Visible);
					// The ampersand is stripped from the button text because it only marks the
					// mnemonic, so "&Yes" matches "Yes".
					Button btnAnswer = frmModal == null ? null : frmModal.Controls.OfType<Button>().FirstOrDefault(btn => btn.Text.Replace("&", "") == strButton);
					if (btnAnswer == null) return;
					// The timer is stopped before the click so that a later tick cannot click the
					// same dialog again while it closes.
					timPoll.Stop();
					if (fnBefore != null) fnBefore(frmModal);
					btnAnswer.PerformClick();
				};
				timPoll.Start();
				// actShow returns once the dialog is closed; the using block then disposes the
				// timer, even if no dialog ever appeared.
				actShow();
			}
		}

		private void Open(string strFolder)
		{
			m_frmMain = m_ecContext.OpenMain(strFolder);
		}

		private void Click(string strItem)
		{
			object objItem = typeof(Form_Main).GetField(strItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_frmMain);
			// Anything that is not a ToolStripItem is cast to Button, so a field of any other type
			// throws InvalidCastException.
			if (objItem is ToolStripItem) ((ToolStripItem)objItem).PerformClick();
			else ((Button)objItem).PerformClick();
		}

		private static void Raise(Control ctlTarget, string strOnEvent, EventArgs eaArgs)
		{
			// Looks up the protected handler whose single parameter is exactly the runtime type of
			// the arguments, for example OnMouseDown(MouseEventArgs), and calls it as if the event
			// had come from the system.
			ctlTarget.GetType().GetMethod(strOnEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { eaArgs.GetType() }, null).Invoke(ctlTarget, new object[] { eaArgs });
		}

		private void Select(params string[] astrNames)
		{
			// The selection is cleared first, so that rows left selected from before do not stay
			// selected alongside the named ones.
			Grid.ClearSelection();
			foreach (DataGridViewRow dgvrFile in Grid.Rows)
				dgvrFile.Selected = astrNames.Contains(dgvrFile.Cells["dgvcOldFileName"].Value);
		}

		/// <summary>A mouse click on the file's cell in the column.</summary>
		private void ClickCell(string strFile, string strColumn)
		{
			DataGridViewRow dgvrFile = Grid.Rows.Cast<DataGridViewRow>().Single(dgvr => (string)dgvr.Cells["dgvcOldFileName"].Value == strFile);
			System.Drawing.Rectangle rctCell = Grid.GetCellDisplayRectangle(Grid.Columns[strColumn].Index, dgvrFile.Index, false);
			// The click point is the centre of the cell's visible rectangle in grid coordinates,
			// which the grid hit-tests to find the cell and column.
			MouseEventArgs meaClick = new MouseEventArgs(MouseButtons.Left, 1, rctCell.X + rctCell.Width / 2, rctCell.Y + rctCell.Height / 2, 0);
			foreach (string strOnEvent in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
				Raise(Grid, strOnEvent, meaClick);
			// Pumps once so that work the click handlers posted runs before the test goes on.
			Application.DoEvents();
		}

		private ListView Rules { get { return Get<ListView>("lvRules"); } }

		private string[] RuleNames()
		{
			return Rules.Items.Cast<ListViewItem>().Select(lvi => lvi.Text).ToArray();
		}

		/// <summary>
		/// Native chmod from the C library, used to make a written script executable.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("libc")]
		private static extern int chmod(string strPath, uint uintMode);

		#endregion

		[Fact]
		public void MainWindow_OpensAtTheCommandLineFolder()
		{
			Run(() =>
			{
				Open(m_strDir);

				// The window that Open returns is also the first window the context tracks.
				Assert.Same(m_frmMain, m_ecContext.Forms[0]);
				Assert.True(m_frmMain.Visible);
				Assert.True(m_frmMain.IsCurrentLocation(m_strDir));
				Assert.Equal("Batch File Rename - New Rule Set", m_frmMain.Text);
				// Only the top-level files are listed, because subfolders are off when the window
				// opens.
				Shows(new[] { "a.txt", "bb.jpg" });
			});
		}

		/// <summary>The scan's events reach the window through InvokeRequired: a worker thread is
		/// told to invoke before the window is shown (Mono raises Load, which starts the scan,
		/// while Show is still making the handle).</summary>
		[Fact]
		public void NewWindow_TellsAWorkerThreadToInvoke()
		{
			using (Form_Main frmNew = new Form_Main())
			{
				bool bInvoke = false;
				// The form is built but never shown; the check runs on another thread and is read
				// only after Join.
				Thread thrWorker = new Thread(() => bInvoke = frmNew.InvokeRequired);

				thrWorker.Start();
				thrWorker.Join();
				Assert.True(bInvoke);
			}
		}

		[Fact]
		public void LaterLaunch_FolderOpensInANewWindowOnce()
		{
			Run(() =>
			{
				string strOther = Path.Combine(m_strDir, "sub");
				Open(m_strDir);

				// The same folder is launched twice; the count of two windows shows that the
				// second launch opened nothing more.
				m_ecContext.ApplicationStartInstance(new[] { strOther });
				m_ecContext.ApplicationStartInstance(new[] { strOther });

				Assert.Equal(2, m_ecContext.Forms.Count);
				m_frmMain = (Form_Main)m_ecContext.Forms[1];
				Assert.True(m_frmMain.IsCurrentLocation(strOther));
				Shows(new[] { "c.txt" });
			});
		}

		[Fact]
		public void ChoosingAFolder_ListsItsFilesWithNamesIconsSizeAndDate()
		{
			Run(() =>
			{
				Open(Path.Combine(m_strDir, "sub"));
				Shows(new[] { "c.txt" });

				// fnBefore sets the dialog's path after the dialog is found but before OK is
				// clicked, so the window reads m_strDir as the chosen folder.
				Answer("OK", () => Click("btnBrowse"), frm => Get<FolderBrowserDialog>("folderBrowserDialog").SelectedPath = m_strDir);

				Shows(new[] { "a.txt", "bb.jpg" });
				Assert.Equal(new[] { "5", "6" }, Column("dgvhSize"));
				// The expected date uses the current culture's default DateTime format, the same
				// text the grid shows.
				Assert.Equal(File.GetLastWriteTime(Path.Combine(m_strDir, "a.txt")).ToString(), Column("dgvhLastModified")[0]);
				DataGridViewRow dgvrFirst = Grid.Rows[0];
				Assert.IsAssignableFrom<System.Drawing.Image>(dgvrFirst.Cells["dgvcOldFileIcon"].Value);
				Assert.IsAssignableFrom<System.Drawing.Image>(dgvrFirst.Cells["dgvcNewFileIcon"].Value);
				Assert.IsAssignableFrom<System.Drawing.Image>(dgvrFirst.Cells["dgvhNewStateImage"].Value);
				Assert.Equal("2", Get<ToolStripStatusLabel>("tsslFileCount").Text);
			});
		}

		[Fact]
		public void FilterFilesOrDirectoriesAndDepth_ChangeTheList()
		{
			Run(() =>
			{
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg" });
				ComboBox cbFilter = Get<ComboBox>("cbFileFilter");

				cbFilter.Text = "*.txt";
				// Setting Text from code does not raise TextUpdate, which WinForms raises only for
				// user edits, so the handler is called directly.
				Raise(cbFilter, "OnTextUpdate", EventArgs.Empty);
				Shows(new[] { "a.txt" });

				Get<CheckBox>("cbIncludeSubDirs").Checked = true;
				Shows(new[] { "a.txt", "c.txt" });
				// Depth 2 reaches sub/deeper, adding e.txt to the depth-1 list.
				Get<NumericUpDown>("nudSubDirDeapth").Value = 2;
				Shows(new[] { "a.txt", "c.txt", "e.txt" });

				// directories n levels down; none at 2 sets the depth back to 1
				cbFilter.Text = "";
				Raise(cbFilter, "OnTextUpdate", EventArgs.Empty);
				Get<ComboBox>("cbAppyTo").SelectedItem = "Directories";
				Shows(new[] { "deeper" });
				Assert.Equal(1, Get<NumericUpDown>("nudSubDirDeapth").Value);
				Get<CheckBox>("cbIncludeSubDirs").Checked = false;
				Shows(new[] { "sub" });
			});
		}

		[Fact]
		public void DigitInANumberBox_LeavesTheSubDirectoriesAlone()
		{
			Run(() =>
			{
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg" });
				Click("tsmiRuleAddNumbers");
				// The number box is the first NumericUpDown in the single table of the Add Numbers
				// editor, which is the control shown in the rule panel.
				NumericUpDown nudStart = Get<SplitContainer>("scRules").Panel2.Controls[0].Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<NumericUpDown>().First();

				nudStart.Focus();
				Until(() => nudStart.ContainsFocus);
				// A digit key reaches the form's key handler while the number box has focus; the
				// asserts check that the subfolder controls did not react to it.
				Raise(m_frmMain, "OnKeyDown", new KeyEventArgs(Keys.D3));

				Assert.False(Get<CheckBox>("cbIncludeSubDirs").Checked);
				Assert.Equal(1, Get<NumericUpDown>("nudSubDirDeapth").Value);
			});
		}

		[Fact]
		public void TypedFilter_PreviewsTheNewNames()
		{
			Run(() =>
			{
				Open(m_strDir);
				Click("tsmiRuleChangeCase");
				Shows(new[] { "a.txt", "bb.jpg" }, new[] { "A.txt", "Bb.jpg" });
				ComboBox cbFilter = Get<ComboBox>("cbFileFilter");

				cbFilter.Text = "*.txt";
				Raise(cbFilter, "OnTextUpdate", EventArgs.Empty);

				Shows(new[] { "a.txt" }, new[] { "A.txt" });
				// In the starting mark mode, the one remaining file is marked because its new name
				// differs.
				Assert.Equal(new[] { "True" }, Column("dgvhMarkRename"));
			});
		}

		[Fact]
		public void AddRuleMenu_ChangesTheNewNames()
		{
			Run(() =>
			{
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg" });

				Click("tsmiRuleChangeCase");

				Shows(new[] { "a.txt", "bb.jpg" }, new[] { "A.txt", "Bb.jpg" });
				Assert.Equal(new[] { "New Change Case Rule" }, RuleNames());
				Assert.Equal("2", Get<ToolStripStatusLabel>("tsslNewNameCount").Text);
				// Adding the rule also widens the new-name column beyond 30 pixels.
				Assert.True(Grid.Columns["dgchNewFileName"].Width > 30);
			});
		}

		[Fact]
		public void Rules_RenamedEnabledMovedAndDeleted()
		{
			Run(() =>
			{
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg" });
				Click("tsmiRuleChangeCase");
				Click("tsmiRuleAddSpace");
				// The rule collection is held across the steps, so moves and deletes made through
				// the window are checked on the engine's own list.
				RuleCollection rcRules = Files.RuleSet.Rules;

				// a label edit: the event, then the list view keeps the text
				Raise(Rules, "OnAfterLabelEdit", new LabelEditEventArgs(0, "Title case"));
				Rules.Items[0].Text = "Title case";
				Assert.Equal("Title case", rcRules[0].Name);

				Shows(new[] { "a.txt", "bb.jpg" }, new[] { "A.txt", "Bb.jpg" });
				Rules.Items[0].Checked = false;
				Assert.False(rcRules[0].Enabled);
				// With the only changing rule disabled, the new names fall back to the old ones.
				Shows(new[] { "a.txt", "bb.jpg" });

				Rules.Items[0].Selected = false;
				Rules.Items[1].Selected = true;
				// Moving the second rule up puts "Title case" second; moving it down again
				// restores the order, and the list view follows the collection each time.
				Click("tsbRuleMoveUp");
				Assert.Equal("Title case", rcRules[1].Name);
				Assert.Equal(new[] { rcRules[0].Name, "Title case" }, RuleNames());
				Click("tsbRuleMoveDown");
				Assert.Equal("Title case", rcRules[0].Name);

				Rules.Items[0].Selected = false;
				Rules.Items[1].Selected = true;
				// Deleting asks for confirmation, which is answered Yes.
				Answer("Yes", () => Click("tsbRuleDelete"));
				Assert.Equal(new[] { "Title case" }, rcRules.Select(rb => rb.Name));
				Assert.Equal(new[] { "Title case" }, RuleNames());
				Click("tsmiRuleEnableAll");
				Assert.True(rcRules[0].Enabled);
				Shows(new[] { "a.txt", "bb.jpg" }, new[] { "A.txt", "Bb.jpg" });
			});
		}

		[Fact]
		public void MarkModesAndMarkCommands_SetTheMarks()
		{
			Run(() =>
			{
				// "Done.txt" is already title case, so Change Case leaves its name the same.
				File.WriteAllText(Path.Combine(m_strDir, "Done.txt"), "title case already");
				Open(m_strDir);
				Click("tsmiRuleChangeCase");
				Shows(new[] { "Done.txt", "a.txt", "bb.jpg" }, new[] { "Done.txt", "A.txt", "Bb.jpg" });
				Func<string[]> fnMarks = () => Column("dgvhMarkRename");

				// Changed (the start mode): the files whose name changes
				Assert.Equal(new[] { "False", "True", "True" }, fnMarks());
				Assert.True(Get<Button>("btnRename").Enabled);

				Click("tsbFileMarkManual");
				Click("tsmiFileMarkAll");
				Assert.Equal(new[] { "True", "True", "True" }, fnMarks());
				Select("a.txt", "bb.jpg");
				Click("tsmiFileUnmarkSelected");
				Assert.Equal(new[] { "True", "False", "False" }, fnMarks());
				// Done.txt is still marked, but its name does not change, so the count of files to
				// rename is 0 and Rename is disabled.
				Assert.Equal("0", Get<ToolStripStatusLabel>("tsslRenamedCount").Text);
				Assert.False(Get<Button>("btnRename").Enabled);
				Click("tsmiFileUnmarkAll");
				Assert.Equal(new[] { "False", "False", "False" }, fnMarks());

				// In Selected mode the marks follow the grid selection, so selecting only bb.jpg
				// marks only it.
				Click("tsbFileMarkSelected");
				Select("bb.jpg");
				Assert.Equal(new[] { "False", "False", "True" }, fnMarks());
				Assert.Equal("1", Get<ToolStripStatusLabel>("tsslRenamedCount").Text);

				Click("tsbFileMarkChanged");
				Assert.Equal(new[] { "False", "True", "True" }, fnMarks());
				Assert.Equal("2", Get<ToolStripStatusLabel>("tsslRenamedCount").Text);
			});
		}

		[Fact]
		public void ManualTick_ThenRename_RenamesTheTickedFilesOnly()
		{
			Run(() =>
			{
				Open(m_strDir);
				Click("tsmiRuleChangeCase");
				Shows(new[] { "a.txt", "bb.jpg" }, new[] { "A.txt", "Bb.jpg" });
				Click("tsbFileMarkManual");
				Click("tsmiFileUnmarkAll");

				ClickCell("a.txt", "dgvhMarkRename");
				// Clicking the name cell only selects bb.jpg; only a ticked mark cell makes a file
				// take part in the rename.
				ClickCell("bb.jpg", "dgvcOldFileName");
				// Ctrl+E triggers the rename; only a.txt, the ticked file, becomes A.txt.
				Raise(m_frmMain, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.E));

				Assert.True(File.Exists(Path.Combine(m_strDir, "A.txt")));
				Assert.True(File.Exists(Path.Combine(m_strDir, "bb.jpg")));
			});
		}

		[Fact]
		public void Counts_FollowADeleteAndARename()
		{
			Run(() =>
			{
				string strOld = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
				// Points the freedesktop trash under the test folder, so the delete below sends
				// bb.jpg to a trash that the test owns.
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_strDir, "xdg"));
				Open(m_strDir);
				Click("tsmiRuleChangeCase");
				Shows(new[] { "a.txt", "bb.jpg" }, new[] { "A.txt", "Bb.jpg" });
				Func<string> fnCounts = () => string.Join(" ", new[] { "tsslFileCount", "tsslNewNameCount", "tsslRenamedCount" }.Select(str => Get<ToolStripStatusLabel>(str).Text));

				Select("bb.jpg");
				Click("tsbFileActionDelete");
				Shows(new[] { "a.txt" }, new[] { "A.txt" });
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", strOld);
				// The three labels are files listed, files with a new name, and files to rename.
				Assert.Equal("1 1 1", fnCounts());

				Raise(m_frmMain, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.E));
				Assert.True(File.Exists(Path.Combine(m_strDir, "A.txt")));
				// After the rename, A.txt already has its title-case name, so no new names remain
				// and nothing is left to rename.
				Assert.Equal("1 0 0", fnCounts());
				Assert.False(Get<Button>("btnRename").Enabled);
			});
		}

		[Fact]
		public void CopyNames_PutsTheSelectedNamesOnTheClipboard()
		{
			Run(() =>
			{
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg" });
				// The clipboard is filled with a known value first, so names left there by
				// something else cannot make the check pass.
				Clipboard.SetText("-");

				Select("a.txt", "bb.jpg");
				Click("tsbFileActionCopyNames");

				// The copied names are joined with CRLF; they are sorted before the compare so the
				// order of the selection does not matter.
				Assert.Equal(new[] { "a.txt", "bb.jpg" }, Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.None).OrderBy(str => str));
			});
		}

		[Fact]
		public void OpenFile_StartsTheSelectedFile()
		{
			Run(() =>
			{
				// An executable file starts itself (Mono's shell execute opens no documents).
				string strMarker = Path.Combine(m_strDir, "started.txt");
				File.WriteAllText(Path.Combine(m_strDir, "run.sh"), "#!/bin/sh\necho started > '" + strMarker + "'\n");
				// Mode 755 is read as octal, which is 493 in decimal: the owner may write, and
				// everyone may read and run the script.
				chmod(Path.Combine(m_strDir, "run.sh"), Convert.ToUInt32("755", 8));
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg", "run.sh" });

				Select("run.sh");
				Click("tsbFileActionOpenFile");

				// The started process runs apart from the test, so the test waits for the file it
				// writes.
				Until(() => File.Exists(strMarker));
				Assert.True(File.Exists(strMarker));
			});
		}

		[Fact]
		public void ManualRename_InTheGrid_RenamesOnDisk()
		{
			Run(() =>
			{
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg" });

				Select("a.txt");
				Click("tsbFileActionRename");
				// The rename command opens an editor on the selected cell; EndEdit commits the
				// typed name and renames the file on disk.
				Grid.EditingControl.Text = "renamed.txt";
				Grid.EndEdit();

				Assert.True(File.Exists(Path.Combine(m_strDir, "renamed.txt")));
				Assert.False(File.Exists(Path.Combine(m_strDir, "a.txt")));
				Shows(new[] { "bb.jpg", "renamed.txt" });
			});
		}

		[Fact]
		public void Delete_SendsTheSelectedFileToTheRecycleBin()
		{
			Run(() =>
			{
				string strTrash = Path.Combine(m_strDir, "xdg");
				string strOld = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
				// The freedesktop trash lives in $XDG_DATA_HOME/Trash, so here it is inside the
				// test folder, and the variable is put back in finally.
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", strTrash);
				try
				{
					Open(m_strDir);
					Shows(new[] { "a.txt", "bb.jpg" });

					Select("bb.jpg");
					Click("tsbFileActionDelete");

					Shows(new[] { "a.txt" });
					Assert.False(File.Exists(Path.Combine(m_strDir, "bb.jpg")));
					// The trashed copy keeps its name and content under Trash/files.
					Assert.Equal("bb.jpg", File.ReadAllText(Path.Combine(strTrash, "Trash", "files", "bb.jpg")));
				}
				finally
				{
					Environment.SetEnvironmentVariable("XDG_DATA_HOME", strOld);
				}
			});
		}

		[Fact]
		public void DroppingAFolder_OpensIt()
		{
			Run(() =>
			{
				string strSub = Path.Combine(m_strDir, "sub");
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg" });
				DataObject doDrop = new DataObject(DataFormats.FileDrop, new[] { strSub });

				DragEventArgs deaEnter = new DragEventArgs(doDrop, 0, 10, 10, DragDropEffects.All, DragDropEffects.None);
				// The effect that OnDragEnter sets on deaEnter is checked afterwards; Copy means
				// the window accepts a dropped folder.
				Raise(Grid, "OnDragEnter", deaEnter);
				Raise(Grid, "OnDragDrop", new DragEventArgs(doDrop, 0, 10, 10, DragDropEffects.All, DragDropEffects.Copy));

				Assert.Equal(DragDropEffects.Copy, deaEnter.Effect);
				Assert.True(m_frmMain.IsCurrentLocation(strSub));
				Shows(new[] { "c.txt" });
			});
		}

		[Fact]
		public void F5_RefreshesTheList()
		{
			Run(() =>
			{
				Open(m_strDir);
				Shows(new[] { "a.txt", "bb.jpg" });
				File.WriteAllText(Path.Combine(m_strDir, "new.txt"), "new");

				// F5 rescans the folder, so a file written after the first scan appears in the
				// list.
				Raise(m_frmMain, "OnKeyDown", new KeyEventArgs(Keys.F5));

				Shows(new[] { "a.txt", "bb.jpg", "new.txt" });
			});
		}
	}
}
