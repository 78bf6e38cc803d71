/*
 * Wraps a WinForms DataGrid bound to a DataView so that callers can build or resize its column
 * styles. Setting the grid caches its CurrencyManager and, when the bound list is a DataView, that
 * view; every other method reads these cached fields. FormatDataGrid rebuilds the table style from
 * the table schema, asking SpecialFields which columns to hide or lock and calling two virtual
 * hooks for each column. AutoSizeColumns measures cell and header text to set column widths,
 * creating a table style first if none exists.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

namespace GalroRo.Interior.Forms.Data
{
	
	public class DataGridHelper
	{
		#region declarations
		/// <summary>
		/// Must be set, through the constructor or the DataGrid property, before calling any
		/// method; the default constructor leaves it null.
		/// </summary>
		private DataGrid dgCurrent;

		private CurrencyManager cmSource;
		/// <summary>
		/// Null when the bound list is not a DataView; the style methods then fall back to the
		/// grid's first table style, or do nothing.
		/// </summary>
		private DataView dvSource;

		private SpecialFields sfExceptions;
		#endregion

		#region constructors
		public DataGridHelper()
		{
			dgCurrent = null;
			cmSource = null;
			dvSource = null;
			sfExceptions = new SpecialFields();
		}

		public DataGridHelper(DataGrid dgCurrent)
		{
			this.DataGrid = dgCurrent;
			sfExceptions = new SpecialFields();
		}
		#endregion
		
		#region public properties
		public DataGrid DataGrid
		{
			get
			{
				return dgCurrent;
			}
			set
			{
				dgCurrent = value;
				// The grid must not be null, and its data source must be a list so that its
				// binding manager is a CurrencyManager.
				cmSource = (CurrencyManager)dgCurrent.BindingContext[dgCurrent.DataSource];
				try
				{
					dvSource = (DataView)cmSource.List;
				}
				catch
				{
					dvSource = null;
				}
			}
		}

		public DataView DataSource
		{
			get
			{
				return dvSource;
			}
		}

		public SpecialFields Exceptions
		{
			get
			{
				return sfExceptions;
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Prefers the style's column count, which leaves out hidden fields, over the schema's
		/// count.
		/// </summary>
		public int NumberColumns()
		{
			DataGridTableStyle gsTable = GetGridStyle();
			if (gsTable != null)
			{
				return gsTable.GridColumnStyles.Count;
			}
			else if (dvSource != null)
			{
				return dvSource.Table.Columns.Count;
			}
			else
			{
				return 0;
			}
		}

		public int NumberRows()
		{
			return cmSource.Count;
		}
		
		/// <summary>
		/// nColumn indexes the style's columns when a style exists, otherwise the table's, so with
		/// hidden fields the same index can name different columns.
		/// </summary>
		public string ColumnName(int nColumn)
		{
			DataGridTableStyle gsTable = GetGridStyle();
			if(gsTable!=null)
			{
				return gsTable.GridColumnStyles[nColumn].HeaderText;
			}
			else if (dvSource != null)
			{
				return dvSource.Table.Columns[nColumn].ColumnName;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Returns null and leaves the grid untouched when no DataView is bound.
		/// </summary>
		public DataGridTableStyle FormatDataGrid()
		{
			DataGridTableStyle gsTable = null;
			if (dvSource != null)
			{
				// remove existing style
				if (dgCurrent.TableStyles.Contains(dvSource.Table.TableName)) dgCurrent.TableStyles.Remove(dgCurrent.TableStyles[dvSource.Table.TableName]);
				// create style from schema
				gsTable = new DataGridTableStyle();
				gsTable.MappingName = dvSource.Table.TableName;
				// add column styles
				DataColumnCollection dccTemp = dvSource.Table.Columns;
				SpecialFields.Behaviour bStatus;
				DataGridColumnStyle gsColumn;
				foreach (DataColumn dcSchema in dccTemp)
				{
					bStatus = sfExceptions.GetBehaviour(dcSchema.ColumnName);
					if (bStatus != SpecialFields.Behaviour.Hidden)
					{
						// A subclass may supply its own column style; MappingName, HeaderText and
						// ReadOnly below are still overwritten on it.
						gsColumn = OnBeforeCreateColumnsStyle(dcSchema);
						if(gsColumn == null) gsColumn = CreateColumnsStyle(dcSchema);
						gsColumn.MappingName = dcSchema.ColumnName;
						gsColumn.HeaderText = dcSchema.ColumnName;
						// A column is locked when either SpecialFields marks it ReadOnly or the
						// DataColumn itself is read-only.
						gsColumn.ReadOnly = ((bStatus == SpecialFields.Behaviour.ReadOnly) || (dcSchema.ReadOnly));

						OnAfterCreateColumnsStyle(gsColumn);
						gsTable.GridColumnStyles.Add(gsColumn);
					}
				}
				
				// apply the style
				dgCurrent.TableStyles.Add(gsTable);
			}
			return gsTable;
		}

		public static DataGridTableStyle FormatDataGrid(DataGrid dgSource)
		{
			DataGridHelper dghSource = new DataGridHelper(dgSource);
			return dghSource.FormatDataGrid();
		}

		public int AutoSizeColumns(Int32 nMaxWidth)
		{
			Graphics gWorking;
			Int32[] anMax;
			Int32 nPadding;
			Int32 nTemp;
			int nWidth = 0;
			string strTemp;
			
			DataGridTableStyle gsTable = EnsureGridStyle();
			if (gsTable!=null)
			{
				Int32 nColumns;
				Int32 nRows;
				
				// Headers get 18 pixels of padding when sorting is allowed, otherwise 5.
				if(dgCurrent.AllowSorting)
				{
					nPadding = 18;
				}
				else
				{
					nPadding = 5;
				}

				// determine dimensions
				nColumns = gsTable.GridColumnStyles.Count;
				nRows = NumberRows();

				if (nColumns > 0)
				{
					// prepare for the calcualtions
					gWorking = dgCurrent.CreateGraphics();
					anMax = new Int32[nColumns];
					Array.Clear(anMax, 0, anMax.Length);
					
					// determine maximum widths for each data column
					for (int nRow = 0; nRow < nRows; nRow++)
					{
						for (int nCol = 0; nCol < nColumns; nCol++)
						{
							// determine width of this data cell
							strTemp = dgCurrent[nRow, nCol].ToString();
							nTemp = (Int32)(gWorking.MeasureString(strTemp, dgCurrent.Font)).Width;
							// Each measured width is capped at nMaxWidth; when nMaxWidth is zero
							// or less no width passes the positive check, so every column gets
							// width 0.
							nTemp = (nTemp > nMaxWidth ? nMaxWidth : nTemp);
							if (nTemp > 0 && nTemp > anMax[nCol]) anMax[nCol] = nTemp;

						}
					}

					// adjust all columns using the appropriate padding or resizing criteria
					for (int nCol = 0; nCol < nColumns; nCol++)
					{// account for the unknown width of the header
						DataGridColumnStyle gTemp = gsTable.GridColumnStyles[nCol];

						// Header text is measured with padding, so a column with no rows is sized
						// from its header alone.
						nTemp = (Int32)(gWorking.MeasureString(gTemp.HeaderText, dgCurrent.Font)).Width + nPadding;
						nTemp = (nTemp > nMaxWidth ? nMaxWidth : nTemp);
						if (nTemp > 0 && nTemp > anMax[nCol])
						{
							anMax[nCol] = nTemp;
						}

						// Two pixels are added to the widest value; for example cells of 40 and 55
						// and a header of 30+5 give 55, so the width is 57, while nMaxWidth 50
						// gives max(50, 35) + 2 = 52.
						gTemp.Width = anMax[nCol] > 0 ? anMax[nCol] + 2 : 0;
						nWidth += gTemp.Width;
											
					}
				}
			}
			// Returns the sum of all column widths, or 0 when there is no style or no column.
			return nWidth;
		}
		
		public static int AutoSizeColumns(DataGrid dgSource, Int32 nMaxWidth)
		{
			DataGridHelper dghSource = new DataGridHelper(dgSource);
			return dghSource.AutoSizeColumns(nMaxWidth);
		}
		#endregion

		#region overridable methods
		/// <summary>
		/// Returning null keeps the default column style built by CreateColumnsStyle.
		/// </summary>
		public virtual DataGridColumnStyle OnBeforeCreateColumnsStyle(DataColumn dcSchema)
		{
			return null;
		}

		public virtual void OnAfterCreateColumnsStyle(DataGridColumnStyle dgcsNew)
		{
		}
		#endregion

		#region private methods
		/// <summary>
		/// With a DataView the style is looked up by table name; without one, the grid's first
		/// style is used, if any.
		/// </summary>
		private DataGridTableStyle GetGridStyle()
		{
			DataGridTableStyle gsTable = null;
			if (dvSource != null)
			{
				if (dgCurrent.TableStyles.Contains(dvSource.Table.TableName))
				{
					gsTable = dgCurrent.TableStyles[dvSource.Table.TableName];
				}
			}
			else
			{
				if (dgCurrent.TableStyles.Count > 0)
				{
					gsTable = dgCurrent.TableStyles[0];
				}
			}
			return gsTable;
		}

		private DataGridTableStyle EnsureGridStyle()
		{
			DataGridTableStyle gsTable = GetGridStyle();
			if (gsTable == null && dvSource != null)
			{
				gsTable = new DataGridTableStyle(true);
				gsTable.MappingName = dvSource.Table.TableName;
				dgCurrent.TableStyles.Add(gsTable);
			}
			return gsTable;
		}

		private DataGridColumnStyle CreateColumnsStyle(DataColumn dcSchema)
		{
			DataGridColumnStyle gsColumn = null;
			// The style is chosen by the column's type code; a code not listed here yields null.
			switch (Type.GetTypeCode(dcSchema.DataType))
			{
				case TypeCode.DateTime:
					DataGridTextBoxColumn columnDateTime = new DataGridTextBoxColumn();
					columnDateTime.Alignment = HorizontalAlignment.Right;
					columnDateTime.NullText = "--/--/----";
					columnDateTime.Format = "d";
					columnDateTime.TextBox.MaxLength = 10;
					columnDateTime.TextBox.TextAlign = HorizontalAlignment.Right;
					gsColumn = columnDateTime;
					break;

				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					DataGridTextBoxColumn columnDouble = new DataGridTextBoxColumn();
					columnDouble.Alignment = HorizontalAlignment.Right;
					columnDouble.NullText = "-.--";
					columnDouble.Format = "g";
					columnDouble.TextBox.TextAlign = HorizontalAlignment.Right;
					gsColumn = columnDouble;
					break;

				case TypeCode.Boolean:
					DataGridBoolColumn columnBoolean = new DataGridBoolColumn();
					columnBoolean.Alignment = HorizontalAlignment.Left;
					columnBoolean.NullText = "-";
					gsColumn = columnBoolean;
					break;

				case TypeCode.Char:
					DataGridTextBoxColumn columnChar = new DataGridTextBoxColumn();
					columnChar.Alignment = HorizontalAlignment.Left;
					columnChar.NullText = "-";
					columnChar.TextBox.MaxLength = 1;
					gsColumn = columnChar;
					break;

				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
					DataGridTextBoxColumn columnInteger = new DataGridTextBoxColumn();
					columnInteger.Alignment = HorizontalAlignment.Right;
					columnInteger.NullText = "-";
					columnInteger.Format = "g";
					columnInteger.TextBox.TextAlign = HorizontalAlignment.Right;
					gsColumn = columnInteger;
					break;

				case TypeCode.Object:
					DataGridTextBoxColumn columnObject = new DataGridTextBoxColumn();
					columnObject.NullText = "NA";
					gsColumn = columnObject;
					break;

				case TypeCode.String:
					DataGridTextBoxColumn columnString = new DataGridTextBoxColumn();
					columnString.Alignment = HorizontalAlignment.Left;
					columnString.NullText = "";
					// MaxLength -1 means no length limit on the column, so the editor becomes
					// multiline instead of being capped.
					if (dcSchema.MaxLength == -1) columnString.TextBox.Multiline = true;
					else columnString.TextBox.MaxLength = dcSchema.MaxLength;
					gsColumn = columnString;
					break;
			}
			return gsColumn;
		}
		#endregion

		#region subclasses
		public class SpecialFields
		{
			public enum Behaviour
			{
				Normal,
				Hidden,
				ReadOnly
			}

			private Hashtable htSpecialFields;

			public SpecialFields()
			{
				htSpecialFields = new Hashtable();
			}

			public bool Add(string strName, Behaviour bAction)
			{
				bool bOutcome = false;
				// Normal is the default for any name not stored, so adding Normal stores nothing
				// and returns false.
				if (bAction != Behaviour.Normal)
				{
					if (htSpecialFields.Contains(strName))
					{
						// Changing an existing entry returns false; only a new name returns true.
						htSpecialFields[strName] = bAction;
					}
					else
					{
						htSpecialFields.Add(strName, bAction);
						bOutcome = true;
					}
				}
				return bOutcome;
			}

			public bool Remove(string strName)
			{
				bool bOutcome = false;
				if (htSpecialFields.Contains(strName))
				{
					htSpecialFields.Remove(strName);
					bOutcome = true;
				}
				return bOutcome;
			}

			/// <summary>
			/// Lookup is an exact match on the key, so a name must be stored exactly as the
			/// column's ColumnName.
			/// </summary>
			public Behaviour GetBehaviour(string strName)
			{
				Behaviour bOutcome = Behaviour.Normal;
				if (htSpecialFields.Contains(strName))
				{
					bOutcome = (Behaviour)htSpecialFields[strName];
				}
				return bOutcome;
			}
		}
		#endregion
	}
}
