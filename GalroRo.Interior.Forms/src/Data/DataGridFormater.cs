namespace GalroRo.Interior.Forms.Data
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Data;
    using GalroRo.Interior.Forms.Controls;

    /// <summary>
    ///  Provides custom DataGridTableStyle creation proceedures for
    /// </summary>
    public class DataGridFormater
    {
        /// <summary>
        ///  The actions available for the pre-process-column method.
        /// </summary>
        public enum ColumnAction
        {
            /// <summary>
            ///  The column should be automatically created.
            /// </summary>
            Automatic,
            /// <summary>
            ///  The column should be custom created.
            /// </summary>
            Custom,
            /// <summary>
            ///  The column should be omitted.
            /// </summary>
            Omit
        };

        /// <summary>
        ///  .ctor
        /// </summary>
        public DataGridFormater() {}

        /// <summary>
        ///  Create a DataGridTableStyle instance from an object instance.
        /// </summary>
        /// <param name="typeCollection">The type of the collection.</param>
        /// <param name="typeEntry">The type of the columns of the collection.</param>
        /// <returns>A new DataGridTableStyle instance.</returns>
        public DataGridTableStyle FromObject(Type typeCollection, Type typeEntry)
        {
            // Builds one column style per public property of typeEntry. The style's MappingName is
            // the collection type's name, which is how the grid associates it with lists of that
            // type.
            DataGridTableStyle dgtsNew;
            PropertyInfo[] rgpiPropInfo = typeEntry.GetProperties();
            dgtsNew = new DataGridTableStyle();
            dgtsNew.MappingName = typeCollection.Name;
            foreach (PropertyInfo piProp in rgpiPropInfo)
            {
                DataGridColumnStyle dgcsNew = null;
                // Omit, and a null from OnCreateCustomColumn, both drop the property from the
                // style.
                switch (OnPreProcessColumn(piProp.PropertyType, piProp.Name))
                {
                    case ColumnAction.Automatic:
                        dgcsNew = CreateColumnStyle(piProp.PropertyType,
                            piProp.Name,
                            -1);
                        break;
                    case ColumnAction.Custom:
                        dgcsNew = OnCreateCustomColumn(piProp.PropertyType,
                            piProp.Name,
                            -1);
                        break;
                    case ColumnAction.Omit:
                        break;
                }
                if (dgcsNew != null)
                {
                    // MappingName must be set before OnPostProcessColumn, because the default
                    // post-processing copies it into the header text.
                    dgcsNew.MappingName = piProp.Name;
                    OnPostProcessColumn(dgcsNew);
                    // Applied after post-processing, so it overwrites any ReadOnly set earlier,
                    // including the true set by CreateColumnStyle's fallback branch.
                    dgcsNew.ReadOnly = !piProp.CanWrite;
                    dgtsNew.GridColumnStyles.Add(dgcsNew);
                }
            }
            return dgtsNew;
        }

        /// <summary>
        ///  Create a DataGridTableStyle instance from a DataTable instance.
        /// </summary>
        /// <param name="dtSource">The source DataTable.</param>
        /// <returns>A new DataGridTableStyle instance.</returns>
        public DataGridTableStyle FromDataTable(DataTable dtSource)
        {
            DataGridTableStyle dgtsNew = new DataGridTableStyle();
            dgtsNew.MappingName = dtSource.TableName; // Maps to source's table for
                                                      // TableStyle/Table Association.
            foreach (DataColumn dcColumn in dtSource.Columns)
            {
                DataGridColumnStyle dgcsNew = null;
                switch (OnPreProcessColumn(dcColumn.DataType, dcColumn.ColumnName))
                {
                    case ColumnAction.Automatic:
                        dgcsNew = CreateColumnStyle(dcColumn.DataType,
                            dcColumn.ColumnName,
                            dcColumn.MaxLength);
                        break;
                    case ColumnAction.Custom:
                        dgcsNew = OnCreateCustomColumn(dcColumn.DataType,
                            dcColumn.ColumnName,
                            dcColumn.MaxLength);
                        break;
                    case ColumnAction.Omit:
                        break;
                }
                if (dgcsNew != null)
                {
                    dgcsNew.MappingName = dcColumn.ColumnName;
                    OnPostProcessColumn(dgcsNew);
                    dgtsNew.GridColumnStyles.Add(dgcsNew);
                }
            }
            return dgtsNew;
        }

        /// <summary>
        ///  Pre-Process a column type.
        /// </summary>
        /// <param name="typeData">The type of data.</param>
        /// <param name="strName">The name of the distant column.</param>
        /// <returns>Which proceedure should be followed.</returns>
        protected virtual ColumnAction OnPreProcessColumn(Type typeData, string strName)
        {
            // Type.GetTypeCode returns Empty for a null type. Every other type, including unknown
            // ones, goes to CreateColumnStyle.
            switch (Type.GetTypeCode(typeData))
            {
                case TypeCode.Empty:
                case TypeCode.DBNull:
                    return ColumnAction.Omit;
                default:
                    return ColumnAction.Automatic;
            }
        }

        /// <summary>
        ///  Create a custom column from a type.
        /// </summary>
        /// <param name="typeData">The type of data.</param>
        /// <param name="strName">The name of the distant column.</param>
        /// <param name="nMaxLength">The maximum possible string length.</param>
        /// <returns>A new DataGridColumnStyle.</returns>
        protected virtual DataGridColumnStyle OnCreateCustomColumn(Type typeData, string strName, int nMaxLength)
        {
            // Returning null omits the column, so Custom has no effect unless this is overridden.
            return null;
        }

        /// <summary>
        ///  Post-process an acutal column.
        /// </summary>
        /// <param name="dgcsNew">The newly created column.</param>
        protected virtual void OnPostProcessColumn(DataGridColumnStyle dgcsNew)
        {
            // The header is the raw property or column name. Override this to supply readable
            // headers.
            dgcsNew.HeaderText = dgcsNew.MappingName;
        }

        /// <summary>
        ///  Create a decently formatted column.
        /// </summary>
        /// <param name="typeData">The type of the data in the column.</param>
        /// <param name="strName">The name of the distant column.</param>
        /// <param name="nMaxLength">The maximum length of a string.</param>
        /// <returns>A new column, with appropriate format, maximums and alignment.</returns>
        private DataGridColumnStyle CreateColumnStyle(Type typeData, string strName, int nMaxLength)
        {
            DataGridColumnStyle dgcsNew = null;
            switch (Type.GetTypeCode(typeData))
            {
                case TypeCode.Boolean:
                    dgcsNew = new DataGridBoolColumn();
                    break;
                case TypeCode.Char:
                    dgcsNew = new DataGridTextBoxColumn();
                    dgcsNew.NullText = "-";
                    (dgcsNew as DataGridTextBoxColumn).TextBox.MaxLength = 1;
                    break;
                case TypeCode.DateTime:
                    dgcsNew = new DataGridTimePickerColumn();
                    // Dates are shown and edited as fixed day/month/year, whatever the current
                    // culture.
                    dgcsNew.NullText = "--/--/----";
                    (dgcsNew as DataGridTimePickerColumn).Alignment = HorizontalAlignment.Right;
                    (dgcsNew as DataGridTimePickerColumn).Format = "dd/MM/yyyy";
                    (dgcsNew as DataGridTimePickerColumn).DateTimePicker.Format = DateTimePickerFormat.Custom;
                    (dgcsNew as DataGridTimePickerColumn).DateTimePicker.CustomFormat = "dd/MM/yyyy";
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    dgcsNew = new DataGridTextBoxColumn();
                    dgcsNew.NullText = "-.--";
                    (dgcsNew as DataGridTextBoxColumn).Alignment = HorizontalAlignment.Right;
                    (dgcsNew as DataGridTextBoxColumn).Format = "N";
                    break;
                case TypeCode.String:
                    dgcsNew = new DataGridTextBoxColumn();
                    dgcsNew.NullText = "-";
                    // FromObject passes -1, which leaves the text box's default limit.
                    if (nMaxLength > 0)
                        (dgcsNew as DataGridTextBoxColumn).TextBox.MaxLength = nMaxLength;
                    break;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    dgcsNew = new DataGridTextBoxColumn();
                    dgcsNew.NullText = "-";
                    (dgcsNew as DataGridTextBoxColumn).Format = "d";
                    break;
                case TypeCode.Empty:
                case TypeCode.DBNull:
                    break;
                default:
                    // Only the exact Image type matches. Subclasses such as Bitmap fall through to
                    // a read-only text column.
                    if (typeData == typeof(Image))
                        dgcsNew = new DataGridDataPictureColumn();
                    else
                    {
                        dgcsNew = new DataGridTextBoxColumn();
                        dgcsNew.NullText = "-";
                        dgcsNew.ReadOnly = true;
                    }
                    break;
            }
            return dgcsNew;
        }
    }
}
