namespace GalroRo.Interior.Forms.Data
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    ///  Provides a drop-down list cell in a DataGrid Windows Form, which the end
    ///  user can then select from. Takes care for you the full population of the
    ///  list and validation of that selection.
    /// </summary>
    public class DataGridSelectColumn : DataGridColumnStyle
    {
        /// <summary>
        /// The only editing control. It stays hidden until Edit, and _Ensure_List parents it to the
        /// grid the first time the grid is known.
        /// </summary>
        private ComboBox cmbbxData = null;
        /// <summary>
        /// True only when _BindInternal created the list. ResetItems, AddItem and RemoveItem work
        /// only while this is true, so they return false once SetDataSource has bound an external
        /// source.
        /// </summary>
        private bool bInternalSource = false;
        /// <summary>
        /// Resolved once from the first entry's type and then reused for every entry. All entries
        /// must therefore expose the value and display members under the same property names.
        /// </summary>
        private PropertyDescriptor piValue = null;
        private PropertyDescriptor piDisplay = null;

        // Internal class used for bound selections.
        public class _ListEntry
        {
            private object objKey;
            private string strName;

            /// <summary>
            ///  .ctor
            /// </summary>
            /// <param name="objKey">The key to be used by the combobox's ValueMember</param>
            /// <param name="strName">The contents to be used by the combobox's DisplayMember</param>
            public _ListEntry(object objKey, string strName)
            {
                this.objKey = objKey;
                this.strName = strName;
            }
            /// <summary>
            ///  The entry's internal key.
            /// </summary>
            public object Key
            {
                get { return objKey; }
            }
            /// <summary>
            ///  The entry's displayed name.
            /// </summary>
            public string Name
            {
                get { return strName; }
            }
        };

        /// <summary>
        ///  .ctor
        /// </summary>
        public DataGridSelectColumn()
        {
            // DropDownList limits the user to listed entries. The control stays hidden until Edit
            // positions it over a cell.
            cmbbxData = new ComboBox();
            cmbbxData.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbbxData.Visible = false;
        }

        /// <summary>
        ///  Reset the items in the ComboBox.
        /// </summary>
        /// <returns>
        ///  True if the operation was successful, otherwise false.
        /// </returns>
        public bool ResetItems()
        {
            bool bSuccess = false;
            if (_BindInternal())
            {
                IList objSource = (IList) cmbbxData.DataSource;
                objSource.Clear();
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        ///  Add an item to the ComboBox.
        /// </summary>
        /// <param name="objKey">The item key.</param>
        /// <param name="strName">The item contents.</param>
        /// <returns>
        ///  True if the operation was successful, otherwise false.
        /// </returns>
        public bool AddItem(object objKey, string strName)
        {
            bool bSuccess = false;
            if (_BindInternal())
            {
                IList objSource = (IList) cmbbxData.DataSource;
                // IList.Add returns -1 when the entry was not added, which is reported as false.
                bSuccess = objSource.Add(
                    new _ListEntry(objKey, strName)) == -1 ? false : true;
            }
            return bSuccess;
        }

        /// <summary>
        ///  Retrieve an item from the ComboBox.
        /// </summary>
        /// <param name="objKey">The item key.</param>
        /// <returns>
        ///  The item specified by the supplied key, otherwise the column's NullText.
        /// </returns>
        public string GetItem(object objKey)
        {
            // A null means the key is not in the list, or the list is empty so its properties
            // could not be resolved. Either way the cell shows NullText.
            string strItem = _ValueToDisplay(objKey);
            return strItem == null ? NullText : strItem;
        }

        /// <summary>
        ///  Remove an item from the ComboBox.
        /// </summary>
        /// <param name="objKey">The item key.</param>
        /// <returns>
        ///  True if the operation was successful, otherwise false.
        /// </returns>
        public bool RemoveItem(object objKey)
        {
            bool bSuccess = false;
            if (_BindInternal())
            {
                IList objSource = (IList) cmbbxData.DataSource;
                int i = 0;
                // i advances only when nothing was removed, because RemoveAt shifts the next entry
                // into slot i. Every entry with the key is removed, not only the first.
                while (i < objSource.Count)
                {
                    if (Object.Equals(((_ListEntry) objSource[i]).Key, objKey))
                    {
                        objSource.RemoveAt(i);
                        bSuccess = true;
                    }
                    else
                    {
                        i++;
                    }
                }

            }
            return bSuccess;
        }

        /// <summary>
        ///  Set the ComboBox's data source.
        /// </summary>
        /// <param name="objDataSource">The ComboBox's data source.</param>
        /// <param name="strDisplayMember">
        ///  A property name within the object meant to be displayed.
        /// </param>
        /// <param name="strValueMember">
        ///  A property name within the object meant to be the selected value.
        /// </param>
        /// <returns>
        ///  True if the operation was successful, otherwise false.
        /// </returns>
        public bool SetDataSource(object objDataSource, string strDisplayMember,
            string strValueMember)
        {
            return _BindExternal(objDataSource, strDisplayMember, strValueMember);
        }

        /// <summary>
        ///  Retrieve the Height of the ComboBox.
        /// </summary>
        /// <returns>
        ///  The height of the ComboBox.
        /// </returns>
        protected override int GetMinimumHeight()
        {
            _Ensure_List();
            return cmbbxData.Font.Height;
        }

        /// <summary>
        ///  Retrieve the preferred Height of the ComboBox.
        /// </summary>
        /// <param name="g">(mandatory) unused, present for base-class compatibility.</param>
        /// <param name="value">(mandatory) unused, present for base-class compatibility.</param>
        /// <returns>
        ///  The preferred height of the ComboBox.
        /// </returns>
        protected override int GetPreferredHeight(Graphics g, object value)
        {
            _Ensure_List();
            return cmbbxData.Height;
        }

        /// <summary>
        ///  Retrieve the preferred Size of the ComboBox.
        /// </summary>
        /// <param name="g">(mandatory) unused, present for base-class compatibility.</param>
        /// <param name="value">(mandatory) unused, present for base-class compatibility.</param>
        /// <returns>
        ///  The preferred size of the ComboBox.
        /// </returns>
        protected override Size GetPreferredSize(Graphics g, object value)
        {
            _Ensure_List();
            return cmbbxData.Size;
        }

        /// <summary>
        ///  Set up the ComboBox for editting.
        /// </summary>
        /// <param name="source">The data source of the grid.</param>
        /// <param name="rowNum">the current visible row index.</param>
        /// <param name="bounds">The bounds of the cell being edited.</param>
        /// <param name="readOnly">if <see langword="true"/>, disable the ComboBox.</param>
        /// <param name="instantText">Unused. Present for base-class compatibility.</param>
        /// <param name="cellIsVisible">Unused. Present for base-class compatibility.</param>
        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds,
            bool readOnly, string instantText, bool cellIsVisible)
        {
            _Ensure_List();
            // The selection is set before the control is shown, so it opens on the row's current
            // key. A key not in the list is swallowed by the _SelectedValue setter.
            _SelectedValue = GetColumnValueAtRow(source, rowNum);
            cmbbxData.Location = new Point(bounds.X, bounds.Y);
            cmbbxData.Size = new Size(bounds.Width, bounds.Height);
            cmbbxData.Enabled = !readOnly;
            cmbbxData.Show();
        }

        /// <summary>
        ///  Hide the ComboBox.
        /// </summary>
        /// <param name="rowNum">Unused. Present for base-class compatibility.</param>
        protected override void Abort(int rowNum)
        {
            cmbbxData.Hide();
        }

        /// <summary>
        ///  Commit changes to the ComboBox, and hide it.
        /// </summary>
        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            // If just scrolling, don't save the data.
            if (cmbbxData.Visible)
            {
                // With no selection this writes DBNull.Value, so clearing a choice stores a
                // database null.
                SetColumnValueAtRow(dataSource, rowNum,
                    _SelectedValue);
                cmbbxData.Hide();
            }
            // Returns true even when nothing was written, so the grid never keeps the cell in edit
            // because of this column.
            return true;
        }

        /// <summary>
        ///  Paint method.
        /// </summary>
        /// <param name="g">The Graphics instance to use.</param>
        /// <param name="bounds">The drawing bounds.</param>
        /// <param name="source">The data source of the grid.</param>
        /// <param name="rowNum">The row to paint.</param>
        /// <param name="backBrush">The background color brush to use</param>
        /// <param name="foreBrush">The foreground color brush to use</param>
        /// <param name="alignToRight">Unused. Present for base-class compatibility.</param>
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source,
            int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            _Ensure_List();
            string strContent = GetItem(GetColumnValueAtRow(source, rowNum));
            g.FillRectangle(backBrush, bounds);
            g.DrawString(strContent, DataGridTableStyle.DataGrid.Font, foreBrush,
                bounds, StringFormat.GenericDefault);
        }

        /// <summary>
        ///  Paint method override.
        /// </summary>
        /// <param name="g">The Graphics instance to use.</param>
        /// <param name="bounds">The drawing bounds.</param>
        /// <param name="source">The data source of the grid.</param>
        /// <param name="rowNum">The row to paint.</param>
        /// <param name="alignToRight">Unused. Present for base-class compatibility.</param>
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source,
            int rowNum, bool alignToRight)
        {
            Paint(g, bounds, source, rowNum, new SolidBrush(DataGridTableStyle.DataGrid.BackColor),
                new SolidBrush(DataGridTableStyle.DataGrid.ForeColor), alignToRight);
        }

        /// <summary>
        ///  Paint method override.
        /// </summary>
        /// <param name="g">The Graphics instance to use.</param>
        /// <param name="bounds">The drawing bounds.</param>
        /// <param name="source">The data source of the grid.</param>
        /// <param name="rowNum">The row to paint.</param>
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, new SolidBrush(DataGridTableStyle.DataGrid.BackColor),
                new SolidBrush(DataGridTableStyle.DataGrid.ForeColor), false);
        }

        // Ensure the ComboBox's parent is added.
        private void _Ensure_List()
        {
            // DataGridTableStyle.DataGrid is null until the table style is added to a grid.
            // Parenting is retried on every call until that happens.
            if (cmbbxData.Parent == null && DataGridTableStyle.DataGrid != null)
                cmbbxData.Parent = DataGridTableStyle.DataGrid;
        }

        // Get or set the currently selected (keyed) value in the ComboBox.
        private object _SelectedValue
        {
            get
            {
                // No selection maps to DBNull.Value rather than null, so bound rows receive a
                // database null.
                return cmbbxData.SelectedValue == null ?
                    DBNull.Value : cmbbxData.SelectedValue;
            }
            set
            {
                try
                {
                    // Exceptions from assigning a value the list cannot select are swallowed, so
                    // Edit still shows the editor.
                    cmbbxData.SelectedValue = value;
                }
                catch {}
            }
        }

        // Convert a key to it's name.
        private string _ValueToDisplay(object objKey)
        {
            string strContent = null;
            // This fails while the source is empty, so every key then displays as NullText.
            if (_EnsureProperties())
            {
                IList objSource = _GetSource();
                foreach (object objEntry in objSource)
                {
                    // Object.Equals compares boxed keys by type and value. A boxed int never
                    // matches a boxed long of the same number.
                    if (Object.Equals(piValue.GetValue(objEntry), objKey))
                    {
                        strContent = piDisplay.GetValue(objEntry).ToString();
                        break;
                    }
                }
            }
            return strContent;
        }

        /// <summary>
        ///  Proceedure to bind the ComboBox's data to a local source.
        /// </summary>
        /// <returns>
        ///  True if successful, otherwise false.
        /// </returns>
        private bool _BindInternal()
        {
            if (cmbbxData.DataSource == null)
            {
                // A placeholder entry lets the binding resolve the Name and Key properties from an
                // item when DisplayMember and ValueMember are set. It is cleared straight after,
                // leaving an empty bound list.
                BindingList<_ListEntry> arrList = new BindingList<_ListEntry>();
                arrList.Add(new _ListEntry(null, "Temp"));
                cmbbxData.DataSource = arrList;
                cmbbxData.DisplayMember = "Name";
                cmbbxData.ValueMember = "Key";
                arrList.Clear();
                bInternalSource = true;
            }
            // After _BindExternal, DataSource is non-null and this flag is false, so internal
            // editing stays refused.
            return bInternalSource;
        }

        /// <summary>
        ///  Proceedure to bind the ComboBox's data to an external source.
        /// </summary>
        /// <returns>
        ///  True if successful, otherwise false.
        /// </returns>
        private bool _BindExternal(object objDataSource, string strDisplayMember, string strValueMember)
        {
            bool bSuccess = false;
            // Binding happens only once. Any existing source, internal or external, makes this
            // return false.
            if (cmbbxData.DataSource == null)
            {
                // Other source kinds are rejected without touching the combo box.
                if (objDataSource is IList || objDataSource is IListSource)
                {
                    cmbbxData.DataSource = objDataSource;
                    cmbbxData.DisplayMember = strDisplayMember;
                    cmbbxData.ValueMember = strValueMember;
                    bInternalSource = false;
                    bSuccess = true;
                }
            }
            return bSuccess;
        }

        /// <summary>
        ///  Proceedure to ensure that we have reflection methods for the external data
        ///  source.
        /// </summary>
        /// <returns>
        ///  True if the operation was successful, otherwise false.
        /// </returns>
        private bool _EnsureProperties()
        {
            // While the source is empty both stay null, and the lookup is retried on each call.
            if (piValue == null || piDisplay == null)
            {
                IList objSource = _GetSource();
                if (objSource != null)
                {
                    if (objSource.Count > 0)
                    {
                        // The lookup returns null when the member name matches no
                        // property, which makes this method return false.
                        piValue = TypeDescriptor.GetProperties(objSource[0])[
                            cmbbxData.ValueMember];
                        piDisplay = TypeDescriptor.GetProperties(objSource[0])[
                            cmbbxData.DisplayMember];
                    }
                }
            }
            return piValue == null || piDisplay == null ? false : true;
        }

        /// <summary>
        ///  Retrieve the list that backs the DataSource.
        /// </summary>
        /// <returns>
        ///  The list that backs the DataSource, <see langword="null"/> if there is no
        ///  DataSource or the DataSource does not paint to an IList.
        /// </returns>
        private IList _GetSource()
        {
            if (cmbbxData.DataSource != null)
            {
                // IList is checked first. An IListSource such as a DataTable yields its list
                // through GetList.
                if (cmbbxData.DataSource is IList)
                    return (IList) cmbbxData.DataSource;
                if (cmbbxData.DataSource is IListSource)
                    return ((IListSource) cmbbxData.DataSource).GetList();
            }
            return null;
        }
    }
}
