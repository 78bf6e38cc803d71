using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Data
{
    /// <summary>
    /// Grid column for dates: shows the value in Format and edits it with one DateTimePicker that
    /// is moved into the cell being edited.
    /// </summary>
    public class DataGridTimePickerColumn : DataGridColumnStyle
    {
        private DateTimePicker dtpEditor;
        private bool bIsEditing;
        /// <summary>
        /// "d" is the short date pattern of the current culture.
        /// </summary>
        private string strFormat = "d";
        private StringFormat sfFormat;

        public DataGridTimePickerColumn() : base()
        {
            dtpEditor = new DateTimePicker();
            dtpEditor.Visible = false;
            sfFormat = new StringFormat(StringFormat.GenericDefault);
            // Near matches the default Left alignment.
            sfFormat.Alignment = StringAlignment.Near;
        }

        /// <summary>
        /// The single picker used for every row; settings made on it apply to all edits.
        /// </summary>
        public DateTimePicker DateTimePicker { get { return dtpEditor; } }

        /// <summary>
        /// The format the cells show their dates in.
        /// </summary>
        public string Format
        {
            get { return strFormat; }
            // Redraws the cells in the new format.
            set { strFormat = value; Invalidate(); }
        }

        public override HorizontalAlignment Alignment
        {
            get { return base.Alignment; }
            set
            {
                base.Alignment = value;
                // Right maps to Far, Center to Center, anything else to Near.
                sfFormat.Alignment = value == HorizontalAlignment.Right ? StringAlignment.Far : value == HorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
            }
        }

        protected override void ConcedeFocus()
        {
            EndEdit();
            dtpEditor.Visible = false;
            base.ConcedeFocus();
        }

        protected override void Abort(int rowNum)
        {
            EndEdit();
            dtpEditor.Visible = false;
            Invalidate();
        }

        /// <summary>
        /// Writes the picker's date back only when the user changed it.
        /// </summary>
        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            // Read before EndEdit, which clears it.
            bool bChanged = bIsEditing;

            EndEdit();
            dtpEditor.Visible = false;
            if (!bChanged) return true;
            try
            {
                // A cell without a date gets one only when the user actually changed the picker.
                SetColumnValueAtRow(dataSource, rowNum, dtpEditor.Value);
                Invalidate();
            }
            catch (Exception)
            {
                Abort(rowNum);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The change handler is attached after the value is set, so showing the row's date is no edit.
        /// </summary>
        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            object objValue = GetColumnValueAtRow(source, rowNum);

            // A cell that holds no DateTime (null or DBNull) shows today's date. A date outside
            // the picker's MinDate and MaxDate makes this setter throw.
            dtpEditor.Value = objValue is DateTime ? (DateTime)objValue : DateTime.Today;
            dtpEditor.Bounds = bounds;
            // Read-only cells show the picker disabled, not hidden.
            dtpEditor.Enabled = !readOnly;
            dtpEditor.Visible = cellIsVisible;
            if (cellIsVisible)
            {
                dtpEditor.ValueChanged += new EventHandler(DateTimePickerValueChanged);
                // Repaints the cell under the picker as it moves there.
                DataGridTableStyle.DataGrid.Invalidate(bounds);
            }
        }

        /// <summary>
        /// 100 pixels wide by default; heights follow the picker so it fits the row.
        /// </summary>
        protected override Size GetPreferredSize(Graphics g, object value) { return new Size(100, dtpEditor.PreferredHeight); }
        protected override int GetMinimumHeight() { return dtpEditor.PreferredHeight; }
        protected override int GetPreferredHeight(Graphics g, object value) { return dtpEditor.PreferredHeight; }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            Paint(g, bounds, source, rowNum, new SolidBrush(DataGridTableStyle.DataGrid.BackColor), new SolidBrush(DataGridTableStyle.DataGrid.ForeColor), alignToRight);
        }

        /// <summary>
        /// Draws the date in Format, or NullText when the cell holds no date.
        /// </summary>
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            object objValue = GetColumnValueAtRow(source, rowNum);
            // Anything that is not a DateTime shows NullText.
            string strText = objValue is DateTime ? ((DateTime)objValue).ToString(strFormat) : NullText;

            g.FillRectangle(backBrush, bounds);
            g.DrawString(strText, DataGridTableStyle.DataGrid.Font, foreBrush, bounds, sfFormat);
        }

        protected override void SetDataGridInColumn(DataGrid value)
        {
            base.SetDataGridInColumn(value);
            if (dtpEditor.Parent != null) dtpEditor.Parent.Controls.Remove(dtpEditor);
            if (value != null) value.Controls.Add(dtpEditor);
        }

        private void EndEdit()
        {
            bIsEditing = false;
            // Delegates of the same method and target are equal, so this removes the handler;
            // nothing happens when none is attached.
            dtpEditor.ValueChanged -= new EventHandler(DateTimePickerValueChanged);
        }

        private void DateTimePickerValueChanged(object sender, EventArgs e)
        {
            bIsEditing = true;
            // Tells the grid the cell now holds an edit, so it commits when the user leaves the
            // cell.
            base.ColumnStartedEditing(dtpEditor);
        }
    }
}
