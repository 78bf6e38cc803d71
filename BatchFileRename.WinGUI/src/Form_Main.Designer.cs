namespace GalroRo.BatchFileRename.WinGUI
{
	/// <summary>
	/// Main form of the application, where users do all their file renaming.
	/// </summary>
	public partial class Form_Main : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Layout and event wiring are kept by the Windows Forms designer; hand edits may be
		/// overwritten.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			this.tsMain = new System.Windows.Forms.ToolStrip();
			this.tsbRuleSetNew = new System.Windows.Forms.ToolStripButton();
			this.tsbRuleSetOpen = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsbRuleSetSave = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsbRuleSetSaveSave = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbRuleSetSaveSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbRuleSetManage = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsddbRuleNew = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsmiRuleAddSpace = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleTtextAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleAddNumbers = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleDateTimeAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRulePathNameAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiRuleAddMusicTag = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleAddImageTag = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiRuleRemoveSpace = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleTextRemove = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleRemoveNumbers = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiRuleReplaceText = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleNumbersReplace = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleDateTimeReplace = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiRuleChangeCase = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleSplitName = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsddbFileAction = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsbFileActionCopyNames = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbFileActionRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbFileActionOpenFile = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbFileActionRename = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbFileActionDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbFileAutoMark = new System.Windows.Forms.ToolStripDropDownButton();
			this.tsbFileMarkManual = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbFileMarkChanged = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbFileMarkSelected = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbExportCmd = new System.Windows.Forms.ToolStripButton();
			this.tsbPaypal = new System.Windows.Forms.ToolStripButton();
			this.tsbAbout = new System.Windows.Forms.ToolStripButton();
			this.tsbHelp = new System.Windows.Forms.ToolStripButton();
			this.ssMain = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.tsslFileCount = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.tsslNewNameCount = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
			this.tsslRenamedCount = new System.Windows.Forms.ToolStripStatusLabel();
			this.tslblBackground = new System.Windows.Forms.ToolStripStatusLabel();
			this.tspbBackground = new System.Windows.Forms.ToolStripProgressBar();
			this.scMain = new System.Windows.Forms.SplitContainer();
			this.loadingCircle = new GalroRo.Interior.Forms.Controls.LoadingCircle();
			this.dgvFiles = new System.Windows.Forms.DataGridView();
			this.dgvhMarkRename = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.dgvhNewStateImage = new System.Windows.Forms.DataGridViewImageColumn();
			this.dgvcOldFileIcon = new System.Windows.Forms.DataGridViewImageColumn();
			this.dgvcOldFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgvcNewFileIcon = new System.Windows.Forms.DataGridViewImageColumn();
			this.dgchNewFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgvhSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgvhLastModified = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgvhCurrentPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dgvcDepth = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.cmsFiles = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiFileMarkAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileUnmarkAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileMarkSelected = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileUnmarkSelected = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileMarkChanged = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFileCopyNames = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileRefresh = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFileOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileRename = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.scRules = new System.Windows.Forms.SplitContainer();
			this.tsRulesEdit = new System.Windows.Forms.ToolStrip();
			this.tsbRuleDelete = new System.Windows.Forms.ToolStripButton();
			this.tsbRuleMoveUp = new System.Windows.Forms.ToolStripButton();
			this.tsbRuleMoveDown = new System.Windows.Forms.ToolStripButton();
			this.pnlRules = new System.Windows.Forms.Panel();
			this.tsRules = new BlankToolStrip();
			this.tsbAddSpace = new System.Windows.Forms.ToolStripButton();
			this.tsbAddText = new System.Windows.Forms.ToolStripButton();
			this.tsbAddNumbers = new System.Windows.Forms.ToolStripButton();
			this.tsbAddDateTime = new System.Windows.Forms.ToolStripButton();
			this.tsbAddPathName = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbRemoveSpace = new System.Windows.Forms.ToolStripButton();
			this.tsbRemoveText = new System.Windows.Forms.ToolStripButton();
			this.tsbRemoveNumbers = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbAddTagMusic = new System.Windows.Forms.ToolStripButton();
			this.tsbAddTagImage = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbReplaceText = new System.Windows.Forms.ToolStripButton();
			this.tsbReplaceNumbers = new System.Windows.Forms.ToolStripButton();
			this.tsbReplaceDateTime = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbChangeCase = new System.Windows.Forms.ToolStripButton();
			this.tsbSplitName = new System.Windows.Forms.ToolStripButton();
			this.lvRules = new System.Windows.Forms.ListView();
			this.lvchName = new System.Windows.Forms.ColumnHeader();
			this.lvchTypeName = new System.Windows.Forms.ColumnHeader();
			this.lvchAppliesTo = new System.Windows.Forms.ColumnHeader();
			this.lvchDescription = new System.Windows.Forms.ColumnHeader();
			this.cmsRules = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiRuleSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleSelectNone = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleEnableAll = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleEnableNone = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRuleDeleteAll = new System.Windows.Forms.ToolStripMenuItem();
			this.pnlHeader = new GalroRo.Interior.Forms.Controls.ShadedPanel();
			this.lblRuleSetTitle = new System.Windows.Forms.Label();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cbAppyTo = new System.Windows.Forms.ComboBox();
			this.btnRename = new System.Windows.Forms.Button();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.cbFileFilter = new System.Windows.Forms.ComboBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.llblPath = new System.Windows.Forms.LinkLabel();
			this.cmsRootPath = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiPathCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiPathPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.timRules = new System.Windows.Forms.Timer(this.components);
			this.timBackground = new System.Windows.Forms.Timer(this.components);
			this.pnlLocation = new GalroRo.Interior.Forms.Controls.ShadedPanel();
			this.lblDirDepth = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.nudSubDirDeapth = new System.Windows.Forms.NumericUpDown();
			this.cbIncludeSubDirs = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tsMain.SuspendLayout();
			this.ssMain.SuspendLayout();
			this.scMain.Panel1.SuspendLayout();
			this.scMain.Panel2.SuspendLayout();
			this.scMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).BeginInit();
			this.cmsFiles.SuspendLayout();
			this.scRules.Panel1.SuspendLayout();
			this.scRules.SuspendLayout();
			this.tsRulesEdit.SuspendLayout();
			this.pnlRules.SuspendLayout();
			this.tsRules.SuspendLayout();
			this.cmsRules.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			this.cmsRootPath.SuspendLayout();
			this.pnlLocation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudSubDirDeapth)).BeginInit();
			this.SuspendLayout();
			// 
			// tsMain
			// 
			this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbRuleSetNew,
				this.tsbRuleSetOpen,
				this.tsbRuleSetSave,
				this.tsbRuleSetManage,
				this.toolStripSeparator1,
				this.tsddbRuleNew,
				this.toolStripSeparator2,
				this.tsddbFileAction,
				this.tsbFileAutoMark,
				this.toolStripSeparator6,
				this.tsbExportCmd,
				this.tsbPaypal,
				this.tsbAbout,
				this.tsbHelp});
			this.tsMain.Location = new System.Drawing.Point(0, 0);
			this.tsMain.Name = "tsMain";
			this.tsMain.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			this.tsMain.Size = new System.Drawing.Size(846, 41);
			this.tsMain.TabIndex = 0;
			// 
			// tsbRuleSetNew
			// 
			this.tsbRuleSetNew.AutoToolTip = false;
			this.tsbRuleSetNew.Image = global::BatchFileRename.WinGUI.Properties.Resources.NewDocumentHS;
			this.tsbRuleSetNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRuleSetNew.Name = "tsbRuleSetNew";
			this.tsbRuleSetNew.Size = new System.Drawing.Size(80, 36);
			this.tsbRuleSetNew.Text = "New Rule Set";
			this.tsbRuleSetNew.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsbRuleSetNew.ToolTipText = "Create a new Rule Set";
			this.tsbRuleSetNew.Click += new System.EventHandler(this.tsbRuleSetNew_Click);
			// 
			// tsbRuleSetOpen
			// 
			this.tsbRuleSetOpen.AutoToolTip = false;
			this.tsbRuleSetOpen.Image = global::BatchFileRename.WinGUI.Properties.Resources.openHS;
			this.tsbRuleSetOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRuleSetOpen.Name = "tsbRuleSetOpen";
			this.tsbRuleSetOpen.Size = new System.Drawing.Size(94, 36);
			this.tsbRuleSetOpen.Text = "Open Rule Set";
			this.tsbRuleSetOpen.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsbRuleSetOpen.ToolTipText = "Open a saved Rule Set\r\nCtrl+O";
			// 
			// tsbRuleSetSave
			// 
			this.tsbRuleSetSave.AutoToolTip = false;
			this.tsbRuleSetSave.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbRuleSetSaveSave,
				this.tsbRuleSetSaveSaveAs});
			this.tsbRuleSetSave.Image = global::BatchFileRename.WinGUI.Properties.Resources.saveHS;
			this.tsbRuleSetSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRuleSetSave.Name = "tsbRuleSetSave";
			this.tsbRuleSetSave.Size = new System.Drawing.Size(89, 36);
			this.tsbRuleSetSave.Text = "Save Rule Set";
			this.tsbRuleSetSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsbRuleSetSave.ToolTipText = "Save the current Rule Set";
			// 
			// tsbRuleSetSaveSave
			// 
			this.tsbRuleSetSaveSave.Name = "tsbRuleSetSaveSave";
			this.tsbRuleSetSaveSave.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
			this.tsbRuleSetSaveSave.Size = new System.Drawing.Size(147, 22);
			this.tsbRuleSetSaveSave.Text = "Save...";
			this.tsbRuleSetSaveSave.Click += new System.EventHandler(this.tsbRuleSetSaveSave_Click);
			// 
			// tsbRuleSetSaveSaveAs
			// 
			this.tsbRuleSetSaveSaveAs.Name = "tsbRuleSetSaveSaveAs";
			this.tsbRuleSetSaveSaveAs.Size = new System.Drawing.Size(147, 22);
			this.tsbRuleSetSaveSaveAs.Text = "Save As...";
			this.tsbRuleSetSaveSaveAs.Click += new System.EventHandler(this.tsbRuleSetSaveSaveAs_Click);
			// 
			// tsbRuleSetManage
			// 
			this.tsbRuleSetManage.AutoToolTip = false;
			this.tsbRuleSetManage.Image = global::BatchFileRename.WinGUI.Properties.Resources.Book_StackOfReportsHS;
			this.tsbRuleSetManage.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRuleSetManage.Name = "tsbRuleSetManage";
			this.tsbRuleSetManage.Size = new System.Drawing.Size(104, 36);
			this.tsbRuleSetManage.Text = "Manage Rule Sets";
			this.tsbRuleSetManage.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsbRuleSetManage.ToolTipText = "Manage saved Rule Sets\r\nCtrl+M";
			this.tsbRuleSetManage.Click += new System.EventHandler(this.tsbRuleSetsManage_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
			// 
			// tsddbRuleNew
			// 
			this.tsddbRuleNew.AutoToolTip = false;
			this.tsddbRuleNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsmiRuleAddSpace,
				this.tsmiRuleTtextAdd,
				this.tsmiRuleAddNumbers,
				this.tsmiRuleDateTimeAdd,
				this.tsmiRulePathNameAdd,
				this.toolStripSeparator3,
				this.tsmiRuleAddMusicTag,
				this.tsmiRuleAddImageTag,
				this.toolStripSeparator9,
				this.tsmiRuleRemoveSpace,
				this.tsmiRuleTextRemove,
				this.tsmiRuleRemoveNumbers,
				this.toolStripSeparator4,
				this.tsmiRuleReplaceText,
				this.tsmiRuleNumbersReplace,
				this.tsmiRuleDateTimeReplace,
				this.toolStripSeparator12,
				this.tsmiRuleChangeCase,
				this.tsmiRuleSplitName});
			this.tsddbRuleNew.Image = global::BatchFileRename.WinGUI.Properties.Resources.NewReport;
			this.tsddbRuleNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsddbRuleNew.Name = "tsddbRuleNew";
			this.tsddbRuleNew.Size = new System.Drawing.Size(68, 36);
			this.tsddbRuleNew.Text = "Add Rule";
			this.tsddbRuleNew.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsddbRuleNew.ToolTipText = "Add a new rule to the current Rule Set\r\nCtrl+R";
			// 
			// tsmiRuleAddSpace
			// 
			this.tsmiRuleAddSpace.Name = "tsmiRuleAddSpace";
			this.tsmiRuleAddSpace.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleAddSpace.Text = "Add Space";
			this.tsmiRuleAddSpace.Click += new System.EventHandler(this.tsmiRuleAddSpace_Click);
			// 
			// tsmiRuleTtextAdd
			// 
			this.tsmiRuleTtextAdd.Name = "tsmiRuleTtextAdd";
			this.tsmiRuleTtextAdd.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleTtextAdd.Text = "Add Text";
			this.tsmiRuleTtextAdd.Click += new System.EventHandler(this.tsmiRuleTtextAdd_Click);
			// 
			// tsmiRuleAddNumbers
			// 
			this.tsmiRuleAddNumbers.Name = "tsmiRuleAddNumbers";
			this.tsmiRuleAddNumbers.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleAddNumbers.Text = "Add Numbers";
			this.tsmiRuleAddNumbers.Click += new System.EventHandler(this.tsmiRuleAddNumbers_Click);
			// 
			// tsmiRuleDateTimeAdd
			// 
			this.tsmiRuleDateTimeAdd.Name = "tsmiRuleDateTimeAdd";
			this.tsmiRuleDateTimeAdd.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleDateTimeAdd.Text = "Add Date/Time";
			this.tsmiRuleDateTimeAdd.Click += new System.EventHandler(this.tsmiRuleDateTimeAdd_Click);
			// 
			// tsmiRulePathNameAdd
			// 
			this.tsmiRulePathNameAdd.Name = "tsmiRulePathNameAdd";
			this.tsmiRulePathNameAdd.Size = new System.Drawing.Size(174, 22);
			this.tsmiRulePathNameAdd.Text = "Add Path Name";
			this.tsmiRulePathNameAdd.Click += new System.EventHandler(this.tsmiRulePathNameAdd_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(171, 6);
			// 
			// tsmiRuleAddMusicTag
			// 
			this.tsmiRuleAddMusicTag.Name = "tsmiRuleAddMusicTag";
			this.tsmiRuleAddMusicTag.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleAddMusicTag.Text = "Add Music Tag";
			this.tsmiRuleAddMusicTag.Click += new System.EventHandler(this.tsmiRuleAddMusicTag_Click);
			// 
			// tsmiRuleAddImageTag
			// 
			this.tsmiRuleAddImageTag.Name = "tsmiRuleAddImageTag";
			this.tsmiRuleAddImageTag.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleAddImageTag.Text = "Add Image Tag";
			this.tsmiRuleAddImageTag.Click += new System.EventHandler(this.tsmiRuleAddImageTag_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(171, 6);
			// 
			// tsmiRuleRemoveSpace
			// 
			this.tsmiRuleRemoveSpace.Name = "tsmiRuleRemoveSpace";
			this.tsmiRuleRemoveSpace.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleRemoveSpace.Text = "Remove Space";
			this.tsmiRuleRemoveSpace.Click += new System.EventHandler(this.tsmiRuleRemoveSpace_Click);
			// 
			// tsmiRuleTextRemove
			// 
			this.tsmiRuleTextRemove.Name = "tsmiRuleTextRemove";
			this.tsmiRuleTextRemove.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleTextRemove.Text = "Remove Text";
			this.tsmiRuleTextRemove.Click += new System.EventHandler(this.tsmiRuleTextRemove_Click);
			// 
			// tsmiRuleRemoveNumbers
			// 
			this.tsmiRuleRemoveNumbers.Name = "tsmiRuleRemoveNumbers";
			this.tsmiRuleRemoveNumbers.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleRemoveNumbers.Text = "Remove Numbers";
			this.tsmiRuleRemoveNumbers.Click += new System.EventHandler(this.tsmiRuleRemoveNumbers_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(171, 6);
			// 
			// tsmiRuleReplaceText
			// 
			this.tsmiRuleReplaceText.Name = "tsmiRuleReplaceText";
			this.tsmiRuleReplaceText.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleReplaceText.Text = "Replace Text";
			this.tsmiRuleReplaceText.Click += new System.EventHandler(this.tsmiRuleReplaceText_Click);
			// 
			// tsmiRuleNumbersReplace
			// 
			this.tsmiRuleNumbersReplace.Name = "tsmiRuleNumbersReplace";
			this.tsmiRuleNumbersReplace.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleNumbersReplace.Text = "Replace Numbers";
			this.tsmiRuleNumbersReplace.Click += new System.EventHandler(this.tsmiRuleNumbersReplaceText_Click);
			// 
			// tsmiRuleDateTimeReplace
			// 
			this.tsmiRuleDateTimeReplace.Name = "tsmiRuleDateTimeReplace";
			this.tsmiRuleDateTimeReplace.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleDateTimeReplace.Text = "Replace Date/Time";
			this.tsmiRuleDateTimeReplace.Click += new System.EventHandler(this.tsbReplaceDateTime_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(171, 6);
			// 
			// tsmiRuleChangeCase
			// 
			this.tsmiRuleChangeCase.Name = "tsmiRuleChangeCase";
			this.tsmiRuleChangeCase.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleChangeCase.Text = "Change Case";
			this.tsmiRuleChangeCase.Click += new System.EventHandler(this.tsmiRuleChangeCase_Click);
			// 
			// tsmiRuleSplitName
			// 
			this.tsmiRuleSplitName.Name = "tsmiRuleSplitName";
			this.tsmiRuleSplitName.Size = new System.Drawing.Size(174, 22);
			this.tsmiRuleSplitName.Text = "Split Name";
			this.tsmiRuleSplitName.Click += new System.EventHandler(this.tsmiRuleSplitName_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
			// 
			// tsddbFileAction
			// 
			this.tsddbFileAction.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbFileActionCopyNames,
				this.tsbFileActionRefresh,
				this.toolStripSeparator14,
				this.tsbFileActionOpenFile,
				this.tsbFileActionRename,
				this.tsbFileActionDelete});
			this.tsddbFileAction.Image = global::BatchFileRename.WinGUI.Properties.Resources.OpenSelectedItemHS;
			this.tsddbFileAction.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsddbFileAction.Name = "tsddbFileAction";
			this.tsddbFileAction.Size = new System.Drawing.Size(76, 36);
			this.tsddbFileAction.Text = "File Action";
			this.tsddbFileAction.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsddbFileAction.ToolTipText = "Manual file actions";
			// 
			// tsbFileActionCopyNames
			// 
			this.tsbFileActionCopyNames.Image = global::BatchFileRename.WinGUI.Properties.Resources.CopyHS;
			this.tsbFileActionCopyNames.Name = "tsbFileActionCopyNames";
			this.tsbFileActionCopyNames.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C;
			this.tsbFileActionCopyNames.Size = new System.Drawing.Size(184, 22);
			this.tsbFileActionCopyNames.Text = "Copy Names";
			this.tsbFileActionCopyNames.Click += new System.EventHandler(this.tsbFileActionCopyNames_Click);
			// 
			// tsbFileActionRefresh
			// 
			this.tsbFileActionRefresh.Image = global::BatchFileRename.WinGUI.Properties.Resources.RefreshDocViewHS;
			this.tsbFileActionRefresh.Name = "tsbFileActionRefresh";
			this.tsbFileActionRefresh.ShortcutKeyDisplayString = "F5";
			this.tsbFileActionRefresh.Size = new System.Drawing.Size(184, 22);
			this.tsbFileActionRefresh.Text = "Refresh";
			this.tsbFileActionRefresh.Click += new System.EventHandler(this.tsbFileActionRefresh_Click);
			// 
			// toolStripSeparator14
			// 
			this.toolStripSeparator14.Name = "toolStripSeparator14";
			this.toolStripSeparator14.Size = new System.Drawing.Size(181, 6);
			// 
			// tsbFileActionOpenFile
			// 
			this.tsbFileActionOpenFile.Image = global::BatchFileRename.WinGUI.Properties.Resources.OpenFile;
			this.tsbFileActionOpenFile.Name = "tsbFileActionOpenFile";
			this.tsbFileActionOpenFile.Size = new System.Drawing.Size(184, 22);
			this.tsbFileActionOpenFile.Text = "Open File(s)";
			this.tsbFileActionOpenFile.ToolTipText = "Open the selected file(s)";
			this.tsbFileActionOpenFile.Click += new System.EventHandler(this.tsbFileActionOpenFile_Click);
			// 
			// tsbFileActionRename
			// 
			this.tsbFileActionRename.Image = global::BatchFileRename.WinGUI.Properties.Resources.RenameFolderHS;
			this.tsbFileActionRename.Name = "tsbFileActionRename";
			this.tsbFileActionRename.ShortcutKeyDisplayString = "F2";
			this.tsbFileActionRename.Size = new System.Drawing.Size(184, 22);
			this.tsbFileActionRename.Text = "Manual Rename";
			this.tsbFileActionRename.ToolTipText = "Manually rename the selected file";
			this.tsbFileActionRename.Click += new System.EventHandler(this.tsbFileActionRename_Click);
			// 
			// tsbFileActionDelete
			// 
			this.tsbFileActionDelete.Image = global::BatchFileRename.WinGUI.Properties.Resources.recycle_bin_empty;
			this.tsbFileActionDelete.Name = "tsbFileActionDelete";
			this.tsbFileActionDelete.Size = new System.Drawing.Size(184, 22);
			this.tsbFileActionDelete.Text = "Delete File(s)";
			this.tsbFileActionDelete.ToolTipText = "Move the selected file(s) to the recycle bin";
			this.tsbFileActionDelete.Click += new System.EventHandler(this.tsbFileActionDelete_Click);
			// 
			// tsbFileAutoMark
			// 
			this.tsbFileAutoMark.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbFileMarkManual,
				this.tsbFileMarkChanged,
				this.tsbFileMarkSelected});
			this.tsbFileAutoMark.Image = global::BatchFileRename.WinGUI.Properties.Resources.List_BulletsHS1;
			this.tsbFileAutoMark.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbFileAutoMark.Name = "tsbFileAutoMark";
			this.tsbFileAutoMark.Size = new System.Drawing.Size(81, 36);
			this.tsbFileAutoMark.Text = "Mark Mode";
			this.tsbFileAutoMark.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			// 
			// tsbFileMarkManual
			// 
			this.tsbFileMarkManual.Name = "tsbFileMarkManual";
			this.tsbFileMarkManual.Size = new System.Drawing.Size(189, 22);
			this.tsbFileMarkManual.Text = "Manual";
			this.tsbFileMarkManual.Click += new System.EventHandler(this.tsbFileMarkManual_Click);
			// 
			// tsbFileMarkChanged
			// 
			this.tsbFileMarkChanged.Name = "tsbFileMarkChanged";
			this.tsbFileMarkChanged.Size = new System.Drawing.Size(189, 22);
			this.tsbFileMarkChanged.Text = "Automatic - Changed";
			this.tsbFileMarkChanged.Click += new System.EventHandler(this.tsbFileMarkChanged_Click);
			// 
			// tsbFileMarkSelected
			// 
			this.tsbFileMarkSelected.Name = "tsbFileMarkSelected";
			this.tsbFileMarkSelected.Size = new System.Drawing.Size(189, 22);
			this.tsbFileMarkSelected.Text = "Follow Selection";
			this.tsbFileMarkSelected.Click += new System.EventHandler(this.tsbFileMarkSelected_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(6, 39);
			// 
			// tsbExportCmd
			// 
			this.tsbExportCmd.Image = ((System.Drawing.Image)(resources.GetObject("tsbExportCmd.Image")));
			this.tsbExportCmd.ImageTransparentColor = System.Drawing.Color.White;
			this.tsbExportCmd.Name = "tsbExportCmd";
			this.tsbExportCmd.Size = new System.Drawing.Size(78, 36);
			this.tsbExportCmd.Text = "Create Script";
			this.tsbExportCmd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsbExportCmd.ToolTipText = "Export current configuration as Command Line script";
			this.tsbExportCmd.Click += new System.EventHandler(this.tsbExportCmd_Click);
			// 
			// tsbPaypal
			// 
			this.tsbPaypal.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsbPaypal.AutoToolTip = false;
			this.tsbPaypal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbPaypal.Image = global::BatchFileRename.WinGUI.Properties.Resources.PayPal;
			this.tsbPaypal.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbPaypal.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbPaypal.Name = "tsbPaypal";
			this.tsbPaypal.Size = new System.Drawing.Size(36, 36);
			this.tsbPaypal.Text = "PayPal";
			this.tsbPaypal.ToolTipText = "Please donate";
			this.tsbPaypal.Click += new System.EventHandler(this.tsbPaypal_Click);
			// 
			// tsbAbout
			// 
			this.tsbAbout.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsbAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbAbout.Image = global::BatchFileRename.WinGUI.Properties.Resources.About;
			this.tsbAbout.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAbout.Name = "tsbAbout";
			this.tsbAbout.Size = new System.Drawing.Size(28, 36);
			this.tsbAbout.Text = "About";
			this.tsbAbout.Click += new System.EventHandler(this.tsbAbout_Click);
			// 
			// tsbHelp
			// 
			this.tsbHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsbHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbHelp.Image = ((System.Drawing.Image)(resources.GetObject("tsbHelp.Image")));
			this.tsbHelp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbHelp.Name = "tsbHelp";
			this.tsbHelp.Size = new System.Drawing.Size(28, 36);
			this.tsbHelp.Text = "Batch File Rename Help";
			this.tsbHelp.ToolTipText = "Batch File Rename Help\r\nClick anywhere on the window for help";
			this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
			// 
			// ssMain
			// 
			this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripStatusLabel1,
				this.tsslFileCount,
				this.toolStripStatusLabel2,
				this.tsslNewNameCount,
				this.toolStripStatusLabel3,
				this.tsslRenamedCount,
				this.tslblBackground,
				this.tspbBackground});
			this.ssMain.Location = new System.Drawing.Point(0, 687);
			this.ssMain.Name = "ssMain";
			this.ssMain.Size = new System.Drawing.Size(846, 24);
			this.ssMain.TabIndex = 1;
			this.ssMain.Text = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(59, 19);
			this.toolStripStatusLabel1.Text = "File count";
			// 
			// tsslFileCount
			// 
			this.tsslFileCount.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.tsslFileCount.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.tsslFileCount.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsslFileCount.Name = "tsslFileCount";
			this.tsslFileCount.Size = new System.Drawing.Size(16, 19);
			this.tsslFileCount.Text = "-";
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(98, 19);
			this.toolStripStatusLabel2.Text = "New name count";
			// 
			// tsslNewNameCount
			// 
			this.tsslNewNameCount.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.tsslNewNameCount.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.tsslNewNameCount.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsslNewNameCount.Name = "tsslNewNameCount";
			this.tsslNewNameCount.Size = new System.Drawing.Size(16, 19);
			this.tsslNewNameCount.Text = "-";
			// 
			// toolStripStatusLabel3
			// 
			this.toolStripStatusLabel3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
			this.toolStripStatusLabel3.Size = new System.Drawing.Size(110, 19);
			this.toolStripStatusLabel3.Text = "Files to be renamed";
			// 
			// tsslRenamedCount
			// 
			this.tsslRenamedCount.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.tsslRenamedCount.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.tsslRenamedCount.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tsslRenamedCount.Name = "tsslRenamedCount";
			this.tsslRenamedCount.Size = new System.Drawing.Size(16, 19);
			this.tsslRenamedCount.Text = "-";
			// 
			// tslblBackground
			// 
			this.tslblBackground.Name = "tslblBackground";
			this.tslblBackground.Size = new System.Drawing.Size(414, 19);
			this.tslblBackground.Spring = true;
			this.tslblBackground.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tspbBackground
			// 
			this.tspbBackground.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tspbBackground.Name = "tspbBackground";
			this.tspbBackground.Size = new System.Drawing.Size(100, 18);
			this.tspbBackground.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			// 
			// scMain
			// 
			this.scMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.scMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.scMain.Location = new System.Drawing.Point(3, 115);
			this.scMain.Name = "scMain";
			this.scMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.scMain.Panel1.BackColor = System.Drawing.SystemColors.Control;
			this.scMain.Panel1.Controls.Add(this.loadingCircle);
			this.scMain.Panel1.Controls.Add(this.dgvFiles);
			this.scMain.Panel1.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.scMain.Panel1MinSize = 0;
			this.scMain.Panel2.Controls.Add(this.scRules);
			this.scMain.Panel2.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.scMain.Panel2MinSize = 0;
			this.scMain.Size = new System.Drawing.Size(840, 573);
			this.scMain.SplitterDistance = 127;
			this.scMain.SplitterWidth = 8;
			this.scMain.TabIndex = 2;
			// 
			// loadingCircle
			// 
			this.loadingCircle.Active = false;
			this.loadingCircle.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.loadingCircle.BackColor = System.Drawing.SystemColors.Window;
			this.loadingCircle.Color = System.Drawing.Color.MediumPurple;
			this.loadingCircle.InnerCircleRadius = 5;
			this.loadingCircle.Location = new System.Drawing.Point(724, 4);
			this.loadingCircle.Name = "loadingCircle";
			this.loadingCircle.NumberSpoke = 12;
			this.loadingCircle.OuterCircleRadius = 11;
			this.loadingCircle.RotationSpeed = 75;
			this.loadingCircle.Size = new System.Drawing.Size(75, 75);
			this.loadingCircle.SpokeThickness = 2;
			this.loadingCircle.StylePreset = GalroRo.Interior.Forms.Controls.LoadingCircle.StylePresets.MacOSX;
			this.loadingCircle.TabIndex = 2;
			this.loadingCircle.Text = "loadingCircle";
			this.loadingCircle.Visible = false;
			// 
			// dgvFiles
			// 
			this.dgvFiles.AllowUserToAddRows = false;
			this.dgvFiles.AllowUserToDeleteRows = false;
			this.dgvFiles.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
			this.dgvFiles.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvFiles.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.Lavender;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvFiles.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.dgvhMarkRename,
				this.dgvhNewStateImage,
				this.dgvcOldFileIcon,
				this.dgvcOldFileName,
				this.dgvcNewFileIcon,
				this.dgchNewFileName,
				this.dgvhSize,
				this.dgvhLastModified,
				this.dgvhCurrentPath,
				this.dgvcDepth});
			this.dgvFiles.ContextMenuStrip = this.cmsFiles;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvFiles.DefaultCellStyle = dataGridViewCellStyle2;
			this.dgvFiles.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvFiles.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dgvFiles.GridColor = System.Drawing.SystemColors.Control;
			this.dgvFiles.Location = new System.Drawing.Point(3, 3);
			this.dgvFiles.Name = "dgvFiles";
			this.dgvFiles.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvFiles.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dgvFiles.RowHeadersVisible = false;
			this.dgvFiles.RowHeadersWidth = 20;
			this.dgvFiles.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvFiles.Size = new System.Drawing.Size(834, 124);
			this.dgvFiles.TabIndex = 1;
			this.dgvFiles.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFiles_CellClick);
			this.dgvFiles.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvFiles_CellFormatting);
			this.dgvFiles.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvFiles_CellMouseDoubleClick);
			this.dgvFiles.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dgvFiles_CellToolTipTextNeeded);
			this.dgvFiles.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFiles_CellValueChanged);
			this.dgvFiles.ColumnDividerDoubleClick += new System.Windows.Forms.DataGridViewColumnDividerDoubleClickEventHandler(this.dgvFiles_ColumnDividerDoubleClick);
			this.dgvFiles.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvFiles_DataError);
			this.dgvFiles.SelectionChanged += new System.EventHandler(this.dgvFiles_SelectionChanged);
			this.dgvFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvFiles_MouseDown);
			// 
			// dgvhMarkRename
			// 
			this.dgvhMarkRename.DataPropertyName = "Marked";
			this.dgvhMarkRename.Frozen = true;
			this.dgvhMarkRename.HeaderText = "Mark";
			this.dgvhMarkRename.MinimumWidth = 32;
			this.dgvhMarkRename.Name = "dgvhMarkRename";
			this.dgvhMarkRename.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.dgvhMarkRename.ToolTipText = "Check to rename the file in associated row";
			this.dgvhMarkRename.Width = 56;
			// 
			// dgvhNewStateImage
			// 
			this.dgvhNewStateImage.DataPropertyName = "NewNameStateImage";
			this.dgvhNewStateImage.FillWeight = 32F;
			this.dgvhNewStateImage.Frozen = true;
			this.dgvhNewStateImage.HeaderText = "State";
			this.dgvhNewStateImage.MinimumWidth = 32;
			this.dgvhNewStateImage.Name = "dgvhNewStateImage";
			this.dgvhNewStateImage.ReadOnly = true;
			this.dgvhNewStateImage.Width = 38;
			// 
			// dgvcOldFileIcon
			// 
			this.dgvcOldFileIcon.DataPropertyName = "CurrentIcon";
			this.dgvcOldFileIcon.HeaderText = "";
			this.dgvcOldFileIcon.MinimumWidth = 32;
			this.dgvcOldFileIcon.Name = "dgvcOldFileIcon";
			this.dgvcOldFileIcon.ReadOnly = true;
			this.dgvcOldFileIcon.Width = 32;
			// 
			// dgvcOldFileName
			// 
			this.dgvcOldFileName.DataPropertyName = "CurrentName";
			this.dgvcOldFileName.HeaderText = "Current Name";
			this.dgvcOldFileName.Name = "dgvcOldFileName";
			this.dgvcOldFileName.Width = 97;
			// 
			// dgvcNewFileIcon
			// 
			this.dgvcNewFileIcon.DataPropertyName = "NewIcon";
			this.dgvcNewFileIcon.HeaderText = "";
			this.dgvcNewFileIcon.MinimumWidth = 32;
			this.dgvcNewFileIcon.Name = "dgvcNewFileIcon";
			this.dgvcNewFileIcon.ReadOnly = true;
			this.dgvcNewFileIcon.Width = 32;
			// 
			// dgchNewFileName
			// 
			this.dgchNewFileName.DataPropertyName = "NewName";
			dataGridViewCellStyle4.BackColor = System.Drawing.Color.Lavender;
			this.dgchNewFileName.DefaultCellStyle = dataGridViewCellStyle4;
			this.dgchNewFileName.HeaderText = "New Name";
			this.dgchNewFileName.Name = "dgchNewFileName";
			this.dgchNewFileName.ReadOnly = true;
			this.dgchNewFileName.Width = 85;
			// 
			// dgvhSize
			// 
			this.dgvhSize.DataPropertyName = "Size";
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle5.Format = "N0";
			dataGridViewCellStyle5.NullValue = null;
			dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvhSize.DefaultCellStyle = dataGridViewCellStyle5;
			this.dgvhSize.HeaderText = "Size";
			this.dgvhSize.Name = "dgvhSize";
			this.dgvhSize.ReadOnly = true;
			this.dgvhSize.Width = 52;
			// 
			// dgvhLastModified
			// 
			this.dgvhLastModified.DataPropertyName = "LastModified";
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvhLastModified.DefaultCellStyle = dataGridViewCellStyle6;
			this.dgvhLastModified.HeaderText = "Last Modified";
			this.dgvhLastModified.Name = "dgvhLastModified";
			this.dgvhLastModified.ReadOnly = true;
			this.dgvhLastModified.Width = 95;
			// 
			// dgvhCurrentPath
			// 
			this.dgvhCurrentPath.DataPropertyName = "CurrentPath";
			this.dgvhCurrentPath.HeaderText = "Path";
			this.dgvhCurrentPath.Name = "dgvhCurrentPath";
			this.dgvhCurrentPath.ReadOnly = true;
			this.dgvhCurrentPath.Width = 54;
			// 
			// dgvcDepth
			// 
			this.dgvcDepth.DataPropertyName = "Depth";
			dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.dgvcDepth.DefaultCellStyle = dataGridViewCellStyle7;
			this.dgvcDepth.HeaderText = "Depth";
			this.dgvcDepth.Name = "dgvcDepth";
			this.dgvcDepth.ReadOnly = true;
			this.dgvcDepth.Width = 61;
			// 
			// cmsFiles
			// 
			this.cmsFiles.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsmiFileMarkAll,
				this.tsmiFileUnmarkAll,
				this.tsmiFileMarkSelected,
				this.tsmiFileUnmarkSelected,
				this.tsmiFileMarkChanged,
				this.toolStripSeparator5,
				this.tsmiFileCopyNames,
				this.tsmiFileRefresh,
				this.toolStripSeparator13,
				this.tsmiFileOpen,
				this.tsmiFileRename,
				this.tsmiFileDelete});
			this.cmsFiles.Name = "cmsFiles";
			this.cmsFiles.Size = new System.Drawing.Size(164, 236);
			this.cmsFiles.Opening += new System.ComponentModel.CancelEventHandler(this.cmsFiles_Opening);
			// 
			// tsmiFileMarkAll
			// 
			this.tsmiFileMarkAll.Name = "tsmiFileMarkAll";
			this.tsmiFileMarkAll.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileMarkAll.Text = "Mark All";
			this.tsmiFileMarkAll.Click += new System.EventHandler(this.tsmiFileMarkAll_Click);
			// 
			// tsmiFileUnmarkAll
			// 
			this.tsmiFileUnmarkAll.Name = "tsmiFileUnmarkAll";
			this.tsmiFileUnmarkAll.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileUnmarkAll.Text = "Unmark All";
			this.tsmiFileUnmarkAll.Click += new System.EventHandler(this.tsmiFileUnmarkAll_Click);
			// 
			// tsmiFileMarkSelected
			// 
			this.tsmiFileMarkSelected.Name = "tsmiFileMarkSelected";
			this.tsmiFileMarkSelected.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileMarkSelected.Text = "Mark Selected";
			this.tsmiFileMarkSelected.Click += new System.EventHandler(this.tsmiFileMarkSelected_Click);
			// 
			// tsmiFileUnmarkSelected
			// 
			this.tsmiFileUnmarkSelected.Name = "tsmiFileUnmarkSelected";
			this.tsmiFileUnmarkSelected.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileUnmarkSelected.Text = "Unmark Selected";
			this.tsmiFileUnmarkSelected.Click += new System.EventHandler(this.tsmiFileUnmarkSelected_Click);
			// 
			// tsmiFileMarkChanged
			// 
			this.tsmiFileMarkChanged.Name = "tsmiFileMarkChanged";
			this.tsmiFileMarkChanged.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileMarkChanged.Text = "Mark Changed";
			this.tsmiFileMarkChanged.Click += new System.EventHandler(this.tsmiFileMarkChanged_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(160, 6);
			// 
			// tsmiFileCopyNames
			// 
			this.tsmiFileCopyNames.Image = global::BatchFileRename.WinGUI.Properties.Resources.CopyHS;
			this.tsmiFileCopyNames.Name = "tsmiFileCopyNames";
			this.tsmiFileCopyNames.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileCopyNames.Text = "Copy Names";
			this.tsmiFileCopyNames.Click += new System.EventHandler(this.tsmiFileCopyNames_Click);
			// 
			// tsmiFileRefresh
			// 
			this.tsmiFileRefresh.Image = global::BatchFileRename.WinGUI.Properties.Resources.RefreshDocViewHS;
			this.tsmiFileRefresh.Name = "tsmiFileRefresh";
			this.tsmiFileRefresh.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileRefresh.Text = "Refresh";
			this.tsmiFileRefresh.Click += new System.EventHandler(this.tsmiFileRefresh_Click);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			this.toolStripSeparator13.Size = new System.Drawing.Size(160, 6);
			// 
			// tsmiFileOpen
			// 
			this.tsmiFileOpen.Image = global::BatchFileRename.WinGUI.Properties.Resources.OpenFile;
			this.tsmiFileOpen.Name = "tsmiFileOpen";
			this.tsmiFileOpen.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileOpen.Text = "Open File";
			this.tsmiFileOpen.Click += new System.EventHandler(this.tsmiFileOpen_Click);
			// 
			// tsmiFileRename
			// 
			this.tsmiFileRename.Image = global::BatchFileRename.WinGUI.Properties.Resources.RenameFolderHS;
			this.tsmiFileRename.Name = "tsmiFileRename";
			this.tsmiFileRename.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileRename.Text = "Manual Rename";
			this.tsmiFileRename.Click += new System.EventHandler(this.tsmiFileRename_Click);
			// 
			// tsmiFileDelete
			// 
			this.tsmiFileDelete.Image = global::BatchFileRename.WinGUI.Properties.Resources.recycle_bin_empty;
			this.tsmiFileDelete.Name = "tsmiFileDelete";
			this.tsmiFileDelete.Size = new System.Drawing.Size(163, 22);
			this.tsmiFileDelete.Text = "Delete File(s)";
			this.tsmiFileDelete.Click += new System.EventHandler(this.tsmiFileDelete_Click);
			// 
			// scRules
			// 
			this.scRules.Dock = System.Windows.Forms.DockStyle.Fill;
			this.scRules.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.scRules.Location = new System.Drawing.Point(3, 0);
			this.scRules.Margin = new System.Windows.Forms.Padding(0);
			this.scRules.Name = "scRules";
			this.scRules.Panel1.Controls.Add(this.tsRulesEdit);
			this.scRules.Panel1.Controls.Add(this.pnlRules);
			this.scRules.Panel1.Controls.Add(this.lvRules);
			this.scRules.Panel1.Controls.Add(this.pnlHeader);
			this.scRules.Panel1MinSize = 0;
			this.scRules.Panel2.AutoScroll = true;
			this.scRules.Panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.toolTip.SetToolTip(this.scRules.Panel2, "The current Rule");
			this.scRules.Panel2MinSize = 0;
			this.scRules.Size = new System.Drawing.Size(834, 435);
			this.scRules.SplitterDistance = 360;
			this.scRules.SplitterWidth = 7;
			this.scRules.TabIndex = 0;
			// 
			// tsRulesEdit
			// 
			this.tsRulesEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.tsRulesEdit.AutoSize = false;
			this.tsRulesEdit.CanOverflow = false;
			this.tsRulesEdit.Dock = System.Windows.Forms.DockStyle.None;
			this.tsRulesEdit.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsRulesEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbRuleDelete,
				this.tsbRuleMoveUp,
				this.tsbRuleMoveDown});
			this.tsRulesEdit.Location = new System.Drawing.Point(150, 33);
			this.tsRulesEdit.Name = "tsRulesEdit";
			this.tsRulesEdit.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			this.tsRulesEdit.ShowItemToolTips = false;
			this.tsRulesEdit.Size = new System.Drawing.Size(210, 25);
			this.tsRulesEdit.TabIndex = 9;
			this.tsRulesEdit.Text = "tsRules";
			// 
			// tsbRuleDelete
			// 
			this.tsbRuleDelete.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsbRuleDelete.AutoToolTip = false;
			this.tsbRuleDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbRuleDelete.Image = global::BatchFileRename.WinGUI.Properties.Resources.DeleteHS;
			this.tsbRuleDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRuleDelete.Name = "tsbRuleDelete";
			this.tsbRuleDelete.Size = new System.Drawing.Size(23, 20);
			this.tsbRuleDelete.Text = "Delete Rule(s)";
			this.tsbRuleDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsbRuleDelete.ToolTipText = "Delete the selected Rule(s)";
			this.tsbRuleDelete.Click += new System.EventHandler(this.tsbRuleDelete_Click);
			// 
			// tsbRuleMoveUp
			// 
			this.tsbRuleMoveUp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsbRuleMoveUp.AutoToolTip = false;
			this.tsbRuleMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbRuleMoveUp.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveUpHS;
			this.tsbRuleMoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRuleMoveUp.Name = "tsbRuleMoveUp";
			this.tsbRuleMoveUp.Size = new System.Drawing.Size(23, 20);
			this.tsbRuleMoveUp.Text = "Move Rule(s) Up";
			this.tsbRuleMoveUp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsbRuleMoveUp.ToolTipText = "Move the selected Rule(s) up";
			this.tsbRuleMoveUp.Click += new System.EventHandler(this.tsbRuleMoveUp_Click);
			// 
			// tsbRuleMoveDown
			// 
			this.tsbRuleMoveDown.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tsbRuleMoveDown.AutoToolTip = false;
			this.tsbRuleMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbRuleMoveDown.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveDownHS;
			this.tsbRuleMoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRuleMoveDown.Name = "tsbRuleMoveDown";
			this.tsbRuleMoveDown.Size = new System.Drawing.Size(23, 20);
			this.tsbRuleMoveDown.Text = "Move Rule(s) Down";
			this.tsbRuleMoveDown.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsbRuleMoveDown.ToolTipText = "Move the selected Rule(s) down";
			this.tsbRuleMoveDown.Click += new System.EventHandler(this.tsbRuleMoveDown_Click);
			// 
			// pnlRules
			// 
			this.pnlRules.AutoScroll = true;
			this.pnlRules.Controls.Add(this.tsRules);
			this.pnlRules.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlRules.Location = new System.Drawing.Point(0, 27);
			this.pnlRules.Name = "pnlRules";
			this.pnlRules.Size = new System.Drawing.Size(144, 408);
			this.pnlRules.TabIndex = 8;
			// 
			// tsRules
			// 
			this.tsRules.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.tsRules.AutoSize = false;
			this.tsRules.BackColor = System.Drawing.SystemColors.Control;
			this.tsRules.CanOverflow = false;
			this.tsRules.Dock = System.Windows.Forms.DockStyle.None;
			this.tsRules.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsRules.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsbAddSpace,
				this.tsbAddText,
				this.tsbAddNumbers,
				this.tsbAddDateTime,
				this.tsbAddPathName,
				this.toolStripSeparator7,
				this.tsbRemoveSpace,
				this.tsbRemoveText,
				this.tsbRemoveNumbers,
				this.toolStripSeparator8,
				this.tsbAddTagMusic,
				this.tsbAddTagImage,
				this.toolStripSeparator10,
				this.tsbReplaceText,
				this.tsbReplaceNumbers,
				this.tsbReplaceDateTime,
				this.toolStripSeparator11,
				this.tsbChangeCase,
				this.tsbSplitName});
			this.tsRules.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
			this.tsRules.Location = new System.Drawing.Point(0, 0);
			this.tsRules.Name = "tsRules";
			this.tsRules.Padding = new System.Windows.Forms.Padding(0);
			this.tsRules.Size = new System.Drawing.Size(142, 371);
			this.tsRules.Stretch = true;
			this.tsRules.TabIndex = 7;
			this.tsRules.Text = "tsRules";
			// 
			// tsbAddSpace
			// 
			this.tsbAddSpace.AutoToolTip = false;
			this.tsbAddSpace.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbAddSpace.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbAddSpace.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAddSpace.Name = "tsbAddSpace";
			this.tsbAddSpace.Size = new System.Drawing.Size(141, 20);
			this.tsbAddSpace.Text = "Add Space";
			this.tsbAddSpace.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbAddSpace.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbAddSpace.ToolTipText = "Add 'Add Space' rule to the current rule set";
			this.tsbAddSpace.Click += new System.EventHandler(this.tsmiRuleAddSpace_Click);
			// 
			// tsbAddText
			// 
			this.tsbAddText.AutoToolTip = false;
			this.tsbAddText.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbAddText.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbAddText.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAddText.Name = "tsbAddText";
			this.tsbAddText.Size = new System.Drawing.Size(141, 20);
			this.tsbAddText.Text = "Add Text";
			this.tsbAddText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbAddText.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbAddText.ToolTipText = "Add 'Add Text' rule to the current rule set";
			this.tsbAddText.Click += new System.EventHandler(this.tsmiRuleTtextAdd_Click);
			// 
			// tsbAddNumbers
			// 
			this.tsbAddNumbers.AutoToolTip = false;
			this.tsbAddNumbers.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbAddNumbers.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbAddNumbers.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAddNumbers.Name = "tsbAddNumbers";
			this.tsbAddNumbers.Size = new System.Drawing.Size(141, 20);
			this.tsbAddNumbers.Text = "Add Numbers";
			this.tsbAddNumbers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbAddNumbers.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbAddNumbers.ToolTipText = "Add 'Add Numbers' rule to the current rule set";
			this.tsbAddNumbers.Click += new System.EventHandler(this.tsmiRuleAddNumbers_Click);
			// 
			// tsbAddDateTime
			// 
			this.tsbAddDateTime.AutoToolTip = false;
			this.tsbAddDateTime.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbAddDateTime.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbAddDateTime.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAddDateTime.Name = "tsbAddDateTime";
			this.tsbAddDateTime.Size = new System.Drawing.Size(141, 20);
			this.tsbAddDateTime.Text = "Add Date/Time";
			this.tsbAddDateTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbAddDateTime.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbAddDateTime.ToolTipText = "Add 'Add Date/Time' rule to the current rule set";
			this.tsbAddDateTime.Click += new System.EventHandler(this.tsmiRuleDateTimeAdd_Click);
			// 
			// tsbAddPathName
			// 
			this.tsbAddPathName.AutoToolTip = false;
			this.tsbAddPathName.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbAddPathName.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbAddPathName.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAddPathName.Name = "tsbAddPathName";
			this.tsbAddPathName.Size = new System.Drawing.Size(141, 20);
			this.tsbAddPathName.Text = "Add Path Name";
			this.tsbAddPathName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbAddPathName.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbAddPathName.ToolTipText = "Add 'Add Path Name' rule to the current rule set";
			this.tsbAddPathName.Click += new System.EventHandler(this.tsmiRulePathNameAdd_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(141, 6);
			// 
			// tsbRemoveSpace
			// 
			this.tsbRemoveSpace.AutoToolTip = false;
			this.tsbRemoveSpace.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbRemoveSpace.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbRemoveSpace.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRemoveSpace.Name = "tsbRemoveSpace";
			this.tsbRemoveSpace.Size = new System.Drawing.Size(141, 20);
			this.tsbRemoveSpace.Text = "Remove Space";
			this.tsbRemoveSpace.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbRemoveSpace.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbRemoveSpace.ToolTipText = "Add 'Remove Space' rule to the current rule set";
			this.tsbRemoveSpace.Click += new System.EventHandler(this.tsmiRuleRemoveSpace_Click);
			// 
			// tsbRemoveText
			// 
			this.tsbRemoveText.AutoToolTip = false;
			this.tsbRemoveText.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbRemoveText.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbRemoveText.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRemoveText.Name = "tsbRemoveText";
			this.tsbRemoveText.Size = new System.Drawing.Size(141, 20);
			this.tsbRemoveText.Text = "Remove Text";
			this.tsbRemoveText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbRemoveText.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbRemoveText.ToolTipText = "Add 'Remove Text' rule to the current rule set";
			this.tsbRemoveText.Click += new System.EventHandler(this.tsmiRuleTextRemove_Click);
			// 
			// tsbRemoveNumbers
			// 
			this.tsbRemoveNumbers.AutoToolTip = false;
			this.tsbRemoveNumbers.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbRemoveNumbers.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbRemoveNumbers.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbRemoveNumbers.Name = "tsbRemoveNumbers";
			this.tsbRemoveNumbers.Size = new System.Drawing.Size(141, 20);
			this.tsbRemoveNumbers.Text = "Remove Numbers";
			this.tsbRemoveNumbers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbRemoveNumbers.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbRemoveNumbers.ToolTipText = "Add 'Remove Numbers' rule to the current rule set";
			this.tsbRemoveNumbers.Click += new System.EventHandler(this.tsmiRuleRemoveNumbers_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(141, 6);
			// 
			// tsbAddTagMusic
			// 
			this.tsbAddTagMusic.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbAddTagMusic.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbAddTagMusic.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAddTagMusic.Name = "tsbAddTagMusic";
			this.tsbAddTagMusic.Size = new System.Drawing.Size(141, 20);
			this.tsbAddTagMusic.Text = "Add Music Tag";
			this.tsbAddTagMusic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbAddTagMusic.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbAddTagMusic.ToolTipText = "Add 'Add Music Tag' rule to the current rule set";
			this.tsbAddTagMusic.Click += new System.EventHandler(this.tsmiRuleAddMusicTag_Click);
			// 
			// tsbAddTagImage
			// 
			this.tsbAddTagImage.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbAddTagImage.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbAddTagImage.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbAddTagImage.Name = "tsbAddTagImage";
			this.tsbAddTagImage.Size = new System.Drawing.Size(141, 20);
			this.tsbAddTagImage.Text = "Add Image Tag";
			this.tsbAddTagImage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbAddTagImage.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbAddTagImage.ToolTipText = "Add 'Add Image Tag' rule to the current rule set";
			this.tsbAddTagImage.Click += new System.EventHandler(this.tsmiRuleAddImageTag_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			this.toolStripSeparator10.Size = new System.Drawing.Size(141, 6);
			// 
			// tsbReplaceText
			// 
			this.tsbReplaceText.AutoToolTip = false;
			this.tsbReplaceText.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbReplaceText.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbReplaceText.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbReplaceText.Name = "tsbReplaceText";
			this.tsbReplaceText.Size = new System.Drawing.Size(141, 20);
			this.tsbReplaceText.Text = "Replace Text";
			this.tsbReplaceText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbReplaceText.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbReplaceText.ToolTipText = "Add 'Replace' rule to the current rule set";
			this.tsbReplaceText.Click += new System.EventHandler(this.tsmiRuleReplaceText_Click);
			// 
			// tsbReplaceNumbers
			// 
			this.tsbReplaceNumbers.AutoToolTip = false;
			this.tsbReplaceNumbers.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbReplaceNumbers.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbReplaceNumbers.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbReplaceNumbers.Name = "tsbReplaceNumbers";
			this.tsbReplaceNumbers.Size = new System.Drawing.Size(141, 20);
			this.tsbReplaceNumbers.Text = "Replace Numbers";
			this.tsbReplaceNumbers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbReplaceNumbers.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbReplaceNumbers.ToolTipText = "Add 'Replace Numbers' rule to the current rule set";
			this.tsbReplaceNumbers.Click += new System.EventHandler(this.tsbReplaceNumbers_Click);
			// 
			// tsbReplaceDateTime
			// 
			this.tsbReplaceDateTime.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbReplaceDateTime.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbReplaceDateTime.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbReplaceDateTime.Name = "tsbReplaceDateTime";
			this.tsbReplaceDateTime.Size = new System.Drawing.Size(141, 20);
			this.tsbReplaceDateTime.Text = "Replace Date/Time";
			this.tsbReplaceDateTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbReplaceDateTime.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbReplaceDateTime.ToolTipText = "Add 'Replace Date/Time' rule to the current rule set";
			this.tsbReplaceDateTime.Click += new System.EventHandler(this.tsbReplaceDateTime_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			this.toolStripSeparator11.Size = new System.Drawing.Size(141, 6);
			// 
			// tsbChangeCase
			// 
			this.tsbChangeCase.AutoToolTip = false;
			this.tsbChangeCase.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbChangeCase.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbChangeCase.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbChangeCase.Name = "tsbChangeCase";
			this.tsbChangeCase.Size = new System.Drawing.Size(141, 20);
			this.tsbChangeCase.Text = "Change Case";
			this.tsbChangeCase.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbChangeCase.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbChangeCase.ToolTipText = "Add 'Change Case' rule to the current rule set";
			this.tsbChangeCase.Click += new System.EventHandler(this.tsmiRuleChangeCase_Click);
			// 
			// tsbSplitName
			// 
			this.tsbSplitName.AutoToolTip = false;
			this.tsbSplitName.Image = global::BatchFileRename.WinGUI.Properties.Resources.MoveNextHS;
			this.tsbSplitName.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.tsbSplitName.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbSplitName.Name = "tsbSplitName";
			this.tsbSplitName.Size = new System.Drawing.Size(141, 20);
			this.tsbSplitName.Text = "Split Name";
			this.tsbSplitName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tsbSplitName.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.tsbSplitName.ToolTipText = "Add 'Split Name' rule to the current rule set";
			this.tsbSplitName.Click += new System.EventHandler(this.tsmiRuleSplitName_Click);
			// 
			// lvRules
			// 
			this.lvRules.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lvRules.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvRules.CheckBoxes = true;
			this.lvRules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.lvchName,
				this.lvchTypeName,
				this.lvchAppliesTo,
				this.lvchDescription});
			this.lvRules.ContextMenuStrip = this.cmsRules;
			this.lvRules.FullRowSelect = true;
			this.lvRules.GridLines = true;
			this.lvRules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvRules.HideSelection = false;
			this.lvRules.LabelEdit = true;
			this.lvRules.Location = new System.Drawing.Point(150, 61);
			this.lvRules.Name = "lvRules";
			this.lvRules.ShowGroups = false;
			this.lvRules.Size = new System.Drawing.Size(210, 374);
			this.lvRules.TabIndex = 0;
			this.toolTip.SetToolTip(this.lvRules, "The current Rule Set");
			this.lvRules.UseCompatibleStateImageBehavior = false;
			this.lvRules.View = System.Windows.Forms.View.Details;
			this.lvRules.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvRules_AfterLabelEdit);
			this.lvRules.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvRules_ItemCheck);
			this.lvRules.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvRules_ItemChecked);
			this.lvRules.SelectedIndexChanged += new System.EventHandler(this.lvRules_SelectedIndexChanged);
			// 
			// lvchName
			// 
			this.lvchName.Text = "Name";
			this.lvchName.Width = 180;
			// 
			// lvchTypeName
			// 
			this.lvchTypeName.Text = "Type";
			this.lvchTypeName.Width = 100;
			// 
			// lvchAppliesTo
			// 
			this.lvchAppliesTo.Text = "Applies To";
			this.lvchAppliesTo.Width = 75;
			// 
			// lvchDescription
			// 
			this.lvchDescription.Text = "Description";
			this.lvchDescription.Width = 450;
			// 
			// cmsRules
			// 
			this.cmsRules.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsmiRuleSelectAll,
				this.tsmiRuleSelectNone,
				this.tsmiRuleEnableAll,
				this.tsmiRuleEnableNone,
				this.tsmiRuleDeleteAll});
			this.cmsRules.Name = "cmsRules";
			this.cmsRules.Size = new System.Drawing.Size(142, 114);
			this.cmsRules.Opening += new System.ComponentModel.CancelEventHandler(this.cmsRules_Opening);
			// 
			// tsmiRuleSelectAll
			// 
			this.tsmiRuleSelectAll.Name = "tsmiRuleSelectAll";
			this.tsmiRuleSelectAll.Size = new System.Drawing.Size(141, 22);
			this.tsmiRuleSelectAll.Text = "Select All";
			this.tsmiRuleSelectAll.Click += new System.EventHandler(this.tsmiRuleSelectAll_Click);
			// 
			// tsmiRuleSelectNone
			// 
			this.tsmiRuleSelectNone.Name = "tsmiRuleSelectNone";
			this.tsmiRuleSelectNone.Size = new System.Drawing.Size(141, 22);
			this.tsmiRuleSelectNone.Text = "Select None";
			this.tsmiRuleSelectNone.Click += new System.EventHandler(this.tsmiRuleSelectNone_Click);
			// 
			// tsmiRuleEnableAll
			// 
			this.tsmiRuleEnableAll.Name = "tsmiRuleEnableAll";
			this.tsmiRuleEnableAll.Size = new System.Drawing.Size(141, 22);
			this.tsmiRuleEnableAll.Text = "Enable All";
			this.tsmiRuleEnableAll.Click += new System.EventHandler(this.tsmiRuleEnableAll_Click);
			// 
			// tsmiRuleEnableNone
			// 
			this.tsmiRuleEnableNone.Name = "tsmiRuleEnableNone";
			this.tsmiRuleEnableNone.Size = new System.Drawing.Size(141, 22);
			this.tsmiRuleEnableNone.Text = "Enable None";
			this.tsmiRuleEnableNone.Click += new System.EventHandler(this.tsmiRuleEnableNone_Click);
			// 
			// tsmiRuleDeleteAll
			// 
			this.tsmiRuleDeleteAll.Image = global::BatchFileRename.WinGUI.Properties.Resources.DeleteHS;
			this.tsmiRuleDeleteAll.Name = "tsmiRuleDeleteAll";
			this.tsmiRuleDeleteAll.Size = new System.Drawing.Size(141, 22);
			this.tsmiRuleDeleteAll.Text = "Delete All";
			this.tsmiRuleDeleteAll.Click += new System.EventHandler(this.tsmiRuleDeleteAll_Click);
			// 
			// pnlHeader
			// 
			this.pnlHeader.Angle = 0.2F;
			this.pnlHeader.BackColor = System.Drawing.Color.Lavender;
			this.pnlHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHeader.Contrast = 0.1F;
			this.pnlHeader.Controls.Add(this.lblRuleSetTitle);
			this.pnlHeader.Direction = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlHeader.Location = new System.Drawing.Point(0, 0);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(360, 27);
			this.pnlHeader.TabIndex = 5;
			// 
			// lblRuleSetTitle
			// 
			this.lblRuleSetTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.lblRuleSetTitle.AutoEllipsis = true;
			this.lblRuleSetTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblRuleSetTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblRuleSetTitle.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblRuleSetTitle.Location = new System.Drawing.Point(8, 6);
			this.lblRuleSetTitle.Margin = new System.Windows.Forms.Padding(0);
			this.lblRuleSetTitle.Name = "lblRuleSetTitle";
			this.lblRuleSetTitle.Size = new System.Drawing.Size(343, 14);
			this.lblRuleSetTitle.TabIndex = 3;
			this.lblRuleSetTitle.Text = "Rename Rule Set";
			// 
			// cbAppyTo
			// 
			this.cbAppyTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAppyTo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbAppyTo.FormattingEnabled = true;
			this.cbAppyTo.Items.AddRange(new object[] {
				"Files",
				"Directories"});
			this.cbAppyTo.Location = new System.Drawing.Point(96, 35);
			this.cbAppyTo.Name = "cbAppyTo";
			this.cbAppyTo.Size = new System.Drawing.Size(75, 21);
			this.cbAppyTo.TabIndex = 11;
			this.toolTip.SetToolTip(this.cbAppyTo, "Choose to rename files or directories");
			this.cbAppyTo.SelectedIndexChanged += new System.EventHandler(this.cbAppyTo_SelectedIndexChanged);
			// 
			// btnRename
			// 
			this.btnRename.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnRename.BackColor = System.Drawing.Color.Transparent;
			this.btnRename.Image = global::BatchFileRename.WinGUI.Properties.Resources.SychronizeListHS;
			this.btnRename.Location = new System.Drawing.Point(762, 6);
			this.btnRename.Name = "btnRename";
			this.btnRename.Size = new System.Drawing.Size(65, 51);
			this.btnRename.TabIndex = 9;
			this.btnRename.Text = "Rename";
			this.btnRename.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnRename.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolTip.SetToolTip(this.btnRename, "Rename the selected files\r\nCtrl+E");
			this.btnRename.UseVisualStyleBackColor = false;
			this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnRefresh.BackColor = System.Drawing.Color.Transparent;
			this.btnRefresh.Image = global::BatchFileRename.WinGUI.Properties.Resources.RefreshDocViewHS;
			this.btnRefresh.Location = new System.Drawing.Point(729, 7);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(27, 22);
			this.btnRefresh.TabIndex = 8;
			this.toolTip.SetToolTip(this.btnRefresh, "Refresh the current file list\r\nF5");
			this.btnRefresh.UseVisualStyleBackColor = false;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// cbFileFilter
			// 
			this.cbFileFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.cbFileFilter.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbFileFilter.Location = new System.Drawing.Point(214, 35);
			this.cbFileFilter.Name = "cbFileFilter";
			this.cbFileFilter.Size = new System.Drawing.Size(289, 21);
			this.cbFileFilter.Sorted = true;
			this.cbFileFilter.TabIndex = 4;
			this.toolTip.SetToolTip(this.cbFileFilter, "Filter to apply to file list\r\nUse * and . for wildcards, and | to seperate filters");
			this.cbFileFilter.SelectionChangeCommitted += new System.EventHandler(this.cbFileFilter_SelectionChangeCommitted);
			this.cbFileFilter.TextUpdate += new System.EventHandler(this.cbFileFilter_TextUpdate);
			this.cbFileFilter.Leave += new System.EventHandler(this.cbFileFilter_Leave);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnBrowse.BackColor = System.Drawing.Color.Transparent;
			this.btnBrowse.Location = new System.Drawing.Point(696, 7);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(27, 22);
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "...";
			this.toolTip.SetToolTip(this.btnBrowse, "Browse to a new root directory");
			this.btnBrowse.UseVisualStyleBackColor = false;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// llblPath
			// 
			this.llblPath.ActiveLinkColor = System.Drawing.Color.Gray;
			this.llblPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.llblPath.AutoEllipsis = true;
			this.llblPath.BackColor = System.Drawing.Color.Transparent;
			this.llblPath.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.llblPath.ContextMenuStrip = this.cmsRootPath;
			this.llblPath.DisabledLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.llblPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.llblPath.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.llblPath.LinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.llblPath.Location = new System.Drawing.Point(96, 9);
			this.llblPath.Name = "llblPath";
			this.llblPath.Size = new System.Drawing.Size(596, 20);
			this.llblPath.TabIndex = 0;
			this.llblPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip.SetToolTip(this.llblPath, "The current root directory");
			this.llblPath.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.llblPath.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblPath_LinkClicked);
			// 
			// cmsRootPath
			// 
			this.cmsRootPath.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsmiPathCopy,
				this.tsmiPathPaste});
			this.cmsRootPath.Name = "cmsRootPath";
			this.cmsRootPath.Size = new System.Drawing.Size(103, 48);
			this.cmsRootPath.Opening += new System.ComponentModel.CancelEventHandler(this.cmsRootPath_Opening);
			// 
			// tsmiPathCopy
			// 
			this.tsmiPathCopy.Image = global::BatchFileRename.WinGUI.Properties.Resources.CopyHS;
			this.tsmiPathCopy.Name = "tsmiPathCopy";
			this.tsmiPathCopy.Size = new System.Drawing.Size(102, 22);
			this.tsmiPathCopy.Text = "Copy";
			this.tsmiPathCopy.Click += new System.EventHandler(this.tsmiPathCopy_Click);
			// 
			// tsmiPathPaste
			// 
			this.tsmiPathPaste.Image = global::BatchFileRename.WinGUI.Properties.Resources.PasteHS;
			this.tsmiPathPaste.Name = "tsmiPathPaste";
			this.tsmiPathPaste.Size = new System.Drawing.Size(102, 22);
			this.tsmiPathPaste.Text = "Paste";
			this.tsmiPathPaste.Click += new System.EventHandler(this.tsmiPathPaste_Click);
			// 
			// timRules
			// 
			this.timRules.Tick += new System.EventHandler(this.timRules_Tick);
			// 
			// timBackground
			// 
			this.timBackground.Tick += new System.EventHandler(this.timBackground_Tick);
			// 
			// pnlLocation
			// 
			this.pnlLocation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
				| System.Windows.Forms.AnchorStyles.Right;
			this.pnlLocation.Angle = 0.2F;
			this.pnlLocation.BackColor = System.Drawing.Color.Lavender;
			this.pnlLocation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlLocation.Contrast = 0.1F;
			this.pnlLocation.Controls.Add(this.lblDirDepth);
			this.pnlLocation.Controls.Add(this.cbAppyTo);
			this.pnlLocation.Controls.Add(this.label3);
			this.pnlLocation.Controls.Add(this.btnRename);
			this.pnlLocation.Controls.Add(this.btnRefresh);
			this.pnlLocation.Controls.Add(this.nudSubDirDeapth);
			this.pnlLocation.Controls.Add(this.cbIncludeSubDirs);
			this.pnlLocation.Controls.Add(this.cbFileFilter);
			this.pnlLocation.Controls.Add(this.label2);
			this.pnlLocation.Controls.Add(this.label1);
			this.pnlLocation.Controls.Add(this.btnBrowse);
			this.pnlLocation.Controls.Add(this.llblPath);
			this.pnlLocation.Direction = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.pnlLocation.Location = new System.Drawing.Point(6, 46);
			this.pnlLocation.Margin = new System.Windows.Forms.Padding(2);
			this.pnlLocation.Name = "pnlLocation";
			this.pnlLocation.Size = new System.Drawing.Size(834, 64);
			this.pnlLocation.TabIndex = 3;
			// 
			// lblDirDepth
			// 
			this.lblDirDepth.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.lblDirDepth.AutoSize = true;
			this.lblDirDepth.BackColor = System.Drawing.Color.Transparent;
			this.lblDirDepth.Location = new System.Drawing.Point(647, 39);
			this.lblDirDepth.Name = "lblDirDepth";
			this.lblDirDepth.Size = new System.Drawing.Size(39, 13);
			this.lblDirDepth.TabIndex = 12;
			this.lblDirDepth.Text = "Depth:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(3, 39);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 13);
			this.label3.TabIndex = 10;
			this.label3.Text = "Apply to:";
			// 
			// nudSubDirDeapth
			// 
			this.nudSubDirDeapth.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.nudSubDirDeapth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nudSubDirDeapth.Location = new System.Drawing.Point(698, 36);
			this.nudSubDirDeapth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.nudSubDirDeapth.Name = "nudSubDirDeapth";
			this.nudSubDirDeapth.Size = new System.Drawing.Size(58, 20);
			this.nudSubDirDeapth.TabIndex = 7;
			this.nudSubDirDeapth.Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.nudSubDirDeapth.ValueChanged += new System.EventHandler(this.nudSubDirDeapth_ValueChanged);
			// 
			// cbIncludeSubDirs
			// 
			this.cbIncludeSubDirs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cbIncludeSubDirs.AutoSize = true;
			this.cbIncludeSubDirs.BackColor = System.Drawing.Color.Transparent;
			this.cbIncludeSubDirs.Location = new System.Drawing.Point(513, 38);
			this.cbIncludeSubDirs.Name = "cbIncludeSubDirs";
			this.cbIncludeSubDirs.Size = new System.Drawing.Size(132, 17);
			this.cbIncludeSubDirs.TabIndex = 6;
			this.cbIncludeSubDirs.Text = "Include sub-directories";
			this.cbIncludeSubDirs.UseVisualStyleBackColor = false;
			this.cbIncludeSubDirs.CheckedChanged += new System.EventHandler(this.cbIncludeSubDirs_CheckedChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(176, 39);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(32, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Filter:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(3, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(87, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Current directory:";
			// 
			// Form_Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(846, 711);
			this.Controls.Add(this.scMain);
			this.Controls.Add(this.ssMain);
			this.Controls.Add(this.pnlLocation);
			this.Controls.Add(this.tsMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(650, 550);
			this.Name = "Form_Main";
			this.Text = "Batch File Rename";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_Main_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Main_MouseDown);
			this.tsMain.ResumeLayout(false);
			this.tsMain.PerformLayout();
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			this.scMain.Panel1.ResumeLayout(false);
			this.scMain.Panel2.ResumeLayout(false);
			this.scMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).EndInit();
			this.cmsFiles.ResumeLayout(false);
			this.scRules.Panel1.ResumeLayout(false);
			this.scRules.ResumeLayout(false);
			this.tsRulesEdit.ResumeLayout(false);
			this.tsRulesEdit.PerformLayout();
			this.pnlRules.ResumeLayout(false);
			this.tsRules.ResumeLayout(false);
			this.tsRules.PerformLayout();
			this.cmsRules.ResumeLayout(false);
			this.pnlHeader.ResumeLayout(false);
			this.cmsRootPath.ResumeLayout(false);
			this.pnlLocation.ResumeLayout(false);
			this.pnlLocation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudSubDirDeapth)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
