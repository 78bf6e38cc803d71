/*
 * Shows a list of documents with a check box on each row and lets the user act on all, some or
 * none of them. The caller adds columns first, each with a dotted property path. It then adds
 * documents, and each row's cells are read from the document by reflection and each row starts
 * checked. ActionVerb fills in the title and the button texts. After the form closes, DialogResult
 * is Yes for All or Selected, No for None, or Cancel. GetActionDocuments then returns the objects
 * of the checked rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;

namespace GalroRo.Interior.Forms.Dialogs
{
	public class MultiDocumentAction_Dialog : Form
	{
		#region Private Properties

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnActAll;
		private System.Windows.Forms.Button btnActSelected;
		private System.Windows.Forms.Button btnActNone;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.ListView lvDocuments;

		/// <summary>
		/// Prepended to the title and button texts by UpdateLabels; until it is set, the designer
		/// texts containing "#Act#" remain.
		/// </summary>
		private string m_strActionVerb = String.Empty;

		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors

		public MultiDocumentAction_Dialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Properties

		public string Message
		{
			get { return lblMessage.Text; }
			set { lblMessage.Text = value; }
		}

		public string ActionVerb
		{
			get { return m_strActionVerb; }
			set
			{
				if (m_strActionVerb != value)
				{
					m_strActionVerb = value;
					UpdateLabels();
				}
			}
		}

		#endregion

		#region Utility Methods

		/// <summary>
		/// Call this before adding documents, because Row_Add reads the columns only at the moment
		/// each row is added.
		/// </summary>
		public void AddColumn(string strName, string strPropertyPath)
		{
			Column_Add(strName, strPropertyPath);
		}

		public void ClearDocument()
		{
			lvDocuments.Items.Clear();
		}

		public void AddDocument(object objDocument)
		{
			Row_Add(objDocument);
		}


		public void AddDocuments(object[] aobjDocuments)
		{
			for (int i = 0; i < aobjDocuments.Length; i++)
			{
				Row_Add(aobjDocuments[i]);
			}
		}

		/// <summary>
		/// Returns the Tag objects of the checked rows in list order, or an empty array when
		/// nothing is checked.
		/// </summary>
		public object[] GetActionDocuments()
		{
			object[] aobjActionDocuments = new object[lvDocuments.CheckedItems.Count];

			for (int i = 0; i < lvDocuments.CheckedItems.Count; i++)
			{
				aobjActionDocuments[i] = lvDocuments.CheckedItems[i].Tag;
			}

			return aobjActionDocuments;
		}

		#endregion

		#region Events

		private void MultiDocumentAction_Dialog_Load(object sender, EventArgs e)
		{
			UpdateSizes();
			UpdateGUI();

			// Rows are normally added before Load, so the columns are widened here to fit their
			// content.
			lvDocuments.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		private void MultiDocumentAction_Dialog_Resize(object sender, EventArgs e)
		{
			UpdateSizes();
		}

		private void lvDocuments_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			UpdateGUI();
		}

		private void btnActAll_Click(object sender, EventArgs e)
		{
			// Checking every row makes GetActionDocuments return all the documents; the button's
			// DialogResult of Yes becomes the form's result on Close.
			for (int i = 0; i < lvDocuments.Items.Count; i++)
			{
				lvDocuments.Items[i].Checked = true;
			}
			Close();
		}

		private void btnActSelected_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// None and Cancel leave the check states alone, so the caller tells them apart from the
		/// Selected button only by DialogResult No or Cancel.
		/// </summary>
		private void btnActNone_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		#endregion

		#region Utility Private Methods

		private void UpdateGUI()
		{
			int iAll = lvDocuments.Items.Count;
			int iSelected = lvDocuments.CheckedItems.Count;

			btnActAll.Enabled = iAll > 0;
			// Act Selected needs at least one checked row, and Act All needs at least one row.
			btnActSelected.Enabled = iSelected > 0;
		}

		private void UpdateSizes()
		{
			Graphics graphics = lblMessage.CreateGraphics();
			SizeF sizefMessage = graphics.MeasureString(lblMessage.Text, lblMessage.Font, lblMessage.Width);
			graphics.Dispose();

			// The text is measured wrapped to the label's width, with 20% extra height; a measured
			// height of 30 gives 36.
			lblMessage.Height = (int) (sizefMessage.Height * 1.2);

			lvDocuments.Top = lblMessage.Bottom + 4;
			// The list starts 4 pixels below the label and ends 4 pixels above the buttons: Top is
			// Bottom+4, and Height subtracts 8.
			lvDocuments.Height = btnActAll.Top - lblMessage.Bottom - 8;
		}

		private void UpdateLabels()
		{
			// For example, the verb "Delete" gives "Delete Multiple Documents", "Delete All",
			// "Delete Selected" and "Delete None".
			Text = m_strActionVerb + " Multiple Documents";
			btnActAll.Text = m_strActionVerb + " All";
			btnActSelected.Text = m_strActionVerb + " Selected";
			btnActNone.Text = m_strActionVerb + " None";
		}

		#endregion

		#region Utility Methods

		public ColumnHeader Column_Add(string strName, string strPropertyPath)
		{
			// Columns are looked up by Name, so adding the same name again only replaces its
			// property path in Tag.
			ColumnHeader column = lvDocuments.Columns[strName];

			if (column == null)
			{
				//create a new one coming back
				column = new ColumnHeader();
				column.Text = strName;
				column.Name = strName;
				lvDocuments.Columns.Add(column);
			}

			if (column != null)
			{
				column.Tag = strPropertyPath;
			}

			return column;
		}

		public void Row_Add(object objValue)
		{
			ListViewItem lviRow = new ListViewItem();

			string strValue;
			ColumnHeader column;

			for (int i = 0; i < lvDocuments.Columns.Count; i++)
			{
				column = lvDocuments.Columns[i];
				// Each column's Tag holds its property path; the first column's value becomes the
				// item text, and the rest become subitems in column order.
				strValue = PropertyPathToValue(objValue, (string)column.Tag).ToString();

				if (i == 0)
				{
					lviRow.Text = strValue;
				}
				else
				{
					lviRow.SubItems.Add(strValue);
				}
			}

			// New rows start checked, and Tag keeps the original document so GetActionDocuments
			// can return it.
			lviRow.Checked = true;
			lviRow.Tag = objValue;
			lvDocuments.Items.Add(lviRow);
		}

		public object PropertyPathToValue(object objSource, string strPath)
		{
			object objValue = objSource;
			try
			{
				Type type;
				// Each segment is read from the previous result; for "Owner.Name", Owner is read
				// from the document and then Name is read from that value.
				string[] astrProperty = strPath.Split('.');
				PropertyInfo propertyInfo;

				for (int i = 0; i < astrProperty.Length; i++)
				{
					type = objValue.GetType();

					propertyInfo = type.GetProperty(astrProperty[i]);
					objValue = propertyInfo.GetValue(objValue, null);
				}
			}
			catch
			{
				objValue = null;
				// Any exception along the path reaches the caller, so Row_Add stops before the row
				// is added to the list.
				throw;
			}

			return objValue;
		}

		#endregion

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnActAll = new System.Windows.Forms.Button();
			this.btnActSelected = new System.Windows.Forms.Button();
			this.btnActNone = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			this.lvDocuments = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(323, 181);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(97, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnActAll
			// 
			this.btnActAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnActAll.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnActAll.Location = new System.Drawing.Point(14, 181);
			this.btnActAll.Name = "btnActAll";
			this.btnActAll.Size = new System.Drawing.Size(97, 23);
			this.btnActAll.TabIndex = 2;
			this.btnActAll.Text = "#Act# All";
			this.btnActAll.UseVisualStyleBackColor = true;
			this.btnActAll.Click += new System.EventHandler(this.btnActAll_Click);
			// 
			// btnActSelected
			// 
			this.btnActSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnActSelected.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnActSelected.Location = new System.Drawing.Point(117, 181);
			this.btnActSelected.Name = "btnActSelected";
			this.btnActSelected.Size = new System.Drawing.Size(97, 23);
			this.btnActSelected.TabIndex = 3;
			this.btnActSelected.Text = "#Act# Selected";
			this.btnActSelected.UseVisualStyleBackColor = true;
			this.btnActSelected.Click += new System.EventHandler(this.btnActSelected_Click);
			// 
			// btnActNone
			// 
			this.btnActNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnActNone.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btnActNone.Location = new System.Drawing.Point(220, 181);
			this.btnActNone.Name = "btnActNone";
			this.btnActNone.Size = new System.Drawing.Size(97, 23);
			this.btnActNone.TabIndex = 4;
			this.btnActNone.Text = "#Act# None";
			this.btnActNone.UseVisualStyleBackColor = true;
			this.btnActNone.Click += new System.EventHandler(this.btnActNone_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblMessage.Location = new System.Drawing.Point(12, 13);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(408, 45);
			this.lblMessage.TabIndex = 5;
			this.lblMessage.Text = "-";
			// 
			// lvDocuments
			// 
			this.lvDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lvDocuments.CheckBoxes = true;
			this.lvDocuments.FullRowSelect = true;
			this.lvDocuments.Location = new System.Drawing.Point(14, 61);
			this.lvDocuments.Name = "lvDocuments";
			this.lvDocuments.Size = new System.Drawing.Size(406, 114);
			this.lvDocuments.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lvDocuments.TabIndex = 6;
			this.lvDocuments.UseCompatibleStateImageBehavior = false;
			this.lvDocuments.View = System.Windows.Forms.View.Details;
			this.lvDocuments.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvDocuments_ItemChecked);
			// 
			// MultiDocumentAction_Dialog
			// 
			this.AcceptButton = this.btnActAll;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 216);
			this.Controls.Add(this.lvDocuments);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.btnActNone);
			this.Controls.Add(this.btnActSelected);
			this.Controls.Add(this.btnActAll);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(440, 250);
			this.Name = "MultiDocumentAction_Dialog";
			this.ShowIcon = false;
			this.Text = "#Act# Multiple Documents";
			this.Resize += new System.EventHandler(this.MultiDocumentAction_Dialog_Resize);
			this.Load += new System.EventHandler(this.MultiDocumentAction_Dialog_Load);
			this.ResumeLayout(false);

		}

		#endregion
	}

}
