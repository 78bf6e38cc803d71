/*
 * Edits a TimeSpan as four spinners for days, hours, minutes and seconds, and rebuilds the value
 * from them on every read. Setting Value pushes each component into its spinner, and every spinner
 * change is forwarded as this control's single ValueChanged event.
 */
namespace GalroRo.Interior.Forms.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    ///  Provides an editor for a TimeSpan value, split into days, hours, minutes
    ///  and seconds.
    /// </summary>
    public class TimeSpanEditor : UserControl
    {
        private NumericUpDown nudMinutes;
        private NumericUpDown nudSeconds;
        private Label label3;
        private NumericUpDown numHours;
        private NumericUpDown nudDays;
        private Label label2;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  The event (necessary for any control over a data control) that detects
        ///  edits.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        ///  .ctor
        /// </summary>
        public TimeSpanEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        ///  Get or set the TimeSpan value represented by this control.
        /// </summary>
        public TimeSpan Value
        {
            // Milliseconds are not kept, and the decimal spinner values are cast to int. A new
            // control reads 999.23:59:59, because each spinner starts at its maximum.
            get
            {
                return new TimeSpan((int) nudDays.Value, (int) numHours.Value,
                    (int) nudMinutes.Value, (int) nudSeconds.Value);
            }
            // Each assignment that changes a spinner raises ValueChanged, so one set can fire up
            // to four events, and a handler reading Value part way through sees old and new parts
            // mixed. Components outside a spinner's range, such as 1000 days or any negative span,
            // throw ArgumentOutOfRangeException.
            set
            {
                nudDays.Value = value.Days;
                numHours.Value = value.Hours;
                nudMinutes.Value = value.Minutes;
                nudSeconds.Value = value.Seconds;
            }
        }

        /// <summary>
        ///  Raise the ValueChanged event.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        ///  nudDays value changes.
        /// </summary>
        private void nudDays_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        /// <summary>
        ///  numHours value changes.
        /// </summary>
        private void numHours_ValueChanged(object sender, EventArgs e)
        {
        	OnValueChanged();
        }

        /// <summary>
        ///  nudMinutes value changes.
        /// </summary>
        private void nudMinutes_ValueChanged(object sender, EventArgs e)
        {
        	OnValueChanged();
        }

        /// <summary>
        ///  nudSeconds value changes.
        /// </summary>
        private void nudSeconds_ValueChanged(object sender, EventArgs e)
        {
        	OnValueChanged();
        }

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each spinner's Value is set before its ValueChanged handler is attached, so building the
        /// control raises no events. The Maximum limits of 999, 23, 59 and 59 bound what Value can
        /// accept.
        /// </summary>
        private void InitializeComponent()
        {
            this.nudMinutes = new NumericUpDown();
            this.nudSeconds = new NumericUpDown();
            this.label3 = new Label();
            this.numHours = new NumericUpDown();
            this.nudDays = new NumericUpDown();
            this.label2 = new Label();
            this.label1 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDays)).BeginInit();
            this.SuspendLayout();
            //
            // nudMinutes
            //
            this.nudMinutes.Location = new Point(122, 0);
            this.nudMinutes.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.nudMinutes.Name = "nudMinutes";
            this.nudMinutes.Size = new Size(35, 20);
            this.nudMinutes.TabIndex = 13;
            this.nudMinutes.Value = new decimal(new int[] { 59, 0, 0, 0 });
            this.nudMinutes.ValueChanged += new EventHandler(this.nudMinutes_ValueChanged);
            //
            // nudSeconds
            //
            this.nudSeconds.Location = new Point(165, 0);
            this.nudSeconds.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.nudSeconds.Name = "nudSeconds";
            this.nudSeconds.Size = new Size(35, 20);
            this.nudSeconds.TabIndex = 15;
            this.nudSeconds.Value = new decimal(new int[] { 59, 0, 0, 0 });
            this.nudSeconds.ValueChanged += new EventHandler(this.nudSeconds_ValueChanged);
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new Point(156, 3);
            this.label3.Name = "label3";
            this.label3.Size = new Size(10, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = ":";
            //
            // numHours
            //
            this.numHours.Location = new Point(79, 0);
            this.numHours.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.numHours.Name = "numHours";
            this.numHours.Size = new Size(35, 20);
            this.numHours.TabIndex = 12;
            this.numHours.Value = new decimal(new int[] { 23, 0, 0, 0 });
            this.numHours.ValueChanged += new EventHandler(this.numHours_ValueChanged);
            //
            // nudDays
            //
            this.nudDays.Location = new Point(0, 0);
            this.nudDays.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.nudDays.Name = "nudDays";
            this.nudDays.Size = new Size(45, 20);
            this.nudDays.TabIndex = 11;
            this.nudDays.Value = new decimal(new int[] { 999, 0, 0, 0 });
            this.nudDays.ValueChanged += new EventHandler(this.nudDays_ValueChanged);
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new Point(113, 3);
            this.label2.Name = "label2";
            this.label2.Size = new Size(10, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = ":";
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(48, 3);
            this.label1.Name = "label1";
            this.label1.Size = new Size(29, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "days";
            //
            // TimeSpanEditor
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.nudMinutes);
            this.Controls.Add(this.nudSeconds);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numHours);
            this.Controls.Add(this.nudDays);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "TimeSpanEditor";
            this.Size = new Size(200, 20);
            ((System.ComponentModel.ISupportInitialize)(this.nudMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDays)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
