using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Data
{
    /// <summary>
    /// Grid column for images: draws each image fitted into its cell and edits it with one
    /// DataPicture moved into the cell being edited.
    /// </summary>
    public class DataGridDataPictureColumn : DataGridColumnStyle
    {
        /// <summary>
        /// Every cell is a fixed 48 x 48 square.
        /// </summary>
        private const int c_intRowHeight = 48;
        /// <summary>
        /// One editor serves every row: Edit moves it over the cell being edited, and the other
        /// overrides hide it again.
        /// </summary>
        private DataPicture dpEditor;
        /// <summary>
        /// Set only by ImageChanged, so Commit writes back only after the user changed the picture.
        /// </summary>
        private bool bIsEditing;

        public DataGridDataPictureColumn() : base()
        {
            dpEditor = new DataPicture();
            dpEditor.Visible = false;
            dpEditor.SizeMode = PictureBoxSizeMode.Zoom;
        }

        protected override void ConcedeFocus()
        {
            // Leaving the cell hides the editor without writing anything back.
            EndEdit();
            dpEditor.Visible = false;
            base.ConcedeFocus();
        }

        protected override void Abort(int rowNum)
        {
            EndEdit();
            dpEditor.Visible = false;
            Invalidate();
        }

        /// <summary>
        /// Writes the picture back only when the user changed it.
        /// </summary>
        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            // Read before EndEdit, which clears it.
            bool bChanged = bIsEditing;

            EndEdit();
            dpEditor.Visible = false;
            // Nothing changed: the row is left as it is and the commit succeeds.
            if (!bChanged) return true;
            try
            {
                // A copy goes to the row, since the editor disposes its image on the next edit.
                Image imgEdited = dpEditor.Image;
                // An empty editor, or one showing DataPicture.EmptyBitmap, stores null in the row.
                SetColumnValueAtRow(dataSource, rowNum, imgEdited == null || imgEdited == DataPicture.EmptyBitmap ? null : imgEdited.Clone());
                Invalidate();
            }
            catch (Exception)
            {
                // A failed write abandons the edit and tells the grid the commit failed.
                Abort(rowNum);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The editor shows a copy of the cell's image: DataPicture disposes the image it replaces.
        /// </summary>
        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            Image imgValue = GetColumnValueAtRow(source, rowNum) as Image;

            dpEditor.Image = imgValue != null ? (Image)imgValue.Clone() : null;
            dpEditor.Bounds = bounds;
            dpEditor.ReadOnly = readOnly;
            dpEditor.Visible = cellIsVisible;
            // Attached after the image is set, so loading the cell's picture does not count as an
            // edit; EndEdit detaches it.
            if (cellIsVisible) dpEditor.ImageChanged += new EventHandler(DataPictureImageChanged);
        }

        protected override Size GetPreferredSize(Graphics g, object value) { return new Size(c_intRowHeight, c_intRowHeight); }
        protected override int GetMinimumHeight() { return c_intRowHeight; }
        protected override int GetPreferredHeight(Graphics g, object value) { return c_intRowHeight; }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            // Uses the grid's own background and text colours.
            Paint(g, bounds, source, rowNum, new SolidBrush(DataGridTableStyle.DataGrid.BackColor), new SolidBrush(DataGridTableStyle.DataGrid.ForeColor), alignToRight);
        }

        /// <summary>
        /// Draws the image scaled to fit the cell, keeping its proportions, or NullText without one.
        /// </summary>
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            Image imgValue = GetColumnValueAtRow(source, rowNum) as Image;

            g.FillRectangle(backBrush, bounds);
            if (imgValue == null)
            {
                g.DrawString(NullText, DataGridTableStyle.DataGrid.Font, foreBrush, bounds);
                return;
            }
            // A 200 x 100 image in a 48 x 48 cell: scale min(0.24, 0.48) = 0.24, drawn 48 x 24,
            // moved down 12 to centre it.
            float fltScale = Math.Min((float)bounds.Width / imgValue.Width, (float)bounds.Height / imgValue.Height);
            int intWidth = (int)(imgValue.Width * fltScale), intHeight = (int)(imgValue.Height * fltScale);
            g.DrawImage(imgValue, bounds.X + (bounds.Width - intWidth) / 2, bounds.Y + (bounds.Height - intHeight) / 2, intWidth, intHeight);
        }

        protected override void SetDataGridInColumn(DataGrid value)
        {
            base.SetDataGridInColumn(value);
            // The editor leaves the old grid before joining the new one; a null grid leaves it
            // without a parent.
            if (dpEditor.Parent != null) dpEditor.Parent.Controls.Remove(dpEditor);
            if (value != null) value.Controls.Add(dpEditor);
        }

        private void EndEdit()
        {
            bIsEditing = false;
            // Delegates of the same method and target are equal, so this removes the handler;
            // nothing happens when none is attached.
            dpEditor.ImageChanged -= new EventHandler(DataPictureImageChanged);
        }

        private void DataPictureImageChanged(object sender, EventArgs e)
        {
            bIsEditing = true;
            // Tells the grid the cell now holds an edit, so it commits when the user leaves the
            // cell.
            base.ColumnStartedEditing(dpEditor);
        }
    }
}
