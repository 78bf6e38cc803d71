/*
 * Checks every rule editor in the main window's rule panel against the same small folder. The
 * constructor fills the folder with a text file that has a fixed modification time, a file named
 * as a date and a blank JPEG, then opens the window and waits until the first scan has given
 * pic.jpg a new name. The theory adds one rule from the menu, sets one labelled control in that
 * rule's editor and waits for a given file's new name. A second test checks that selecting a rule
 * and filling its editor never raises RuleChanged. Dispose saves the rule set and closes the
 * window, so closing asks nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.WinGUI;
using GalroRo.BatchFileRename.WinGUI.RuleGUI;
using Xunit;

namespace BatchFileRename.Tests.GUI
{
	/// <summary>
	/// 009 rule editors: a rule added from the main window's menu is selected, its editor shows in
	/// the rule panel, and a setting changed there renames the files in the list.
	/// </summary>
	[Collection("Process")]
	public class RuleEditorTests : IDisposable
	{
		/// <summary>
		/// Menu items that add a rule, 14 in all, one for each editor type in the theory's data.
		/// </summary>
		private static readonly string[] s_astrAddRule = { "tsmiRuleTtextAdd", "tsmiRuleAddSpace", "tsmiRulePathNameAdd", "tsmiRuleAddNumbers", "tsmiRuleDateTimeAdd", "tsmiRuleAddImageTag", "tsmiRuleRemoveSpace", "tsmiRuleTextRemove", "tsmiRuleRemoveNumbers", "tsmiRuleReplaceText", "tsmiRuleNumbersReplace", "tsmiRuleDateTimeReplace", "tsmiRuleChangeCase", "tsmiRuleSplitName" };

		private readonly ProcessFixture.TestContext m_ecContext;
		/// <summary>
		/// A short random name keeps folders apart; PathNameAdd expects this folder's name in its
		/// result.
		/// </summary>
		private readonly string m_strDir = Path.Combine(ProcessFixture.Root, "Folder-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		private readonly Form_Main m_frmMain;

		public RuleEditorTests(ProcessFixture pfProcess)
		{
			m_ecContext = (ProcessFixture.TestContext)pfProcess.Context;
			Directory.CreateDirectory(m_strDir);
			File.WriteAllText(Path.Combine(m_strDir, "Ab-cd 12.txt"), "text");
			// Fixed timestamp 2001-02-03 04:05:06, which the DateTimeAdd case expects to see in
			// the new name.
			File.SetLastWriteTime(Path.Combine(m_strDir, "Ab-cd 12.txt"), new DateTime(2001, 2, 3, 4, 5, 6));
			File.WriteAllText(Path.Combine(m_strDir, "2001-02-03.txt"), "text");
			using (Bitmap bmpPicture = new Bitmap(3, 2))
				bmpPicture.Save(Path.Combine(m_strDir, "pic.jpg"), ImageFormat.Jpeg);
			m_frmMain = m_ecContext.OpenMain(m_strDir);
			// A row for pic.jpg with a non-null new name means the first scan has finished.
			MainWindowTests.Until(() => NewName("pic.jpg") != null);
		}

		public void Dispose()
		{
			// saved, so closing asks nothing
			Files.RuleSet.Save(m_strDir + ".ruleset");
			m_frmMain.Close();
		}

		private T Get<T>(string strField)
		{
			return (T)typeof(Form_Main).GetField(strField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_frmMain);
		}

		private FileSet Files { get { return Get<FileSet>("m_fsCurrentFiles"); } }
		/// <summary>
		/// The editor of the selected rule is the first control in the second panel of the rule
		/// splitter.
		/// </summary>
		private Control Editor { get { return Get<SplitContainer>("scRules").Panel2.Controls[0]; } }

		private string NewName(string strFile)
		{
			DataGridViewRow dgvrFile = Get<DataGridView>("dgvFiles").Rows.Cast<DataGridViewRow>().FirstOrDefault(dgvr => (string)dgvr.Cells["dgvcOldFileName"].Value == strFile);
			// Null when the file has no row, which lets the waits poll before the scan has listed
			// it.
			return dgvrFile == null ? null : (string)dgvrFile.Cells["dgchNewFileName"].Value;
		}

		/// <summary>The JPEG has no EXIF data, so its width tag reads as missing ("$$$").</summary>
		[Theory]
		[InlineData(typeof(RuleGUI_TextAdd), "tsmiRuleTtextAdd", "Text", "X ", "Ab-cd 12.txt", "X Ab-cd 12.txt")]
		[InlineData(typeof(RuleGUI_SpaceAdd), "tsmiRuleAddSpace", "Placement", "After", "Ab-cd 12.txt", "A b-cd 12.txt")]
		[InlineData(typeof(RuleGUI_PathNameAdd), "tsmiRulePathNameAdd", "Position", "AddEnd", "Ab-cd 12.txt", "Ab-cd 12 - {0}.txt")]
		[InlineData(typeof(RuleGUI_NumbersAdd), "tsmiRuleAddNumbers", "Start", "5", "Ab-cd 12.txt", "06 - Ab-cd 12.txt")]
		[InlineData(typeof(RuleGUI_DateTimeAdd), "tsmiRuleDateTimeAdd", "Format", "Custom", "Ab-cd 12.txt", "2001-02-03 04.05.06 - Ab-cd 12.txt")]
		[InlineData(typeof(RuleGUI_FileTagAdd), "tsmiRuleAddImageTag", "Tag", "Width", "pic.jpg", "$$$ - pic.jpg")]
		[InlineData(typeof(RuleGUI_SpaceRemove), "tsmiRuleRemoveSpace", "Collapse to", "_", "Ab-cd 12.txt", "Ab-cd_12.txt")]
		[InlineData(typeof(RuleGUI_TextRemove), "tsmiRuleTextRemove", "Letters", "2", "Ab-cd 12.txt", "-cd 12.txt")]
		[InlineData(typeof(RuleGUI_NumbersRemove), "tsmiRuleRemoveNumbers", "Remove end", "False", "Ab-cd 12.txt", "Ab-cd 12.txt")]
		[InlineData(typeof(RuleGUI_TextReplace), "tsmiRuleReplaceText", "Search for", "cd", "Ab-cd 12.txt", "Ab-[#--#] 12.txt")]
		[InlineData(typeof(RuleGUI_NumbersReplace), "tsmiRuleNumbersReplace", "Digits", "4", "Ab-cd 12.txt", "Ab-cd 0012.txt")]
		[InlineData(typeof(RuleGUI_DateTimeReplace), "tsmiRuleDateTimeReplace", "Format", "Sortable", "2001-02-03.txt", "2001-02-03 00.00.00.txt")]
		[InlineData(typeof(RuleGUI_ChangeCase), "tsmiRuleChangeCase", "New case", "Upper", "Ab-cd 12.txt", "AB-CD 12.txt")]
		[InlineData(typeof(RuleGUI_ChangeCase), "tsmiRuleChangeCase", "Applies to", "Extension", "Ab-cd 12.txt", "Ab-cd 12.Txt")]
		[InlineData(typeof(RuleGUI_SplitName), "tsmiRuleSplitName", "Action", "Delete", "Ab-cd 12.txt", "cd 12.txt")]
		public void Editor_SettingChangesTheNewNames(Type tEditor, string strAddRule, string strSetting, string strValue, string strFile, string strNew)
		{
			// The {0} in an expected name becomes the folder's name: "Ab-cd 12 - {0}.txt" becomes,
			// say, "Ab-cd 12 - Folder-1a2b3c4d.txt".
			strNew = string.Format(strNew, Path.GetFileName(m_strDir));
			Get<ToolStripMenuItem>(strAddRule).PerformClick();
			Assert.IsType(tEditor, Editor);
			// The new name must differ before the change, so a later match is caused by the
			// setting alone.
			Assert.NotEqual(strNew, NewName(strFile));

			// the control in the row the setting's label heads
			TableLayoutPanel tlpSettings = Editor.Controls.OfType<TableLayoutPanel>().Single();
			// The control is taken as the one right after its label in the table's control order.
			// For example, TextRemove with Letters set to 2 turns "Ab-cd 12.txt" into "-cd
			// 12.txt".
			Control ctlSetting = tlpSettings.Controls[tlpSettings.Controls.IndexOf(tlpSettings.Controls.OfType<Label>().Single(lbl => lbl.Text == strSetting)) + 1];
			if (ctlSetting is ComboBox cboSetting)
				cboSetting.SelectedItem = cboSetting.Items.Cast<object>().Single(objItem => cboSetting.GetItemText(objItem) == strValue);
			else if (ctlSetting is CheckBox chkSetting)
				chkSetting.Checked = bool.Parse(strValue);
			else if (ctlSetting is NumericUpDown nudSetting)
				nudSetting.Value = decimal.Parse(strValue);
			else
				ctlSetting.Text = strValue;

			// New names are worked out in the background, so the test waits for them before the
			// final assert.
			MainWindowTests.Until(() => NewName(strFile) == strNew);
			Assert.Equal(strNew, NewName(strFile));
		}

		/// <summary>Showing a rule fills the editor's controls; none of that may reach the rule (the
		/// sort keys and the time span are filled one control at a time).</summary>
		[Fact]
		public void Editor_ConnectingLeavesTheRuleUnchanged()
		{
			int nChanged = 0;
			foreach (string strAddRule in s_astrAddRule)
				Get<ToolStripMenuItem>(strAddRule).PerformClick();
			// The handler is attached after all rules are added, so only changes made while
			// editors are being shown are counted.
			Files.RuleSet.Rules.RuleChanged += (s, e) => nChanged++;

			ListView lvRules = Get<ListView>("lvRules");
			foreach (ListViewItem lviRule in lvRules.Items)
			{
				// The selection is cleared first, so exactly one rule is selected and its own
				// editor is shown.
				lvRules.SelectedItems.Clear();
				lviRule.Selected = true;
				// An editor type is named after its rule: a rule of type Rule_X is shown by
				// RuleGUI_X.
				Assert.Equal("RuleGUI_" + lviRule.Tag.GetType().Name.Substring("Rule_".Length), Editor.GetType().Name);
			}

			Assert.Equal(0, nChanged);
		}
	}
}
