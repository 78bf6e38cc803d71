using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GalroRo.Interior.Threading.Managment;
using GalroRo.Interior.Forms.Controls;

namespace GalroRo.Interior.Forms.Dialogs
{
	/// <summary>
	/// A form that is used to display the progress of a job.
	/// </summary>
	public class TaskProgress_Form : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar pbProgress;
		private System.Windows.Forms.Label lblCount;
		private System.Windows.Forms.Timer timTick;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblStartTime;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblElapsed;
		private LoadingCircle loadingCircle;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The job being monitored.
		/// </summary>
		private IMonitored m_jobWatch = null;

		/// <summary>
		/// The time the form was created.
		/// </summary>
		private DateTime dtStart = DateTime.Now;

		/// <summary>
		/// A systenm text builder to save on memory allocations over time.
		/// </summary>
		StringBuilder sbOutput = new StringBuilder();

		/// <summary>
		/// How often the form updates the job status.
		/// </summary>
		int nUpdateFrequency = 1;

		/// <summary>
		/// The date and time of the last progress update.
		/// </summary>
		DateTime dtLastUpdate = DateTime.Now;

		/// <summary>
		/// Initializes a new instance of the TaskProgress_Form class.  The form is used internally only.
		/// </summary>
		internal TaskProgress_Form(IMonitored jobWatch)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The Load handler and every timer tick call into this object, so it must not be null.
			m_jobWatch = jobWatch;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnCancel = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(components);
			this.lblStatus = new System.Windows.Forms.Label();
			this.pbProgress = new System.Windows.Forms.ProgressBar();
			this.lblCount = new System.Windows.Forms.Label();
			this.timTick = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblStartTime = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblElapsed = new System.Windows.Forms.Label();
			this.loadingCircle = new GalroRo.Interior.Forms.Controls.LoadingCircle();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(312, 92);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblStatus
			// 
			this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblStatus.Location = new System.Drawing.Point(72, 8);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(320, 36);
			this.lblStatus.TabIndex = 1;
			// 
			// pbProgress
			// 
			this.pbProgress.Location = new System.Drawing.Point(72, 48);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(320, 24);
			this.pbProgress.TabIndex = 2;
			this.pbProgress.Visible = false;
			// 
			// lblCount
			// 
			this.lblCount.Location = new System.Drawing.Point(76, 76);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new System.Drawing.Size(132, 16);
			this.lblCount.TabIndex = 3;
			this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// timTick
			// 
			this.timTick.Enabled = true;
			this.timTick.Tick += new System.EventHandler(this.timTick_Tick);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Status:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(4, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(68, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Progress:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(4, 100);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(68, 16);
			this.label3.TabIndex = 6;
			this.label3.Text = "Start Time:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblStartTime
			// 
			this.lblStartTime.Location = new System.Drawing.Point(76, 100);
			this.lblStartTime.Name = "lblStartTime";
			this.lblStartTime.Size = new System.Drawing.Size(60, 16);
			this.lblStartTime.TabIndex = 7;
			this.lblStartTime.Text = "00:00:00";
			this.lblStartTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(144, 100);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(68, 16);
			this.label4.TabIndex = 8;
			this.label4.Text = "Elapsed:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblElapsed
			// 
			this.lblElapsed.Location = new System.Drawing.Point(216, 100);
			this.lblElapsed.Name = "lblElapsed";
			this.lblElapsed.Size = new System.Drawing.Size(40, 16);
			this.lblElapsed.TabIndex = 9;
			this.lblElapsed.Text = "00:00";
			this.lblElapsed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// loadingCircle
			// 
			this.loadingCircle.Active = false;
			this.loadingCircle.Color = System.Drawing.Color.LimeGreen;
			this.loadingCircle.InnerCircleRadius = 10;
			this.loadingCircle.Location = new System.Drawing.Point(72, 48);
			this.loadingCircle.Name = "loadingCircle";
			this.loadingCircle.NumberSpoke = 12;
			this.loadingCircle.OuterCircleRadius = 20;
			this.loadingCircle.RotationSpeed = 100;
			this.loadingCircle.Size = new System.Drawing.Size(320, 44);
			this.loadingCircle.SpokeThickness = 4;
			this.loadingCircle.TabIndex = 10;
			this.loadingCircle.Text = "loadingCircle";
			this.loadingCircle.Visible = false;
			// 
			// TaskProgress_Form
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(398, 123);
			this.ControlBox = false;
			this.Controls.Add(this.loadingCircle);
			this.Controls.Add(this.lblElapsed);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblStartTime);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblCount);
			this.Controls.Add(this.pbProgress);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TaskProgress_Form";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Title";
			this.Load += new System.EventHandler(this.JobProgress_Form_Load);
			this.Closed += new System.EventHandler(this.JobProgress_Form_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.JobProgress_Form_Closing);
			this.ResumeLayout(false);

		}
		#endregion		

		/// <summary>
		/// The form loads, update the controls with the job information.
		/// </summary>
		private void JobProgress_Form_Load(object sender, System.EventArgs e)
		{	
			// Show the start time
			lblStartTime.Text = dtStart.ToString("hh:mm:ss");

			// If the job is not executing for the first time, 
			// close the form.

			if (!m_jobWatch.IsExecuting()) Close();
		}

		/// <summary>
		/// The form is closing, ensure the control states are set back.
		/// </summary>
		private void JobProgress_Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Reset control states
			btnCancel.Enabled		= true;
			// This undoes the wait cursor set by the cancel button.
			this.Cursor				= Cursors.Default;
		}

		/// <summary>
		/// The form is closed.
		/// </summary>
		private void JobProgress_Form_Closed(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// A tick on the timer, update the elapsed time.
		/// </summary>
		private void timTick_Tick(object sender, System.EventArgs e)
		{
			// Get the time difference between now and the start time
			TimeSpan tsDiff = (DateTime.Now - dtStart);
			// Minutes and Seconds are components, not totals, so the display wraps each hour. An
			// elapsed time of 1:05:07 shows "05:07".
			lblElapsed.Text = String.Format("{0:00}:{1:00}", tsDiff.Minutes, tsDiff.Seconds);

			// Update the labels with the job message, if the job is not executing,
			// close the form.

			if (!m_jobWatch.IsExecuting())  Close();
			else UpdateProgress();
		}

		/// <summary>
		/// The user hits the cancel button.  Abandon the current job.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Disable the button, abandon the job.

			btnCancel.Enabled = false;
			// The wait cursor stays until the form closes. The job is abandoned here, but the form
			// only closes on a later tick once IsExecuting returns false.
			this.Cursor = Cursors.WaitCursor;

			m_jobWatch.Abandon();
		}

		/// <summary>
		/// The frequency that this form will update the job status.
		/// </summary>
		internal int _UpdateFrequency
		{
			set
			{
				// Save the update frequency.

				nUpdateFrequency = value;
			}
		}

		/// <summary>
		/// Updates the progress of the job.
		/// </summary>
		private void UpdateProgress()
		{
			// The bar is only used when both the position and the size are positive. Otherwise the
			// spinner is shown, including before any progress.
			bool bIsProgress = false;

			// Only show a count once the job has made some progress.

			if (m_jobWatch.TaskPosition > 0)
			{
				// Show the amount of the task completed

				sbOutput.Length = 0;
				// Setting Length to 0 above clears the reused builder before each message.
				sbOutput.Append(m_jobWatch.TaskPosition.ToString());

				// If the system knows how far the job has progressed, show that information

				if (m_jobWatch.TaskSize > 0)
				{
					// Set the progress bar to the position out of the task size

					pbProgress.Minimum			= 0;
					// Maximum must be set before Value, because ProgressBar rejects a Value
					// outside Minimum..Maximum. A position larger than the size still throws.
					pbProgress.Maximum			= m_jobWatch.TaskSize;
					pbProgress.Value			= m_jobWatch.TaskPosition;

					sbOutput.Append(" of ");
					sbOutput.Append(m_jobWatch.TaskSize.ToString());

					bIsProgress = true;
				} 
				else 
				{
					// Show that the task is unknown

					sbOutput.Append(" of ???");
				}

				// Show the progess message

				lblCount.Text = sbOutput.ToString();
			}

			if (bIsProgress) 
			{
				// The bar and the spinner share the same location, so exactly one of them is made
				// visible.
				pbProgress.Visible = true;
				loadingCircle.Visible = false;
			}
			else 
			{
				pbProgress.Visible = false;
				loadingCircle.Visible = true;

				// Show the loading cicle
				// It self starting
				loadingCircle.Active = true;
			}

			// Show the job status message

			lblStatus.Text = m_jobWatch.Message;
			dtLastUpdate = DateTime.Now;
		}
	}
}
