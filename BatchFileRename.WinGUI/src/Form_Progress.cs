/*
 * Runs the rename and polls it until it ends. The caller sets FileSet and RenameJobs, then shows
 * the form; OnShown starts the rename and gets an IMonitored handle, then starts a 100 ms timer.
 * Each tick on the UI thread copies the handle's message and position into the labels and bar, and
 * once the handle stops executing the timer stops and the form closes. Cancel only asks the rename
 * to abandon, leaving the close to the next tick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Job;
using GalroRo.Interior.Threading.Managment;
using BatchFileRename.WinGUI.Events;

namespace GalroRo.BatchFileRename.WinGUI
{
    /// <summary>
    /// Runs the rename of the jobs on the file set's background thread and shows its progress,
    /// closing when the rename ends; Cancel abandons the jobs not yet done.
    /// </summary>
    public class Form_Progress : Form
    {
        private FileSet m_fsFiles;
        private RenameJobCollection m_rjcJobs;
        private IMonitored m_imRename;

        private Label lblStatus = new Label();
        private ProgressBar pbProgress = new ProgressBar();
        private Label lblCount = new Label();
        private Button btnCancel = new Button();
        private Button btnHelp = new Button();
        private Timer timTick = new Timer();

        public event HelpRequiredEventHandler<string> HelpRequired;

        public Form_Progress()
        {
            Text = "Renaming Files";
            ClientSize = new Size(360, 112);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // With no control box the title bar has no close button.
            ControlBox = false;
            ShowInTaskbar = false;

            lblStatus.SetBounds(8, 8, 344, 18);
            pbProgress.SetBounds(8, 30, 344, 22);
            lblCount.SetBounds(8, 56, 344, 18);

            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.SetBounds(196, 80, 76, 26);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            btnHelp.Text = "Help";
            btnHelp.SetBounds(276, 80, 76, 26);
            btnHelp.Click += new EventHandler(btnHelp_Click);
            // Cancel has no DialogResult, so clicking it or pressing Escape does not close the
            // form by itself.
            CancelButton = btnCancel;

            // Ten updates a second.
            timTick.Interval = 100;
            timTick.Tick += new EventHandler(timTick_Tick);

            Controls.AddRange(new Control[] { lblStatus, pbProgress, lblCount, btnCancel, btnHelp });
        }

        public FileSet FileSet
        {
            get { return m_fsFiles; }
            set { m_fsFiles = value; }
        }

        /// <summary>
        /// The jobs renamed once the form is shown.
        /// </summary>
        public RenameJobCollection RenameJobs
        {
            get { return m_rjcJobs; }
            set { m_rjcJobs = value; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Started after base.OnShown so the form is on screen first; FileSet and RenameJobs
            // must be set by then.
            m_imRename = m_fsFiles.StartRename(m_rjcJobs, false);
            timTick.Start();
        }

        /// <summary>
        /// The timer is not in Controls, so it is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timTick.Dispose();

            base.Dispose(disposing);
        }

        private void timTick_Tick(object sender, EventArgs e)
        {
            // A null handle, which happens only if StartRename returns null, closes the form at
            // once, as does a finished or abandoned rename.
            if (m_imRename == null || !m_imRename.IsExecuting())
            {
                timTick.Stop();
                Close();
                return;
            }

            lblStatus.Text = m_imRename.Message;
            // While the size is not yet known (zero or less) only the message is updated.
            if (m_imRename.TaskSize > 0)
            {
                pbProgress.Maximum = m_imRename.TaskSize;
                // Maximum is set before Value, and Value is capped at the size, since ProgressBar
                // throws for a value above Maximum; example: position 12 of 10 shows a full bar
                // and "12 of 10".
                pbProgress.Value = Math.Min(m_imRename.TaskPosition, m_imRename.TaskSize);
                lblCount.Text = m_imRename.TaskPosition + " of " + m_imRename.TaskSize;
            }
        }

        /// <summary>
        /// The form closes on a later tick, once the rename has stopped.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Disabled so Abandon is asked for only once.
            btnCancel.Enabled = false;

            if (m_imRename != null)
                m_imRename.Abandon();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (HelpRequired != null)
                HelpRequired(this, new HelpRequiredEventArgs<string>("206"));
        }
    }
}
