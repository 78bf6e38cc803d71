/*
 * A modal dialog that gathers a batch name, a target folder and two options for a command line
 * export. The caller sets the properties, calls ShowDialog and, on OK, reads them back and writes
 * the files itself. Both text boxes feed Input_Changed, which turns Export on only while the
 * trimmed name is a legal file name and the folder box is not blank. Browse fills the folder box
 * through the Directory setter, so the result is checked the same way, and Help only raises
 * HelpRequired with this form as sender.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BatchFileRename.WinGUI.Events;

namespace GalroRo.BatchFileRename.WinGUI
{
    /// <summary>
    /// Asks where and how to export the current rules as a command line batch; the caller does
    /// the export when it returns OK.
    /// </summary>
    public class Form_ExportCommand : Form
    {
        private TextBox txtBatchName = new TextBox();
        private TextBox txtDirectory = new TextBox();
        private Button btnBrowse = new Button();
        private CheckBox cbCreateSubDir = new CheckBox();
        private CheckBox cbRollback = new CheckBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();
        private Button btnHelp = new Button();

        /// <summary>
        /// Raised by Help with a fixed key; with no subscriber the Help button does nothing.
        /// </summary>
        public event HelpRequiredEventHandler<string> HelpRequired;

        public Form_ExportCommand()
        {
            Text = "Export Command Line";
            ClientSize = new Size(400, 176);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            Controls.Add(new Label { Text = "Batch name:", Bounds = new Rectangle(8, 11, 80, 18) });
            txtBatchName.Name = "txtBatchName";
            txtBatchName.SetBounds(92, 8, 300, 24);
            // Export is worked out again only when a box's text changes, whether typed or set
            // through BatchName or Directory.
            txtBatchName.TextChanged += new EventHandler(Input_Changed);

            Controls.Add(new Label { Text = "Directory:", Bounds = new Rectangle(8, 43, 80, 18) });
            txtDirectory.Name = "txtDirectory";
            txtDirectory.SetBounds(92, 40, 268, 24);
            txtDirectory.TextChanged += new EventHandler(Input_Changed);
            btnBrowse.Text = "...";
            btnBrowse.SetBounds(364, 39, 28, 24);
            btnBrowse.Click += new EventHandler(btnBrowse_Click);

            cbCreateSubDir.Name = "cbCreateSubDir";
            cbCreateSubDir.Text = "Put the files in a sub-folder named after the batch";
            cbCreateSubDir.SetBounds(92, 72, 300, 20);
            cbRollback.Name = "cbRollback";
            cbRollback.Text = "Roll back all renames if one fails";
            cbRollback.SetBounds(92, 96, 300, 20);

            btnOK.Name = "btnOK";
            btnOK.Text = "Export";
            // A DialogResult on the button closes the modal form with OK when clicked, so no click
            // handler is needed.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(156, 140, 76, 26);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(236, 140, 76, 26);
            btnHelp.Text = "Help";
            btnHelp.SetBounds(316, 140, 76, 26);
            btnHelp.Click += new EventHandler(btnHelp_Click);
            // Enter acts as Export and Escape as Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { txtBatchName, txtDirectory, btnBrowse, cbCreateSubDir, cbRollback, btnOK, btnCancel, btnHelp });
        }

        /// <summary>
        /// The name of the batch file and rule set written.
        /// </summary>
        public string BatchName
        {
            // Spaces at either end are dropped, so " Photos " gives "Photos"; the same trimmed
            // value is what Input_Changed checks.
            get { return txtBatchName.Text.Trim(); }
            set { txtBatchName.Text = value; }
        }

        /// <summary>
        /// The folder the batch is written to.
        /// </summary>
        public string Directory
        {
            get { return txtDirectory.Text.Trim(); }
            set { txtDirectory.Text = value; }
        }

        public bool CreateSubDir
        {
            get { return cbCreateSubDir.Checked; }
            set { cbCreateSubDir.Checked = value; }
        }

        public bool Rollback
        {
            get { return cbRollback.Checked; }
            set { cbRollback.Checked = value; }
        }

        /// <summary>
        /// The batch name becomes file names, so it must be one.
        /// </summary>
        private void Input_Changed(object sender, EventArgs e)
        {
            // Example: "a:b" holds ':', which is not allowed in a file name, so Export stays off.
            // The folder is only checked for being non-blank, not for existing.
            btnOK.Enabled = BatchName.Length > 0 && BatchName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && Directory.Length > 0;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbdDirectory = new FolderBrowserDialog())
            {
                // The browser opens at the typed folder; on Cancel the box keeps its text, and an
                // OK goes through the setter and so through Input_Changed.
                fbdDirectory.SelectedPath = Directory;

                if (fbdDirectory.ShowDialog(this) == DialogResult.OK)
                    Directory = fbdDirectory.SelectedPath;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (HelpRequired != null)
                HelpRequired(this, new HelpRequiredEventArgs<string>("208"));
        }
    }
}
