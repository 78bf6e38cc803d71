/*
 * A DataGrid column style that keeps a key in each cell but shows the display value paired with
 * it, and edits the cell through a hidden ComboBox laid over it. SetSource fills the combo with
 * key/data pairs, taken either from an enum or from a collection. Paint looks up each cell's key
 * among those items and draws its data, or NullText when no item matches. Edit places the combo,
 * selects the row's key and subscribes to SelectedIndexChanged; a selection change then marks
 * editing, Commit writes the selected key back, and Abort or ConcedeFocus drop the handler and the
 * editing flag.
 */
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System;
using System.ComponentModel;
	
namespace GalroRo.Interior.Forms.Data
{
    public class DataGridLookupColumn : DataGridColumnStyle
    {
        private ComboBox cbEditor;
        private bool bIsEditing;
        private StringFormat sfFormat;
        public DataGridLookupColumn() : base()
        {
            cbEditor = new ComboBox();
            cbEditor.Visible = false;
            // Near matches the default left alignment; UpdateAlignment keeps this format in step
            // whenever Alignment is set.
            sfFormat = new StringFormat(StringFormat.GenericDefault);
            sfFormat.Alignment = StringAlignment.Near;
        }
        public void SetSource(Type typeEnumSource)
        {
            // Values and names come back in matching order, so item i pairs value i with name i.
            // Each value is converted to the enum's underlying numeric type, so keys only match
            // cells that hold that numeric type. Underscores become spaces for display, e.g.
            // Not_Set shows as "Not Set".
            Array objValues = Enum.GetValues(typeEnumSource);
            string[] strNames = Enum.GetNames(typeEnumSource);
            Type typeBase = Enum.GetUnderlyingType(typeEnumSource);
            cbEditor.Items.Clear();
            if (objValues.Length > 0)
            {
                for (int i = 0; i < objValues.Length; i++)
                {
                    _ListEntry item = new _ListEntry(Convert.ChangeType(objValues.GetValue(i), typeBase), strNames[i].Replace("_", " "));
                    cbEditor.Items.Add(item);
                }
            }
        }
        public void SetSource(System.Collections.ICollection colData, string strKeyProperty, string strDataProperty)
        {
            cbEditor.Items.Clear();
            if (colData.Count > 0)
            {
                System.Reflection.PropertyInfo piKey, piData;
                object[] aobjData = new object[colData.Count];
                colData.CopyTo(aobjData, 0);
                // Both properties are resolved from the first element's type and reused for every
                // element, so all elements must expose them. An empty collection leaves the list
                // empty.
                piKey = aobjData[0].GetType().GetProperty(strKeyProperty);
                piData = aobjData[0].GetType().GetProperty(strDataProperty);
                for (int i = 0; i < aobjData.Length; i++)
                {
                    _ListEntry item = new _ListEntry(piKey.GetValue(aobjData[i], null), piData.GetValue(aobjData[i], null));
                    cbEditor.Items.Add(item);
                }
            }
        }
        public ComboBox ComboBox { get { return cbEditor; } }
        public override HorizontalAlignment Alignment
        {
            get { return base.Alignment; }
            set { base.Alignment = value; UpdateAlignment(); }
        }

        protected override void ConcedeFocus()
        {
            bIsEditing = false;
            // Removing through a new delegate works because delegates compare equal on target and
            // method.
            cbEditor.SelectedIndexChanged -= new EventHandler(ComboBoxSelectedIndexChanged);
            cbEditor.Visible = false;
            base.ConcedeFocus();
        }
        protected override void Abort(int rowNum)
        {
            bIsEditing = false;
            cbEditor.SelectedIndexChanged -= new EventHandler(ComboBoxSelectedIndexChanged);
            Invalidate();
        }
        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            // Empty bounds hide the combo. When no selection change happened since Edit, nothing
            // is written and true is returned.
            cbEditor.Bounds = Rectangle.Empty;
            cbEditor.SelectedIndexChanged -= new EventHandler(ComboBoxSelectedIndexChanged);
            if (!bIsEditing) return true;
            bIsEditing = false;
            try
            {
                object objValue = GetSelectedKey();
                SetColumnValueAtRow(dataSource, rowNum, objValue);
                Invalidate();
            }
            catch (Exception)
            {
                // Any exception while writing resets the edit through Abort and reports failure by
                // returning false.
                Abort(rowNum);
                return false;
            }
            return true;
        }
        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            // The combo is enabled only when the column, its table style and the grid are all
            // writable.
            object objColumn = GetColumnValueAtRow(source, rowNum);
            if (cellIsVisible)
            {
                cbEditor.Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                // The key is selected before the handler is attached, so this programmatic
                // selection does not mark the cell as being edited.
                SetSelectedKey(objColumn);
                cbEditor.Visible = true;
                cbEditor.Enabled = !ReadOnly && !DataGridTableStyle.ReadOnly && !DataGridTableStyle.DataGrid.ReadOnly;
                cbEditor.SelectedIndexChanged += new EventHandler(ComboBoxSelectedIndexChanged);
            }
            else
            {
                // For a cell that is not visible, the selection is still synced but the combo
                // stays hidden.
                SetSelectedKey(objColumn);
                cbEditor.Visible = false;
            }
            if (cbEditor.Visible)
            {
                DataGridTableStyle.DataGrid.Invalidate(bounds);
            }
        }
        protected override Size GetPreferredSize(Graphics g, object value) { return new Size(100, cbEditor.PreferredHeight); }
        protected override int GetMinimumHeight() { return cbEditor.PreferredHeight; }
        protected override int GetPreferredHeight(Graphics g, object value) { return cbEditor.PreferredHeight; }
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            // Without brushes, cells are drawn on a Red background with Blue text.
            Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
        }
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            object objColumn = GetColumnValueAtRow(source, rowNum);
            object objResult;
            Rectangle rect = bounds;
            g.FillRectangle(backBrush, rect);
            // Text is drawn 2 pixels lower, with the height reduced by 2 to match.
            rect.Offset(0, 2);
            rect.Height -= 2;
            objResult = GetKeyData(objColumn);
            if (objResult != null)
            { g.DrawString(objResult.ToString(), DataGridTableStyle.DataGrid.Font, foreBrush, rect, sfFormat); }
            else
            { g.DrawString(NullText, DataGridTableStyle.DataGrid.Font, foreBrush, rect, sfFormat); }
        }
        protected override void SetDataGridInColumn(DataGrid value)
        {
            base.SetDataGridInColumn(value);
            // The combo moves from its previous grid into the new one; a null grid leaves it
            // without a parent.
            if (cbEditor.Parent != null)
            {
                cbEditor.Parent.Controls.Remove(cbEditor);
            }
            if (value != null)
            {
                value.Controls.Add(cbEditor);
            }
        }
        private void ComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Any selection change while subscribed marks the cell dirty and tells the grid that
            // editing started.
            bIsEditing = true;
            base.ColumnStartedEditing(cbEditor);
        }
        private void UpdateAlignment()
        {
            switch (base.Alignment)
            {
                case HorizontalAlignment.Left:
                    sfFormat.Alignment = StringAlignment.Near;
                    break;
                case HorizontalAlignment.Center:
                    sfFormat.Alignment = StringAlignment.Center;
                    break;
                case HorizontalAlignment.Right:
                    sfFormat.Alignment = StringAlignment.Far;
                    break;
            }
        }
        private object GetSelectedKey()
        {
            _ListEntry item = (_ListEntry)cbEditor.SelectedItem;
            if (item != null) return item.Key;
            return null;
        }
        private void SetSelectedKey(object objKey)
        {
            // Linear search by key; when no item matches, the previous selection is left
            // unchanged.
            for (int i = 0; i < cbEditor.Items.Count; i++)
            {
                _ListEntry item = (_ListEntry)cbEditor.Items[i];
                if (item.Key.Equals(objKey)) { cbEditor.SelectedIndex = i; return; }
            }
        }
        private object GetSelectedData()
        {
            _ListEntry item = (_ListEntry)cbEditor.SelectedItem;
            if (item != null) return item.Data;
            return null;
        }
        private object GetKeyData(object objKey)
        {
            // Returns the data of the first item whose key equals the cell value, or null, which
            // Paint turns into NullText.
            for (int i = 0; i < cbEditor.Items.Count; i++)
            {
                _ListEntry item = (_ListEntry)cbEditor.Items[i];
                if (item.Key.Equals(objKey)) return item.Data;
            }
            return null;
        }
        private class _ListEntry
        {
            private object objKey;
            private object objData;
            public _ListEntry(object objKey, object objData)
            {
                this.objKey = objKey;
                this.objData = objData;
            }
            public object Key { get { return objKey; } }
            public object Data { get { return objData; } }
            /// <summary>
            /// The ComboBox shows this text for each item, so the list displays data rather than
            /// keys.
            /// </summary>
            public override string ToString() { return objData.ToString(); }
        }
    }
}
