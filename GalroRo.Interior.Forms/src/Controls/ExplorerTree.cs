/*
 * A folder-browser user control that shows a Desktop-rooted tree with My Documents, My Computer,
 * network places, favorites and user-added folders, plus an optional toolbar and address box. Tree
 * nodes are filled lazily: each expandable node holds one placeholder child, and expanding it asks
 * the nearest ancestor whose Tag is a FileStorage object to add real children, given the relative
 * path built from the untagged node texts in between. Typed or assigned paths are matched against
 * drive or named patterns and then walked part by part down the tree. Selecting a node updates the
 * address text and history and raises PathChanged. Nodes_Initialise, run from Load, must come
 * before any navigation because it sets the root and My Computer nodes.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using GalroRo.Windows.API;
using GalroRo.Windows.API.MPR;
using GalroRo.Windows.API.Wrapper;

using GalroRo.Interior.Forms.Collections;

///////////////////////////////////////////////////////////////////////////////
// 
//  Namespace for objects, controls, etc.
//
///////////////////////////////////////////////////////////////////////////////

namespace GalroRo.Interior.Forms.Controls
{
	#region ExplorerTree
	/// <summary>
	/// Summary description for ExplorerTree.
	/// </summary>
	[ToolboxBitmap(typeof(ExplorerTree), "Controls.ExplorerTree.gif")]
	[DefaultEvent("PathChanged")]
	public class ExplorerTree : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.TreeView tvwMain;
		private System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Desktop node created by Nodes_Initialise; named paths, the special folders and
		/// user-added folders all hang beneath it, and named-path resolution starts here.
		/// </summary>
		private TreeNode m_tnRootNode;
		/// <summary>
		/// Drive-letter paths are resolved starting from this node, because drive nodes are its
		/// children and carry the drive text such as "C:" as their Name.
		/// </summary>
		private TreeNode m_tnMyComputer;
		private ToolStrip toolStrip;
		private ToolStripButton tsbAdd;
		private ToolStripButton tsbBack;
		private ToolStripButton tsbForward;
		private ToolStripButton tsbUp;
		private ToolStripButton tsbRefresh;
		private ToolStripButton tsbHome;

		public delegate void PathChangedEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Backing delegate for PathChanged; it is only invoked from Path_UpdateEditor, and only
		/// when the address text actually changes.
		/// </summary>
		private PathChangedEventHandler m_eventPathChanged;

		private bool m_bShowMyDocuments = true;
		private bool m_bShowMyFavorites = true;
		private bool m_bShowMyNetwork = true;
		private bool m_bShowAddressbar = true;
		private bool m_bShowToolbar = true;
		/// <summary>
		/// Used by the Home button and checked on Load; it must be in a form that Path_PathToNode's
		/// patterns accept, or navigation finds nothing.
		/// </summary>
		private string m_strHomePath = "My Documents";
		/// <summary>
		/// Path_UpdateEditor adds each newly selected named path here; the Back and Forward
		/// handlers clear AllowAdd while they navigate.
		/// </summary>
		HistoryList m_hlPathHistory = new HistoryList(true);

		/// <summary>
		/// Node under the cursor at the last right mouse-down; null when the click landed on empty
		/// space.
		/// </summary>
		TreeNode m_tnRightClick = null;

		public ExplorerTree()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExplorerTree));
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnGo = new System.Windows.Forms.Button();
			this.tvwMain = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.tsbAdd = new System.Windows.Forms.ToolStripButton();
			this.tsbBack = new System.Windows.Forms.ToolStripButton();
			this.tsbForward = new System.Windows.Forms.ToolStripButton();
			this.tsbUp = new System.Windows.Forms.ToolStripButton();
			this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
			this.tsbHome = new System.Windows.Forms.ToolStripButton();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtPath
			// 
			this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtPath.Location = new System.Drawing.Point(0, 28);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(220, 20);
			this.txtPath.TabIndex = 61;
			this.toolTip.SetToolTip(this.txtPath, "Current directory");
			this.txtPath.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtPath_KeyUp);
			// 
			// btnGo
			// 
			this.btnGo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnGo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnGo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnGo.ForeColor = System.Drawing.Color.White;
			this.btnGo.Image = ((System.Drawing.Image)(resources.GetObject("btnGo.Image")));
			this.btnGo.Location = new System.Drawing.Point(218, 26);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(22, 22);
			this.btnGo.TabIndex = 60;
			this.toolTip.SetToolTip(this.btnGo, "Go to the directory");
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// tvwMain
			// 
			this.tvwMain.AllowDrop = true;
			this.tvwMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tvwMain.BackColor = System.Drawing.Color.White;
			this.tvwMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tvwMain.HideSelection = false;
			this.tvwMain.HotTracking = true;
			this.tvwMain.ImageIndex = 0;
			this.tvwMain.ImageList = this.imageList;
			this.tvwMain.Location = new System.Drawing.Point(0, 52);
			this.tvwMain.Name = "tvwMain";
			this.tvwMain.SelectedImageIndex = 2;
			this.tvwMain.ShowLines = false;
			this.tvwMain.ShowRootLines = false;
			this.tvwMain.Size = new System.Drawing.Size(240, 283);
			this.tvwMain.TabIndex = 59;
			this.tvwMain.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvwMain_BeforeExpand);
			this.tvwMain.DoubleClick += new System.EventHandler(this.tvwMain_DoubleClick);
			this.tvwMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwMain_AfterSelect);
			this.tvwMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvwMain_MouseDown);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			this.imageList.Images.SetKeyName(4, "");
			this.imageList.Images.SetKeyName(5, "");
			this.imageList.Images.SetKeyName(6, "");
			this.imageList.Images.SetKeyName(7, "");
			this.imageList.Images.SetKeyName(8, "");
			this.imageList.Images.SetKeyName(9, "");
			this.imageList.Images.SetKeyName(10, "");
			this.imageList.Images.SetKeyName(11, "");
			this.imageList.Images.SetKeyName(12, "");
			this.imageList.Images.SetKeyName(13, "");
			this.imageList.Images.SetKeyName(14, "");
			this.imageList.Images.SetKeyName(15, "");
			this.imageList.Images.SetKeyName(16, "");
			this.imageList.Images.SetKeyName(17, "");
			this.imageList.Images.SetKeyName(18, "");
			this.imageList.Images.SetKeyName(19, "");
			this.imageList.Images.SetKeyName(20, "");
			this.imageList.Images.SetKeyName(21, "");
			this.imageList.Images.SetKeyName(22, "");
			this.imageList.Images.SetKeyName(23, "");
			this.imageList.Images.SetKeyName(24, "");
			this.imageList.Images.SetKeyName(25, "");
			this.imageList.Images.SetKeyName(26, "");
			this.imageList.Images.SetKeyName(27, "");
			this.imageList.Images.SetKeyName(28, "");
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbAdd,
            this.tsbBack,
            this.tsbForward,
            this.tsbUp,
            this.tsbRefresh,
            this.tsbHome});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip.Size = new System.Drawing.Size(240, 25);
			this.toolStrip.TabIndex = 72;
			this.toolStrip.Text = "toolStrip";
			// 
			// tsbAdd
			// 
			this.tsbAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsbAdd.Image")));
			this.tsbAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAdd.Name = "tsbAdd";
			this.tsbAdd.Size = new System.Drawing.Size(23, 22);
			this.tsbAdd.Text = "Add";
			this.tsbAdd.Click += new System.EventHandler(this.tsbAdd_Click);
			// 
			// tsbBack
			// 
			this.tsbBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbBack.Image = ((System.Drawing.Image)(resources.GetObject("tsbBack.Image")));
			this.tsbBack.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbBack.Name = "tsbBack";
			this.tsbBack.Size = new System.Drawing.Size(23, 22);
			this.tsbBack.Text = "Back";
			this.tsbBack.Click += new System.EventHandler(this.tsbBack_Click);
			// 
			// tsbForward
			// 
			this.tsbForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbForward.Image = ((System.Drawing.Image)(resources.GetObject("tsbForward.Image")));
			this.tsbForward.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbForward.Name = "tsbForward";
			this.tsbForward.Size = new System.Drawing.Size(23, 22);
			this.tsbForward.Text = "Forward";
			this.tsbForward.Click += new System.EventHandler(this.tsbForward_Click);
			// 
			// tsbUp
			// 
			this.tsbUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbUp.Image = ((System.Drawing.Image)(resources.GetObject("tsbUp.Image")));
			this.tsbUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbUp.Name = "tsbUp";
			this.tsbUp.Size = new System.Drawing.Size(23, 22);
			this.tsbUp.Text = "Up";
			this.tsbUp.Click += new System.EventHandler(this.tsbUp_Click);
			// 
			// tsbRefresh
			// 
			this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tsbRefresh.Image")));
			this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRefresh.Name = "tsbRefresh";
			this.tsbRefresh.Size = new System.Drawing.Size(23, 22);
			this.tsbRefresh.Text = "Refresh";
			this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
			// 
			// tsbHome
			// 
			this.tsbHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbHome.Image = ((System.Drawing.Image)(resources.GetObject("tsbHome.Image")));
			this.tsbHome.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbHome.Name = "tsbHome";
			this.tsbHome.Size = new System.Drawing.Size(23, 22);
			this.tsbHome.Text = "Home";
			this.tsbHome.Click += new System.EventHandler(this.tsbHome_Click);
			// 
			// ExplorerTree
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.txtPath);
			this.Controls.Add(this.btnGo);
			this.Controls.Add(this.tvwMain);
			this.Name = "ExplorerTree";
			this.Size = new System.Drawing.Size(240, 335);
			this.Load += new System.EventHandler(this.ExplorerTree_Load);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Properties

		/// <summary>
		/// Setting this re-lays out the child controls at once through UpdateControls.
		/// </summary>
		public bool ShowAddressbar 
		{ 
			set 
			{ 
				m_bShowAddressbar = value; 
				UpdateControls(); 
			}
			get { return m_bShowAddressbar; }
		}

		public bool ShowToolbar 
		{ 
			set 
			{ 
				m_bShowToolbar = value; 
				UpdateControls(); 
			}
			get { return m_bShowToolbar; }
		}

		/// <summary>
		/// The setter only re-runs layout; Nodes_Initialise reads this flag, so the tree gains or
		/// loses the node only when it is rebuilt, which happens on Load. The same holds for
		/// ShowMyFavorites and ShowMyNetwork.
		/// </summary>
		public bool ShowMyDocuments 
		{ 
			set 
			{ 
				m_bShowMyDocuments = value; 
				UpdateControls(); 
			}
			get { return m_bShowMyDocuments; }
		}

		public bool ShowMyFavorites 
		{ 
			set 
			{ 
				m_bShowMyFavorites = value; 
				UpdateControls(); 
			}
			get { return m_bShowMyFavorites; }
		}

		public bool ShowMyNetwork 
		{ 
			set 
			{ 
				m_bShowMyNetwork = value; 
				UpdateControls(); 
			}
			get { return m_bShowMyNetwork; }
		}

		[Description("The currently selected file path")]
			[Category("Appearance")]
			public string CurrentFilePath
		{
			// The setter navigates with partial matches allowed, so the deepest node that could be
			// reached gets selected. The getter returns an empty string when the selected node's
			// storage root is not a file source, such as My Computer or a network node.
			set { Path_NavigateTo(value, true); }
			get { return Path_NodeToFull(tvwMain.SelectedNode); }
		}

		[Category("Appearance"), Description("The currently selected named path")]
		public string CurrentNamedPath
		{
			// Built from the root storage's display name plus the node texts below it, for example
			// "My Documents\Work\", with a trailing separator.
			get { return Path_NodeToNamed(tvwMain.SelectedNode); }
		}

		public string LastClickedFilePath
		{
			get
			{
				// Empty when the last right-click missed every node; otherwise the full file
				// system path of that node, which may also be empty for non-file roots.
				if (m_tnRightClick != null)
				{
					return Path_NodeToFull(m_tnRightClick);
				}
				else return string.Empty;
			}
		}

		#endregion

		public event PathChangedEventHandler PathChanged
		{
			add { m_eventPathChanged += new PathChangedEventHandler(value); }
			remove { m_eventPathChanged -= new PathChangedEventHandler(value); }
		}

		#region Methods

		/// <summary>
		/// Prefixes are checked case-insensitively in a fixed order: My Documents first, then
		/// Desktop, then Favorites. With a Personal folder of C:\Docs, the input C:\Docs\Work
		/// becomes "My Documents\Work"; input matching none of the three comes back unchanged.
		/// </summary>
		public string FullPathToNamedPath(string strSource)
		{
			string strRoot;

			strRoot = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			if (string.Compare(strSource, 0, strRoot, 0, strRoot.Length, true) == 0)
			{
				return strSource.Replace(strRoot, "My Documents");
			}
			else
			{
				strRoot = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				if (string.Compare(strSource, 0, strRoot, 0, strRoot.Length, true) == 0)
				{
					return strSource.Replace(strRoot, "Desktop");
				}
				else
				{
					strRoot = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
					if (string.Compare(strSource, 0, strRoot, 0, strRoot.Length, true) == 0)
					{
						return strSource.Replace(strRoot, "My Favorites");
					}
					else return strSource;
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// The tree must exist before layout and before the home path is resolved. Path_PathToNode
		/// is called with partial matching off, so a home path that cannot be fully resolved
		/// returns null and My Documents is expanded instead; neither call selects a node.
		/// </summary>
		private void ExplorerTree_Load(object sender, System.EventArgs e)
		{
			Nodes_Initialise();
			UpdateControls();

			if (Path_PathToNode(m_strHomePath, false) == null)
			{
				Path_PathToNode("My Documents", false);
			}

			UpdateGUI();
		}

		#region Toolbar Events

		private void tsbAdd_Click(object sender, System.EventArgs e)
		{
			string strRoot, strPath;
			FolderBrowserDialog dlgFolder = new FolderBrowserDialog();

			dlgFolder.Description = "Add Folder in Explorer Tree";
			dlgFolder.ShowNewFolderButton = true;
			dlgFolder.SelectedPath = txtPath.Text;
			if (dlgFolder.ShowDialog() == DialogResult.OK)
			{
				strPath = dlgFolder.SelectedPath;
				// The name shown is the text after the last directory separator of the chosen path.
				strRoot = strPath.Substring(strPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
				// The folder becomes a top-level child of Desktop with its own storage Tag, so
				// paths below it are built relative to the chosen folder.
				Nodes_AddUserFolder(strRoot, strPath);
			}
		}

		private void tsbBack_Click(object sender, System.EventArgs e)
		{
			// With adding switched off, the selection change made by Path_NavigateTo, which
			// reaches Path_UpdateEditor through AfterSelect, is not recorded as a new history
			// entry; adding is switched back on afterwards, whether or not a move happened.
			m_hlPathHistory.AllowAdd = false;
			if (m_hlPathHistory.MoveBack())
			{
				Path_NavigateTo(m_hlPathHistory.CurrentEntry, true);
			}
			m_hlPathHistory.AllowAdd = true;
		}

		private void tsbForward_Click(object sender, System.EventArgs e)
		{
			m_hlPathHistory.AllowAdd = false;
			if (m_hlPathHistory.MoveForward())
			{
				Path_NavigateTo(m_hlPathHistory.CurrentEntry, true);
			}
			m_hlPathHistory.AllowAdd = true;
		}

		private void tsbUp_Click(object sender, System.EventArgs e)
		{
			// The Up button is only enabled by UpdateGUI while the selected node has a parent.
			// Assigning SelectedNode raises AfterSelect, which updates the address text and
			// history.
			TreeNode tnParent = tvwMain.SelectedNode.Parent;
			if (tnParent != null)
			{
				tvwMain.SelectedNode = tnParent;
			}
		}

		private void tsbRefresh_Click(object sender, System.EventArgs e)
		{
			if (tvwMain.SelectedNode != null)
			{
				// Forcing the refill discards every child below the node, including expanded
				// subfolders, and rebuilds one level with fresh placeholders.
				Node_EnsureContent(tvwMain.SelectedNode, true);
			}
		}

		private void tsbHome_Click(object sender, System.EventArgs e)
		{
			Path_NavigateTo(m_strHomePath, true);
		}

		#endregion

		#region Path Events

		public void btnGo_Click(object sender, System.EventArgs e)
		{
			Path_NavigateTo(txtPath.Text, true);
		}

		#endregion

		#region Tree Events

		private void tvwMain_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Fills the node only on its first expansion, while its placeholder child is still
			// present.
			Node_EnsureContent(e.Node, false);
		}

		private void tvwMain_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			Path_UpdateEditor(e.Node);
		}

		private void tvwMain_DoubleClick(object sender, System.EventArgs e)
		{
			TreeNode tnCheck = tvwMain.SelectedNode;

			if (!tnCheck.IsExpanded)
			{
				tnCheck.Collapse();
			}
			else
			{
				tnCheck.Expand();
			}
		}

		private void tvwMain_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// GetNodeAt returns null when no node is under the point, which
				// LastClickedFilePath then reports as an empty string.
				m_tnRightClick = tvwMain.GetNodeAt(e.X, e.Y);
			}
		}

		#endregion

		#region Path Events

		private void txtPath_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter navigates with partial matches allowed, the same as the Go button; focus is
			// put back in the text box.
			if (e.KeyValue == (int)Keys.Enter)
			{
				Path_NavigateTo(txtPath.Text, true);
				txtPath.Focus();
			}
		}

		#endregion

		#endregion

		#region Display Methods

		/// <summary>
		/// Chooses among four layouts with 3-pixel gaps. With both bars shown at the designer
		/// sizes, the tree height is 335 minus (25 + 20 + 6) = 284. The Go button sits 2 pixels
		/// above the text box so the 22-pixel button lines up with the 20-pixel box.
		/// </summary>
		private void UpdateControls()
		{
			if (!m_bShowAddressbar && !m_bShowToolbar)
			{
				tvwMain.Top = 0;
				txtPath.Visible = false;
				btnGo.Visible = false;
				toolStrip.Visible = false;
				tvwMain.Height = this.Height;
			}
			else
			{
				if (m_bShowToolbar && !m_bShowAddressbar)
				{
					tvwMain.Top = toolStrip.Bottom + 3;
					txtPath.Visible = false;
					btnGo.Visible = false;
					tvwMain.Height = (this.Height - (toolStrip.Height + 3));
					toolStrip.Visible = true;
				}
				else if (m_bShowAddressbar && !m_bShowToolbar)
				{
					txtPath.Top = 0;
					btnGo.Top = (txtPath.Top - 2);
					tvwMain.Top = txtPath.Bottom + 3;
					txtPath.Visible = true;
					btnGo.Visible = true;
					tvwMain.Height = (this.Height - (txtPath.Height + 3));
					toolStrip.Visible = false;
				}
				else
				{
					txtPath.Top = toolStrip.Bottom + 3;
					btnGo.Top = (txtPath.Top - 2);
					tvwMain.Top = txtPath.Bottom + 3;
					txtPath.Visible = true;
					btnGo.Visible = true;
					toolStrip.Visible = true;
					tvwMain.Height = (this.Height - (toolStrip.Height + txtPath.Height + 6));
				}
			}
		}

		/// <summary>
		/// Up is enabled only when a node is selected and it has a parent, so it is off at the
		/// Desktop root. Back and Forward follow the history position.
		/// </summary>
		private void UpdateGUI()
		{
			bool bEnable = false;

			if (tvwMain.SelectedNode != null)
			{
				bEnable = (tvwMain.SelectedNode.Parent != null);
			}
			tsbUp.Enabled = bEnable;
			tsbBack.Enabled = (!m_hlPathHistory.IsFirst());
			tsbForward.Enabled = (!m_hlPathHistory.IsLast());
		}

		#endregion

		#region Path Methods

		/// <summary>
		/// Nodes whose storage root is not a file source give an empty named path and leave the
		/// text and history untouched. Comparing case-insensitively keeps a reselect of the same
		/// path from adding a duplicate history entry or raising PathChanged again. The buttons are
		/// updated in every case.
		/// </summary>
		private void Path_UpdateEditor(TreeNode tnSource)
		{
			string strPath = Path_NodeToNamed(tnSource);

			if (strPath.Length > 0)
			{
				// If not equal to the same path, add to history...
				if (string.Compare(txtPath.Text, strPath, true) != 0)
				{
					txtPath.Text = strPath;
					m_hlPathHistory.AddEntry(strPath);
					if (m_eventPathChanged != null)
					{
						m_eventPathChanged(this, EventArgs.Empty);
					}
				}
			}

			UpdateGUI();
		}

		#endregion

		#region Node Methods

		/// <summary>
		/// Clears and rebuilds the fixed top of the tree. Nodes given a Name can be reached by
		/// Path_Expand, which looks up children by Name; My Computer and the network nodes get
		/// none. Each tagged node acts as its own root for paths beneath it.
		/// </summary>
		private void Nodes_Initialise()
		{
			tvwMain.Nodes.Clear();

			// Create Desktop
			m_tnRootNode = new TreeNode();
			m_tnRootNode.Tag = new FileStorageDirectory("Desktop", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
			m_tnRootNode.Text = "Desktop";
			m_tnRootNode.Name = "Desktop";
			m_tnRootNode.ImageIndex = 10;
			m_tnRootNode.SelectedImageIndex = 10;
			tvwMain.Nodes.Add(m_tnRootNode);

			// Add MyDocuments
			if (ShowMyDocuments)
			{
				TreeNode tnMyDocs = new TreeNode();
				tnMyDocs.Tag = new FileStorageDirectory("My Documents", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
				tnMyDocs.Text = "My Documents";
				tnMyDocs.Name = "My Documents";
				tnMyDocs.ImageIndex = 9;
				tnMyDocs.SelectedImageIndex = 9;
				FileStorage.Expand_MarkNode(tnMyDocs);
				m_tnRootNode.Nodes.Add(tnMyDocs);
			}

			// Add MyComputer
			m_tnMyComputer = new TreeNode();
			m_tnMyComputer.Tag = new FileStorageComputer("My Computer");
			m_tnMyComputer.Text = "My Computer";
			m_tnMyComputer.ImageIndex = 12;
			m_tnMyComputer.SelectedImageIndex = 12;
			FileStorage.Expand_MarkNode(m_tnMyComputer);
			m_tnRootNode.Nodes.Add(m_tnMyComputer);
			// This below ensures that the tree is well populated
			// the first time we open it...
			m_tnMyComputer.EnsureVisible();

			// Add Network
			if (ShowMyNetwork)
			{
				TreeNode tnNetworkRoot = new TreeNode();
				// A base FileStorage fills nothing and this node is not marked for expansion, so
				// its only child is the one added directly below.
				tnNetworkRoot.Tag = new FileStorage();
				tnNetworkRoot.Text = "My Network Places";
				tnNetworkRoot.ImageIndex = 13;
				tnNetworkRoot.SelectedImageIndex = 13;
				m_tnRootNode.Nodes.Add(tnNetworkRoot);
				tnNetworkRoot.EnsureVisible();

				TreeNode tnEntireNet = new TreeNode();
				tnEntireNet.Tag = new FileStorageEntireNetwork("Entire Network");
				tnEntireNet.Text = "Entire Network";
				tnEntireNet.ImageIndex = 14;
				tnEntireNet.SelectedImageIndex = 14;
				FileStorage.Expand_MarkNode(tnEntireNet);
				tnNetworkRoot.Nodes.Add(tnEntireNet);
				tnEntireNet.EnsureVisible();
			}

			// Add MyFavorites...
			if (ShowMyFavorites)
			{
				TreeNode tnMyFavorites = new TreeNode();
				tnMyFavorites.Tag = new FileStorageDirectory("My Favorites", Environment.GetFolderPath(Environment.SpecialFolder.Favorites));
				tnMyFavorites.Text = "My Favorites";
				tnMyFavorites.Name = "My Favorites";
				tnMyFavorites.ImageIndex = 26;
				tnMyFavorites.SelectedImageIndex = 26;
				FileStorage.Expand_MarkNode(tnMyFavorites);
				m_tnRootNode.Nodes.Add(tnMyFavorites);
			}

			// The root is not marked, so Desktop's real subfolders are added now, after the
			// special nodes already in place.
			Node_FillContent(m_tnRootNode);
		}

		/// <summary>
		/// Given no Name, so Nodes_AddUserFolder folders cannot be reached by typed named paths,
		/// only by clicking.
		/// </summary>
		private void Nodes_AddUserFolder(string strName, string strPath)
		{
			TreeNode tnUser = new TreeNode();

			tnUser.Tag = new FileStorageDirectory(strName, strPath);
			tnUser.Text = strName;
			tnUser.ImageIndex = 18;
			tnUser.SelectedImageIndex = 18;
			FileStorage.Expand_MarkNode(tnUser);
			m_tnRootNode.Nodes.Add(tnUser);
		}


		/// <summary>
		/// The wait cursor covers the filesystem or network calls made inside Node_FillContent.
		/// Clearing first removes the placeholder, or, when forced, all old children.
		/// </summary>
		private void Node_EnsureContent(TreeNode tnCheck, bool bForce)
		{
			if (FileStorage.Expand_NeedsExpanding(tnCheck) || bForce)
			{
				Cursor.Current = Cursors.WaitCursor;
				tnCheck.Nodes.Clear();
				Node_FillContent(tnCheck);
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Walks up through untagged nodes, pushing their texts, until it reaches the first tagged
		/// node, which may be the node itself. Popping then gives root-to-leaf order with a
		/// trailing separator. For drive C: with children Windows and then System32, filling
		/// System32 yields "Windows\System32\", which the drive's storage turns into
		/// C:\Windows\System32.
		/// </summary>
		private void Node_FillContent(TreeNode tnCheck)
		{
			FileStorage fsCheck = null;
			Stack<string> stkPath = new Stack<string>();
			TreeNode tnRoot = tnCheck;
			StringBuilder strPath = new StringBuilder();

			while ((tnRoot != null) && (tnRoot.Tag == null))
			{
				stkPath.Push(tnRoot.Text);
				tnRoot = tnRoot.Parent;
			}

			fsCheck = tnRoot.Tag as FileStorage;
			if (fsCheck != null)
			{
				while (stkPath.Count > 0)
				{
					strPath.Append(stkPath.Pop());
					strPath.Append(Path.DirectorySeparatorChar);
				}

				fsCheck.FillTreeNode(tnCheck, strPath.ToString());
			}
		}

		#endregion

		#region Expansion Methods

		/// <summary>
		/// Expanding and then selecting the found node raises AfterSelect, so the address text,
		/// history and PathChanged follow. When nothing is found, the selection stays as it was and
		/// null is returned.
		/// </summary>
		private TreeNode Path_NavigateTo(string strPath, bool bAllowPartial)
		{
			TreeNode tnFound = null;

			// Show waiting cursor
			Cursor.Current = Cursors.WaitCursor;
			tnFound = Path_PathToNode(strPath, bAllowPartial);
			if (tnFound != null)
			{
				tnFound.Expand();
				tvwMain.SelectedNode = tnFound;
			}
			// Done with waiting cursor
			Cursor.Current = Cursors.Default;

			return tnFound;
		}

		/// <summary>
		/// Formats are tried in order: drive letter, then UNC, then named root. Path segments may
		/// only hold letters, digits, hyphen, underscore and space, so a path with a period in any
		/// segment matches none of the patterns. For C:\Temp, the drive part "C:" is found under My
		/// Computer, then "\Temp" is expanded from that drive node. For "My Documents\Work", the
		/// named root is found under Desktop, or is Desktop itself.
		/// </summary>
		private TreeNode Path_PathToNode(string strPath, bool bAllowPartial)
		{
			TreeNode tnFound = null;
			Regex rgDrive = new Regex(@"^(?<drive>[A-Z]:)(?<path>(\\[A-Z0-9-_ ]+)+)?(\\)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			Regex rgNetwork = new Regex(@"^\\\\(?<server>[A-Z]+[A-Z0-9-_]*)(?<path>(\\[A-Z0-9-_ ]+)+)?(\\)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			Regex rgNamed = new Regex(@"^(?<named>Desktop|My Documents|My Favorites)(?<path>(\\[A-Z0-9-_ ]+)+)?(\\)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			Match mMatch;
			TreeNode tnRootNode = null;
			string strRoot = string.Empty;
			string strLocal = string.Empty;

			// Check for drive format
			if (tnRootNode == null)
			{
				mMatch = rgDrive.Match(strPath);
				if (mMatch.Success)
				{
					strRoot = mMatch.Groups["drive"].Value;
					strLocal = mMatch.Groups["path"].Value;
					tnRootNode = Path_Expand(m_tnMyComputer, strRoot, true);
				}
			}

			// Check network format
			if (tnRootNode == null)
			{
				mMatch = rgNetwork.Match(strPath);
				if (mMatch.Success)
				{
					strRoot = mMatch.Groups["server"].Value;
					strLocal = mMatch.Groups["path"].Value;
				}
			}

			// Check for named format
			if (tnRootNode == null)
			{
				mMatch = rgNamed.Match(strPath);
				if (mMatch.Success)
				{
					strRoot = mMatch.Groups["named"].Value;
					strLocal = mMatch.Groups["path"].Value;

					// We need to expand to this root first...
					tnRootNode = Path_Expand(m_tnRootNode, strRoot, true);
				}
			}

			// Perform the expansion...
			if (tnRootNode != null)
			{
				tnFound = Path_Expand(tnRootNode, strLocal, !bAllowPartial);
			}

			return tnFound;
		}

		/// <summary>
		/// Returns the root unchanged when the path is empty or equals the root's Name, which is
		/// how "Desktop" resolves to the root itself. Otherwise each part is looked up by Name
		/// among the children of the current node, filling that node first.
		/// </summary>
		private TreeNode Path_Expand(TreeNode tnRoot, string strPath, bool bFailPartial)
		{
			char[] cPathSep = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
			string[] strPathParts;
			TreeNode tnReturn = tnRoot;
			int nFound = 0;

			if (String.IsNullOrEmpty(strPath) || (string.Compare(tnRoot.Name, strPath, true) == 0))
			{
				return tnRoot;
			}

			strPathParts = strPath.Trim(cPathSep).Split(cPathSep);

			// Loop through each part of the local path and expand it...
			for (int ii = 0; (ii < strPathParts.Length) && (tnReturn != null); ii++)
			{
				// This is the main method that allows us to fill out the tree...
				Node_EnsureContent(tnReturn, false);

				// Look for a given child node with that part of the path...
				TreeNode[] tnFound = tnReturn.Nodes.Find(strPathParts[ii], false);

				// A part that is not found is skipped, and the next part is searched under the
				// same node. For "A\X\B" with X missing, B is looked for under A. nFound counts
				// the matches for the partial test below.
				if (tnFound.Length > 0)
				{
					// Expanding the parent before stepping down makes the final node visible. The
					// BeforeExpand fill does nothing here because Node_EnsureContent has already
					// run.
					tnReturn.Expand();
					tnReturn = tnFound[0];
					nFound += 1;
				}
			}

			// Test for partial...
			if ((nFound < strPathParts.Length) && bFailPartial)
			{
				return null;
			}

			return tnReturn;
		}

		#endregion

		#region Path Methods

		/// <summary>
		/// Follows the same upward walk as Node_FillContent, but starts the path with the root
		/// storage's display name. Selecting the Work folder under My Documents gives "My
		/// Documents\Work\", and selecting the tagged node itself gives "My Documents\". Non-file
		/// roots give an empty string.
		/// </summary>
		private string Path_NodeToNamed(TreeNode tnCheck)
		{
			FileStorage fsCheck = null;
			Stack<string> stkPath = new Stack<string>();
			TreeNode tnRoot = tnCheck;
			StringBuilder strPath = new StringBuilder();

			while ((tnRoot != null) && (tnRoot.Tag == null))
			{
				stkPath.Push(tnRoot.Text);
				tnRoot = tnRoot.Parent;
			}

			fsCheck = tnRoot.Tag as FileStorage;
			if (fsCheck != null)
			{
				if (fsCheck.FileSource)
				{
					strPath.Append(fsCheck.DisplayName);
					strPath.Append(Path.DirectorySeparatorChar);
					while (stkPath.Count > 0)
					{
						strPath.Append(stkPath.Pop());
						strPath.Append(Path.DirectorySeparatorChar);
					}

					return strPath.ToString();
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Produces a real file system path through the root storage's MakeFullPath. For drive C:
		/// with child Windows it gives C:\Windows; for the drive node itself the sub-path is empty,
		/// giving C:\.
		/// </summary>
		private string Path_NodeToFull(TreeNode tnCheck)
		{
			FileStorage fsCheck = null;
			Stack<string> stkPath = new Stack<string>();
			TreeNode tnRoot = tnCheck;
			StringBuilder strPath = new StringBuilder();

			while ((tnRoot != null) && (tnRoot.Tag == null))
			{
				stkPath.Push(tnRoot.Text);
				tnRoot = tnRoot.Parent;
			}

			fsCheck = tnRoot.Tag as FileStorage;
			if (fsCheck != null)
			{
				if (fsCheck.FileSource)
				{
					while (stkPath.Count > 0)
					{
						strPath.Append(stkPath.Pop());
						strPath.Append(Path.DirectorySeparatorChar);
					}

					return fsCheck.MakeFullPath(strPath.ToString());
				}
			}

			return string.Empty;
		}

		#endregion

		// All classes in here...
		#region class FileStorage

		private class FileStorage
		{
			public FileStorage()
				: this(string.Empty, string.Empty)
			{
			}

			/// <summary>
			/// The root is kept without trailing separators so that MakeFullPath can add exactly
			/// one.
			/// </summary>
			private string m_strDisplayName = string.Empty;
			private string m_strRoot = string.Empty;
			private char[] m_acPathSep = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

			public FileStorage(string strDisplayName, string strRoot)
			{
				m_strDisplayName = strDisplayName;
				// For example, "C:\" becomes "C:" and then MakeFullPath("Temp\") gives "C:\Temp".
				m_strRoot = strRoot.TrimEnd(m_acPathSep);
			}

			public string DisplayName
			{
				get { return m_strDisplayName; }
			}

			/// <summary>
			/// Only storages that return true here produce named or full paths for their subtree;
			/// the base and non-directory storages yield empty strings.
			/// </summary>
			public virtual bool FileSource
			{
				get { return false; }
			}

			public string MakeFullPath(string strSubPath)
			{
				// Surrounding separators are trimmed from the sub-path, so "Windows\System32\" on
				// root "C:" gives "C:\Windows\System32"; an empty sub-path leaves one trailing
				// separator.
				return m_strRoot + Path.DirectorySeparatorChar + strSubPath.Trim(m_acPathSep);
			}

			/// <summary>
			/// The base version adds nothing, which suits grouping nodes whose children are added
			/// directly.
			/// </summary>
			public virtual void FillTreeNode(TreeNode tnParent, string strPath)
			{
			}

			/// <summary>
			/// Any existing children are replaced by a single placeholder so the tree shows an
			/// expand glyph before the real contents are known.
			/// </summary>
			public static void Expand_MarkNode(TreeNode tnNode)
			{
				tnNode.Nodes.Clear();
				tnNode.Nodes.Add("_#Expand#_");
			}

			/// <summary>
			/// True only when the single child is the placeholder; a filled node with any other
			/// children, or with none, is left alone.
			/// </summary>
			public static bool Expand_NeedsExpanding(TreeNode tnNode)
			{
				if (tnNode.Nodes.Count == 1)
				{
					return (tnNode.Nodes[0].Text == "_#Expand#_");
				}
				return false;
			}
		}

		#endregion

		#region class FileStorageComputer

		private class FileStorageComputer : FileStorage
		{
			/// <summary>
			/// The same text serves as display name and root. FileSource stays false, so this node
			/// and any untagged nodes under it give empty paths.
			/// </summary>
			public FileStorageComputer(string strRoot)
				: base(strRoot, strRoot)
			{
			}

			/// <summary>
			/// The relative path is not used; every call lists the machine's logical drives. A
			/// drive string such as "C:\" is named by its first two characters, "C:", which is also
			/// its Name for Path_Expand. Unknown drive types share the fixed-drive icon, and each
			/// drive node is marked for lazy filling.
			/// </summary>
			public override void FillTreeNode(TreeNode tnParent, string strPath)
			{
				string[] astrDrives = Environment.GetLogicalDrives();
				TreeNode tnDrive;
				string strName;

				foreach (string strDrive in astrDrives)
				{
					strName = strDrive.Substring(0, Math.Min(2, strDrive.Length));

					tnDrive = new TreeNode();
					tnDrive.Tag = new FileStorageDirectory(strName, strDrive);
					tnDrive.Text = strName;
					tnDrive.Name = strName;

					switch (Kernel32.GetDriveType(strDrive))
					{
						case Kernel32.DRIVE_TYPE.REMOVABLE:
							tnDrive.ImageIndex = 17;
							tnDrive.SelectedImageIndex = 17;
							break;

						case Kernel32.DRIVE_TYPE.FIXED:
							tnDrive.ImageIndex = 0;
							tnDrive.SelectedImageIndex = 0;
							break;

						case Kernel32.DRIVE_TYPE.REMOTE:
							tnDrive.ImageIndex = 8;
							tnDrive.SelectedImageIndex = 8;
							break;

						case Kernel32.DRIVE_TYPE.CDROM:
							tnDrive.ImageIndex = 7;
							tnDrive.SelectedImageIndex = 7;
							break;

						default:
							tnDrive.ImageIndex = 0;
							tnDrive.SelectedImageIndex = 0;
							break;
					}

					FileStorage.Expand_MarkNode(tnDrive);
					tnParent.Nodes.Add(tnDrive);
				}
			}
		}

		#endregion

		#region class FileStorageDirectory

		private class FileStorageDirectory : FileStorage
		{
			public FileStorageDirectory(string strDisplayName, string strRoot)
				: base(strDisplayName, strRoot)
			{
			}

			public override bool FileSource
			{
				get { return true; }
			}

			/// <summary>
			/// Nothing is added when the built path is not an existing directory. Denied access is
			/// treated as having no subfolders; other exceptions from the listing are not caught
			/// here.
			/// </summary>
			public override void FillTreeNode(TreeNode tnParent, string strPath)
			{
				TreeNode tnDir;
				string strName;
				string strCheckPath = MakeFullPath(strPath);

				if (Directory.Exists(strCheckPath))
				{
					string[] astrDirs;

					// Add additional directories
					try
					{
						astrDirs = Directory.GetDirectories(strCheckPath);
					}
					catch (UnauthorizedAccessException)
					{
						astrDirs = new string[0];
					}
					foreach (string strDir in astrDirs)
					{
						// Child nodes are untagged so their paths come from this storage's root,
						// and their Name equals their text so Path_Expand can find them. No
						// selected image is set, so the tree's own selected image is used.
						strName = strDir.Substring(strDir.LastIndexOf(Path.DirectorySeparatorChar) + 1);
						tnDir = new TreeNode();
						tnDir.Tag = null;
						tnDir.Text = strName;
						tnDir.Name = strName;
						tnDir.ImageIndex = 1;

						FileStorage.Expand_MarkNode(tnDir);
						tnParent.Nodes.Add(tnDir);
					}
				}
			}
		}

		#endregion

		#region class FileStorageWindowsNetwork

		/// <summary>
		/// Display name is empty and FileSource is false, so nodes under a domain report no paths
		/// until they reach a server node, which carries its own directory storage.
		/// </summary>
		private class FileStorageWindowsNetwork : FileStorage
		{
			public FileStorageWindowsNetwork(string strRoot)
				: base(string.Empty, strRoot)
			{
			}

			/// <summary>
			/// Each enumerated entry is parsed into a server and an optional share. An entry
			/// without a share starts a new server node rooted at \\server. Shares attach to the
			/// most recent server node, so shares seen before any server are dropped. A share node
			/// is untagged, so its path resolves through the server's root, for example
			/// \\server\share.
			/// </summary>
			public override void FillTreeNode(TreeNode tnParent, string strPath)
			{
				TreeNode tnServer = null, tnShare = null;
				Regex rgServers = new Regex(@"\\\\(?<server>[A-Z]+[A-Z0-9-_]*)(\\(?<share>[A-Z]+[A-Z0-9-_]*)-share)?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
				Match mMatch;
				string strServer, strShare;
				string strRoot = MakeFullPath(strPath);
				ServerEnumerator enEntries = new ServerEnumerator(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.ENUM_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_SERVER, strRoot);

				foreach (string strShareInfo in enEntries)
				{
					mMatch = rgServers.Match(strShareInfo);
					strServer = mMatch.Groups["server"].Value;
					strShare = mMatch.Groups["share"].Value;

					if (string.IsNullOrEmpty(strShare))
					{
						tnServer = new TreeNode();
						tnServer.Tag = new FileStorageDirectory(@"\\" + strServer, @"\\" + strServer);
						tnServer.Text = strServer;
						tnServer.Name = strServer;
						tnServer.ImageIndex = 12;
						tnServer.SelectedImageIndex = 12;
						tnParent.Nodes.Add(tnServer);
					}
					else
					{
						if (tnServer != null)
						{
							tnShare = new TreeNode();
							tnShare.Tag = null;
							tnShare.Text = strShare;
							tnShare.ImageIndex = 28;
							tnShare.SelectedImageIndex = 28;
							FileStorage.Expand_MarkNode(tnShare);
							tnServer.Nodes.Add(tnShare);
						}
					}
				}
			}
		}

		#endregion

		#region class FileStorageEntireNetwork

		private class FileStorageEntireNetwork : FileStorage
		{
			public FileStorageEntireNetwork(string strRoot)
				: base(string.Empty, strRoot)
			{
			}

			/// <summary>
			/// The relative path is not used. Each entry is parsed as group|type; a domain-type
			/// entry becomes a child of the most recent group node, and domain entries seen before
			/// any group are dropped. Every other type, including an empty one from a failed match,
			/// starts a new untagged group node added to the parent.
			/// </summary>
			public override void FillTreeNode(TreeNode tnParent, string strPath)
			{
				TreeNode tnGroup = null, tnNetwork = null;
				Regex rgNetworks = new Regex(@"(?<group>[A-Z]+[A-Z0-9 -_]*)\|(?<type>[A-Z]+[A-Z0-9-_]*)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
				Match mMatch;
				string strGroup, strType;

				ServerEnumerator enEntries = new ServerEnumerator(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.ENUM_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_NETWORK, "");

				foreach (string strGroupInfo in enEntries)
				{
					mMatch = rgNetworks.Match(strGroupInfo);
					strGroup = mMatch.Groups["group"].Value;
					strType = mMatch.Groups["type"].Value;

					switch (strType.ToUpper())
					{
						case "RESOURCEDISPLAYTYPE_DOMAIN":
							if (tnGroup != null)
							{
								tnNetwork = new TreeNode();
								tnNetwork.Tag = new FileStorageWindowsNetwork(strGroup);
								tnNetwork.Text = strGroup;
								tnNetwork.ImageIndex = 16;
								tnNetwork.SelectedImageIndex = 16;
								FileStorage.Expand_MarkNode(tnNetwork);
								tnGroup.Nodes.Add(tnNetwork);
							}
							break;

						case "RESOURCEDISPLAYTYPE_NETWORK":
						default:
							tnGroup = new TreeNode();
							tnGroup.Tag = null;
							tnGroup.Text = strGroup;
							tnGroup.ImageIndex = 15;
							tnGroup.SelectedImageIndex = 15;
							tnParent.Nodes.Add(tnGroup);
							break;
					}
				}
			}
		}

		#endregion
	}
	#endregion
}
