using System;
using System.Drawing;
using System.Windows.Forms;

using GalroRo.Interior.Forms.Collections;

namespace GalroRo.Interior.Forms.Dialogs
{
	/// <summary>
	/// The find / replace dialog of a SearchReplace. Its buttons fire the owner's search actions;
	/// ChangeVersion counts the edits, so the owner reads the fields back only after a change.
	/// </summary>
	internal class SearchReplace_Form : Form
	{
		private SearchReplace m_srOwner;
		/// <summary>
		/// Grows with every edit and every stored search; the owner compares it with the value it
		/// last saw.
		/// </summary>
		private int m_intChangeVersion = 0;

		private ComboBox cbFindWhat = new ComboBox();
		private ComboBox cbReplaceWith = new ComboBox();
		private ComboBox cbMeathod = new ComboBox();
		private CheckBox chkWholeWordOnly = new CheckBox();
		private CheckBox chkMatchCase = new CheckBox();
		private RadioButton rbUp = new RadioButton();
		private RadioButton rbDown = new RadioButton();
		private RadioButton rbDocument = new RadioButton();
		private RadioButton rbSelection = new RadioButton();
		private Button btnFindNext = new Button();
		private Button btnReplace = new Button();
		private Button btnReplaceAll = new Button();
		private Button btnClose = new Button();
		private Label lblReplaceWith;
		/// <summary>
		/// The two lists keep the recent entries in the drop-downs of the find and replace boxes.
		/// </summary>
		private MRUList m_mruFindWhat;
		private MRUList m_mruReplaceWith;

		internal SearchReplace_Form(SearchReplace srOwner)
		{
			m_srOwner = srOwner;
			m_mruFindWhat = new MRUList(cbFindWhat);
			m_mruReplaceWith = new MRUList(cbReplaceWith);

			// A Find-only dialog hides the replace label, box and buttons.
			Text = srOwner.ReplaceEnabled ? "Find and Replace" : "Find";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			ClientSize = new Size(420, 170);

			AddLabel("Find what:", 8);
			Place(cbFindWhat, 90, 8, 220);
			// The label is placed 3 pixels lower than the combo so its text lines up with the
			// combo's text.
			lblReplaceWith = AddLabel("Replace with:", 36);
			Place(cbReplaceWith, 90, 36, 220);
			Place(chkWholeWordOnly, 8, 66, 150).Text = "Whole word only";
			Place(chkMatchCase, 8, 90, 150).Text = "Match case";
			AddLabel("Use:", 116);
			Place(cbMeathod, 50, 114, 110);
			Place(rbDocument, 170, 66, 70).Text = "Document";
			Place(rbSelection, 240, 66, 70).Text = "Selection";
			Place(rbUp, 170, 90, 70).Text = "Up";
			Place(rbDown, 240, 90, 70).Text = "Down";
			Place(btnFindNext, 320, 8, 92).Text = "Find Next";
			Place(btnReplace, 320, 36, 92).Text = "Replace";
			Place(btnReplaceAll, 320, 64, 92).Text = "Replace All";
			Place(btnClose, 320, 140, 92).Text = "Close";
			// The scope and direction pairs sit in two panels so each pair switches on its own.
			GroupPair(rbDocument, rbSelection);
			GroupPair(rbUp, rbDown);

			cbMeathod.DropDownStyle = ComboBoxStyle.DropDownList;
			cbMeathod.Items.AddRange(new object[] { SearchReplace.Meathod.Normal, SearchReplace.Meathod.WildCard, SearchReplace.Meathod.RegEx });
			// Index 0 is Normal; SearchMeathod needs a selected item, as casting a null
			// SelectedItem to the enum throws.
			cbMeathod.SelectedIndex = 0;
			rbDocument.Checked = true;
			rbDown.Checked = true;
			lblReplaceWith.Visible = cbReplaceWith.Visible = btnReplace.Visible = btnReplaceAll.Visible = srOwner.ReplaceEnabled;
			AcceptButton = btnFindNext;
			CancelButton = btnClose;

			// Attached only after the defaults are set, so setting up the dialog leaves
			// ChangeVersion at 0.
			cbFindWhat.TextChanged += Field_Changed;
			cbReplaceWith.TextChanged += Field_Changed;
			cbMeathod.SelectedIndexChanged += Field_Changed;
			chkWholeWordOnly.CheckedChanged += Field_Changed;
			chkMatchCase.CheckedChanged += Field_Changed;
			// Checking one button of a pair unchecks the other and both raise CheckedChanged, so
			// one handler per pair sees every switch.
			rbUp.CheckedChanged += Field_Changed;
			rbSelection.CheckedChanged += Field_Changed;
			btnFindNext.Click += btnFindNext_Click;
			btnReplace.Click += btnReplace_Click;
			btnReplaceAll.Click += btnReplaceAll_Click;
			btnClose.Click += btnClose_Click;
		}

		public int ChangeVersion { get { return m_intChangeVersion; } }

		public string FindWhat
		{
			get { return cbFindWhat.Text; }
			set { cbFindWhat.Text = value; }
		}

		public string FindWhatMRU
		{
			get { return m_mruFindWhat.GetList(); }
			set { m_mruFindWhat.SetList(value); }
		}

		public string ReplaceWith
		{
			get { return cbReplaceWith.Text; }
			set { cbReplaceWith.Text = value; }
		}

		public string ReplaceWithMRU
		{
			get { return m_mruReplaceWith.GetList(); }
			set { m_mruReplaceWith.SetList(value); }
		}

		public SearchReplace.Scope SearchScope
		{
			get { return rbSelection.Checked ? SearchReplace.Scope.Selection : SearchReplace.Scope.Document; }
			// Both buttons are set: unchecking one does not check the other.
			set { rbSelection.Checked = value == SearchReplace.Scope.Selection; rbDocument.Checked = !rbSelection.Checked; }
		}

		public bool WholeWordOnly
		{
			get { return chkWholeWordOnly.Checked; }
			set { chkWholeWordOnly.Checked = value; }
		}

		public bool MatchCase
		{
			get { return chkMatchCase.Checked; }
			set { chkMatchCase.Checked = value; }
		}

		public SearchReplace.Meathod SearchMeathod
		{
			get { return (SearchReplace.Meathod)cbMeathod.SelectedItem; }
			set { cbMeathod.SelectedItem = value; }
		}

		public SearchReplace.Direction SearchDirection
		{
			get { return rbUp.Checked ? SearchReplace.Direction.Up : SearchReplace.Direction.Down; }
			set { rbUp.Checked = value == SearchReplace.Direction.Up; rbDown.Checked = !rbUp.Checked; }
		}

		private Label AddLabel(string strText, int intTop)
		{
			Label lblNew = new Label();
			lblNew.Text = strText;
			// A label takes the left 80 pixels of its row; the fields start at 90.
			Place(lblNew, 8, intTop + 3, 80);
			return lblNew;
		}

		/// <summary>
		/// Returns the control so a caller can set its Text in the same statement.
		/// </summary>
		private Control Place(Control ctrlPlace, int intLeft, int intTop, int intWidth)
		{
			ctrlPlace.Location = new Point(intLeft, intTop);
			ctrlPlace.Width = intWidth;
			Controls.Add(ctrlPlace);
			return ctrlPlace;
		}

		private void GroupPair(RadioButton rbFirst, RadioButton rbSecond)
		{
			Panel pnlPair = new Panel();
			// The panel covers both buttons, then they move to panel coordinates before being
			// added. Document (170, 66) and Selection (240, 66) give a panel at 170, 66 that is
			// 140 wide, with the buttons at 0 and 70.
			pnlPair.Bounds = Rectangle.Union(rbFirst.Bounds, rbSecond.Bounds);
			rbFirst.Left -= pnlPair.Left; rbFirst.Top -= pnlPair.Top;
			rbSecond.Left -= pnlPair.Left; rbSecond.Top -= pnlPair.Top;
			pnlPair.Controls.Add(rbFirst);
			pnlPair.Controls.Add(rbSecond);
			Controls.Add(pnlPair);
		}

		/// <summary>
		/// Counts every edit, including each keystroke in the two text boxes.
		/// </summary>
		private void Field_Changed(object sender, EventArgs e) { m_intChangeVersion++; }

		private void btnFindNext_Click(object sender, EventArgs e)
		{
			// Stored before firing, so the owner sees the updated lists and version. Find Next
			// stores only the search text.
			StoreEntries(false);
			m_srOwner.FireFindNext();
		}

		private void btnReplace_Click(object sender, EventArgs e)
		{
			StoreEntries(true);
			m_srOwner.FireReplace();
		}

		private void btnReplaceAll_Click(object sender, EventArgs e)
		{
			StoreEntries(true);
			m_srOwner.FireReplaceAll();
		}

		/// <summary>
		/// Puts the entries on top of their MRU lists; the lists count as an edit.
		/// </summary>
		private void StoreEntries(bool bReplace)
		{
			m_mruFindWhat.StoreCurrent();
			if (bReplace) m_mruReplaceWith.StoreCurrent();
			m_intChangeVersion++;
		}

		private void btnClose_Click(object sender, EventArgs e) { Close(); }
	}
}
