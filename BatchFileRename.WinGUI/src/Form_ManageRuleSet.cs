/*
 * Shows the rule sets as RuleSetEntry items read from the rule set folder. Mode, set before
 * ShowDialog, is read once in OnLoad to choose the title and which buttons show. In save mode Save
 * only builds FileName from the typed name and closes with OK; writing the set is left to the
 * caller. In manage mode Rename and Delete act on disk at once and then read the folder again, so
 * the list always mirrors it. UpdateButtons runs after every relist, selection change and name
 * change.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GalroRo.Interior.Logging;
using BatchFileRename.WinGUI.Events;

namespace GalroRo.BatchFileRename.WinGUI
{
    /// <summary>
    /// Lists the rule sets kept in the rule set folder. RuleSetSave asks for the name to save the
    /// current set under (FileName); RulesManage renames and deletes the saved sets.
    /// </summary>
    public class Form_ManageRuleSet : Form
    {
        /// <summary>
        /// What the dialog is shown for.
        /// </summary>
        public enum FormMode
        {
            RulesManage,
            RuleSetSave
        }

        private const string RULESET_EXTENSION = ".ruleset";

        /// <summary>
        /// Defaults to managing when the caller sets no mode.
        /// </summary>
        private FormMode m_fmMode = FormMode.RulesManage;
        /// <summary>
        /// Stays empty unless Save is clicked, so a cancelled save leaves no path.
        /// </summary>
        private string m_strFileName = string.Empty;

        private ListBox lstRuleSets = new ListBox();
        private TextBox txtName = new TextBox();
        private Button btnOK = new Button();
        private Button btnRename = new Button();
        private Button btnDelete = new Button();
        private Button btnCancel = new Button();
        private Button btnHelp = new Button();

        public event HelpRequiredEventHandler<string> HelpRequired;

        public Form_ManageRuleSet()
        {
            ClientSize = new Size(360, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            lstRuleSets.Name = "lstRuleSets";
            lstRuleSets.SetBounds(8, 8, 256, 244);
            // Items sort by their ToString, the name without extension.
            lstRuleSets.Sorted = true;
            lstRuleSets.SelectedIndexChanged += new EventHandler(lstRuleSets_SelectedIndexChanged);

            txtName.Name = "txtName";
            txtName.SetBounds(8, 264, 256, 24);
            txtName.TextChanged += new EventHandler(txtName_TextChanged);

            // Save and Rename share the same spot; OnLoad shows only one of them for the mode.
            AddButton(btnOK, "btnOK", "Save", 8);
            AddButton(btnRename, "btnRename", "Rename", 8);
            AddButton(btnDelete, "btnDelete", "Delete", 40);
            AddButton(btnCancel, "btnCancel", "Cancel", 72);
            AddButton(btnHelp, "btnHelp", "Help", 228);

            btnOK.Click += new EventHandler(btnOK_Click);
            btnRename.Click += new EventHandler(btnRename_Click);
            btnDelete.Click += new EventHandler(btnDelete_Click);
            // Cancel, or Close in manage mode, ends the dialog with Cancel and leaves FileName
            // unchanged.
            btnCancel.DialogResult = DialogResult.Cancel;
            btnHelp.Click += new EventHandler(btnHelp_Click);
            CancelButton = btnCancel;

            Controls.Add(lstRuleSets);
            Controls.Add(txtName);
        }

        /// <summary>
        /// Set before ShowDialog.
        /// </summary>
        public FormMode Mode
        {
            get { return m_fmMode; }
            set { m_fmMode = value; }
        }

        /// <summary>
        /// The full path to save the set to, once RuleSetSave returns OK.
        /// </summary>
        public string FileName
        {
            get { return m_strFileName; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The mode is read only here, so setting Mode after the form has loaded changes
            // nothing on screen.
            bool bSave = (m_fmMode == FormMode.RuleSetSave);

            Text = bSave ? "Save Rule Set" : "Manage Rule Sets";
            btnOK.Visible = bSave;
            btnRename.Visible = !bSave;
            btnDelete.Visible = !bSave;
            btnCancel.Text = bSave ? "Cancel" : "Close";
            // In manage mode Enter is not tied to any button, so it never renames or deletes.
            AcceptButton = bSave ? btnOK : null;

            RuleSets_List();
            base.OnLoad(e);
        }

        private void AddButton(Button btnAdd, string strName, string strText, int intTop)
        {
            btnAdd.Name = strName;
            btnAdd.Text = strText;
            btnAdd.SetBounds(276, intTop, 76, 26);
            Controls.Add(btnAdd);
        }

        /// <summary>
        /// Every file in the rule set folder is a set, named without its extension, as the open
        /// menu lists them.
        /// </summary>
        private void RuleSets_List()
        {
            string strRoot = ExecutionContext.Current.RuleSetPath;

            // Remakes the folder if it has gone, since GetFiles throws on a missing folder; it
            // does nothing when the folder exists.
            Directory.CreateDirectory(strRoot);
            lstRuleSets.Items.Clear();
            // Files of any extension are listed, not only .ruleset ones.
            foreach (string strFile in Directory.GetFiles(strRoot))
            {
                lstRuleSets.Items.Add(new RuleSetEntry(strFile));
            }

            UpdateButtons();
        }

        private void UpdateButtons()
        {
            string strName = txtName.Text.Trim();
            // Example: "a/b" holds '/', so Save and Rename are off; a blank or all-space name
            // turns them off too.
            bool bValidName = strName.Length > 0 && strName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;

            btnOK.Enabled = bValidName;
            // Rename needs both a valid new name and a selected set; Delete needs only the
            // selection and ignores the text.
            btnRename.Enabled = bValidName && lstRuleSets.SelectedItem != null;
            btnDelete.Enabled = lstRuleSets.SelectedItem != null;
        }

        private void lstRuleSets_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a set copies its name into the box, so in save mode picking one gives that
            // set's path as FileName.
            if (lstRuleSets.SelectedItem != null)
                txtName.Text = lstRuleSets.SelectedItem.ToString();

            UpdateButtons();
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Example: " Photos " becomes Photos.ruleset inside the rule set folder.
            m_strFileName = Path.Combine(ExecutionContext.Current.RuleSetPath, txtName.Text.Trim() + RULESET_EXTENSION);

            // Setting DialogResult on the modal form closes it with OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The set keeps its extension; a name already taken is refused by the file system.
        /// </summary>
        private void btnRename_Click(object sender, EventArgs e)
        {
            // The cast holds because Rename is enabled only while an item is selected.
            string strOld = ((RuleSetEntry)lstRuleSets.SelectedItem).FileName;

            try
            {
                // Example: ...\Old.ruleset with the name New moves to ...\New.ruleset in the same
                // folder.
                File.Move(strOld, Path.Combine(Path.GetDirectoryName(strOld), txtName.Text.Trim() + Path.GetExtension(strOld)));
            }
            catch (Exception ex)
            {
                Logging.WriteError("Renaming rule set", ex);
                MessageBox.Show(this, "The rule set could not be renamed for the following reason:\n\n" + ex.Message,
                    "Rename Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The folder is read again on success and on failure, which also clears the selection
            // and the buttons that depend on it.
            RuleSets_List();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // File.Delete raises no error for a file that is already gone.
                File.Delete(((RuleSetEntry)lstRuleSets.SelectedItem).FileName);
            }
            catch (Exception ex)
            {
                Logging.WriteError("Deleting rule set", ex);
                MessageBox.Show(this, "The rule set could not be deleted for the following reason:\n\n" + ex.Message,
                    "Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            RuleSets_List();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (HelpRequired != null)
                HelpRequired(this, new HelpRequiredEventArgs<string>("207"));
        }

        /// <summary>
        /// A listed set: shows its name, holds its path.
        /// </summary>
        private class RuleSetEntry
        {
            /// <summary>
            /// The full path as returned by Directory.GetFiles.
            /// </summary>
            public readonly string FileName;

            public RuleSetEntry(string strFileName)
            {
                FileName = strFileName;
            }

            public override string ToString()
            {
                // Example: "Photos.ruleset" shows as "Photos", and "a.b.ruleset" as "a.b".
                return Path.GetFileNameWithoutExtension(FileName);
            }
        }
    }
}
