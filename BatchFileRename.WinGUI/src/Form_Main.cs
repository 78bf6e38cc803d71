/*
 * Main window of a batch file renamer, where the user picks a folder, a file filter and a
 * subfolder depth, builds an ordered list of rules, and sees the files in a grid. One FileSet
 * holds the PhysicalFiles list, the RenameFiles list and the attached RuleSet. The grid is bound
 * to the FileSet through a FileListViewCollection, and the form subscribes to the FileSet's
 * rule-set, refresh, tag-update and rule-application events. Refreshing is held from the
 * constructor until the end of FormMain_Load, so saved settings, rule sets and the first scan are
 * all in place before anything runs. Layout and last-used state are read from user settings on
 * load and written back on close under the same keys.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine;
using BatchFileRename.Engine.Events;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.Interior;
using GalroRo.Interior.Forms;
using GalroRo.Interior.Forms.Collections;
using GalroRo.Interior.Forms.Controls;
using GalroRo.Interior.Forms.Extensions;
using GalroRo.Interior.Forms.HelpStructure;
using GalroRo.Interior.IO;
using GalroRo.Interior.Logging;
using GalroRo.Interior.Settings;
using GalroRo.Windows.API.Helper;
using GalroRo.BatchFileRename.WinGUI.RuleGUI;
using BatchFileRename.WinGUI.Events;

namespace GalroRo.BatchFileRename.WinGUI
{
    public partial class Form_Main : Form
    {
        /// <summary>
        /// The classic Windows path-length limit of 260 characters.
        /// </summary>
        internal const int MAX_PATH = 260;

        /// <summary>
        /// Central model for the form: the rule-set change handlers, both file lists' events, the
        /// grid binding and the rule reordering all go through this one instance.
        /// </summary>
        private FileSet m_fsCurrentFiles = new FileSet(true, true);
        /// <summary>
        /// Binding list that dgvFiles displays; its Files property is pointed at m_fsCurrentFiles
        /// in the constructor before it becomes the grid's DataSource.
        /// </summary>
        private FileListViewCollection m_blstFiles = new FileListViewCollection();
        /// <summary>
        /// Maps a control to a help topic ID; F1 uses it to choose the topic for the active
        /// control.
        /// </summary>
        private HelpMap<string> m_hmHelpTopics;
        /// <summary>
        /// Owner window passed to Help.ShowHelp when F1 opens the help file.
        /// </summary>
        private Form m_frmHelpHost;
        /// <summary>
        /// Set on each F1 press to the control that was active, so the help lookup uses that
        /// control.
        /// </summary>
        private Control m_ctrlLastClicked;
        private MessagePopup m_puMessages = new MessagePopup();
        /// <summary>
        /// Stays null until the constructor builds it around cbFileFilter; its list is stored under
        /// State\FilterList.
        /// </summary>
        private MRUList m_mlFilters = null;
        private RuleGUI_Cache m_rgcCache = new RuleGUI_Cache();
        /// <summary>
        /// True only while tsbRuleMoveUp_Click or tsbRuleMoveDown_Click is reordering Rules, so
        /// other code can tell those changes apart from ordinary edits.
        /// </summary>
        private bool m_bMovingRules;
        private int _intLastRowHit = -1;
        /// <summary>
        /// Starts as Changed.
        /// </summary>
        private FileMarkMode m_fmmMode = FileMarkMode.Changed;

        /// <summary>
        /// Controls below are created by InitializeComponent, which the constructor calls before
        /// anything else touches them.
        /// </summary>
        private IContainer components;
        private ToolStrip tsMain;
        private StatusStrip ssMain;
        private SplitContainer scMain;
        private SplitContainer scRules;
        private ListView lvRules;
        private Button btnBrowse;
        private LinkLabel llblPath;
        private FolderBrowserDialog folderBrowserDialog;
        private ToolStripButton tsbRuleSetNew;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripDropDownButton tsddbRuleNew;
        private ToolStripMenuItem tsmiRuleChangeCase;
        private ToolStripMenuItem tsmiRuleRemoveSpace;
        private ColumnHeader lvchTypeName;
        private ColumnHeader lvchName;
        private ToolStripMenuItem tsmiRuleTtextAdd;
        private ToolStripMenuItem tsmiRuleTextRemove;
        private ToolStripMenuItem tsmiRuleAddSpace;
        private ToolStripMenuItem tsmiRuleReplaceText;
        private ToolStripMenuItem tsmiRulePathNameAdd;
        private ToolStripMenuItem tsmiRuleRemoveNumbers;
        private ToolStripMenuItem tsmiRuleAddNumbers;
        private Label label2;
        private Label label1;
        private ComboBox cbFileFilter;
        private CheckBox cbIncludeSubDirs;
        private NumericUpDown nudSubDirDeapth;
        private ToolStripDropDownButton tsbRuleSetOpen;
        private ToolStripButton tsbRuleSetManage;
        private ToolStripSeparator toolStripSeparator2;
        private DataGridView dgvFiles;
        private Button btnRefresh;
        private Button btnRename;
        private ToolTip toolTip;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel tsslFileCount;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripStatusLabel tsslNewNameCount;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private ToolStripStatusLabel tsslRenamedCount;
        private ContextMenuStrip cmsRules;
        private ContextMenuStrip cmsFiles;
        private ToolStripMenuItem tsmiFileMarkAll;
        private ToolStripMenuItem tsmiFileUnmarkAll;
        private ToolStripMenuItem tsmiFileCopyNames;
        private ToolStripMenuItem tsmiRuleSelectAll;
        private ToolStripMenuItem tsmiRuleSelectNone;
        private ToolStripMenuItem tsmiRuleEnableAll;
        private ToolStripMenuItem tsmiRuleEnableNone;
        private ToolStripMenuItem tsmiFileRefresh;
        private ToolStripMenuItem tsmiRuleDeleteAll;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem tsmiRuleSplitName;
        private ToolStripMenuItem tsmiRuleDateTimeAdd;
        private ComboBox cbAppyTo;
        private Label label3;
        private ToolStripButton tsbAbout;
        private ToolStripMenuItem tsmiFileMarkChanged;
        private ToolStripMenuItem tsmiFileMarkSelected;
        private ToolStripMenuItem tsmiFileUnmarkSelected;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripDropDownButton tsbFileAutoMark;
        private ToolStripMenuItem tsbFileMarkManual;
        private ToolStripMenuItem tsbFileMarkChanged;
        private ToolStripMenuItem tsbFileMarkSelected;
        private Label lblDirDepth;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton tsbExportCmd;
        private LoadingCircle loadingCircle;
        private ShadedPanel pnlLocation;
        private Timer timRules;
        private ToolStripDropDownButton tsbRuleSetSave;
        private ToolStripMenuItem tsbRuleSetSaveSave;
        private ToolStripMenuItem tsbRuleSetSaveSaveAs;
        private ShadedPanel pnlHeader;
        private Label lblRuleSetTitle;
        private ToolStripButton tsbHelp;
        private Panel pnlRules;
        private BlankToolStrip tsRules;
        private ToolStripButton tsbAddSpace;
        private ToolStripButton tsbAddText;
        private ToolStripButton tsbAddNumbers;
        private ToolStripButton tsbAddDateTime;
        private ToolStripButton tsbAddPathName;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton tsbRemoveSpace;
        private ToolStripButton tsbRemoveText;
        private ToolStripButton tsbRemoveNumbers;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton tsbChangeCase;
        private ToolStripButton tsbReplaceText;
        private ToolStripButton tsbSplitName;
        private ToolStrip tsRulesEdit;
        private ToolStripButton tsbRuleDelete;
        private ToolStripButton tsbRuleMoveUp;
        private ToolStripButton tsbRuleMoveDown;
        private ToolStripMenuItem tsmiRuleNumbersReplace;
        private ToolStripButton tsbReplaceNumbers;
        private ToolStripButton tsbPaypal;
        private ToolStripMenuItem tsmiRuleAddMusicTag;
        private ToolStripMenuItem tsmiRuleAddImageTag;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripButton tsbAddTagMusic;
        private ToolStripButton tsbAddTagImage;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripStatusLabel tslblBackground;
        private ToolStripProgressBar tspbBackground;
        private Timer timBackground;
        private ContextMenuStrip cmsRootPath;
        private ToolStripMenuItem tsmiPathCopy;
        private ToolStripMenuItem tsmiPathPaste;
        private ColumnHeader lvchDescription;
        private ToolStripButton tsbReplaceDateTime;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem tsmiRuleDateTimeReplace;
        private ToolStripSeparator toolStripSeparator12;
        private ColumnHeader lvchAppliesTo;
        private DataGridViewCheckBoxColumn dgvhMarkRename;
        private DataGridViewImageColumn dgvhNewStateImage;
        private DataGridViewImageColumn dgvcOldFileIcon;
        private DataGridViewTextBoxColumn dgvcOldFileName;
        private DataGridViewImageColumn dgvcNewFileIcon;
        private DataGridViewTextBoxColumn dgchNewFileName;
        private DataGridViewTextBoxColumn dgvhSize;
        private DataGridViewTextBoxColumn dgvhLastModified;
        private DataGridViewTextBoxColumn dgvhCurrentPath;
        private DataGridViewTextBoxColumn dgvcDepth;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem tsmiFileRename;
        private ToolStripMenuItem tsmiFileDelete;
        private ToolStripMenuItem tsmiFileOpen;
        private ToolStripDropDownButton tsddbFileAction;
        private ToolStripMenuItem tsbFileActionCopyNames;
        private ToolStripMenuItem tsbFileActionRefresh;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripMenuItem tsbFileActionOpenFile;
        private ToolStripMenuItem tsbFileActionRename;
        private ToolStripMenuItem tsbFileActionDelete;

        public Form_Main()
        {
            InitializeComponent();

            // Holds refreshes until FormMain_Load calls RefreshRelease, so wiring events and
            // restoring settings in between does not start a scan.
            m_fsCurrentFiles.RefreshHold();
            // The scan's events are marshalled with InvokeRequired, which is false until the
            // handle is made; Mono raises Load (which starts the scan) before it has finished
            // making the handle in Show, so the handle is made here, on this thread.
            CreateHandle();
            // Built only after the handle exists, because it wraps the file filter combo box.
            m_mlFilters = new MRUList(cbFileFilter);

            m_fsCurrentFiles.RuleSetAttatched += new RuleSetChangedEventHandler(CurrentFiles_RuleSetAttatched);
            m_fsCurrentFiles.RuleSetDetatched += new RuleSetChangedEventHandler(CurrentFiles_RuleSetDetatched);

            m_fsCurrentFiles.PhysicalFiles.RefreshBegin += new EventHandler(PhysicalFiles_RefreshBegin);
            m_fsCurrentFiles.PhysicalFiles.RefreshEnd += new EventHandler(PhysicalFiles_RefreshEnd);
            m_fsCurrentFiles.PhysicalFiles.TagUpdateBegin += new EventHandler(PhysicalFiles_TagUpdateBegin);
            m_fsCurrentFiles.PhysicalFiles.TagUpdateEnd += new EventHandler(PhysicalFiles_TagUpdateEnd);

            m_fsCurrentFiles.RenameFiles.RefreshBegin += new EventHandler(RenameFiles_BeforeRefresh);
            m_fsCurrentFiles.RenameFiles.RefreshEnd += new EventHandler(RenameFiles_AfterRefresh);
            m_fsCurrentFiles.RenameFiles.ApplyRulesBegin += new EventHandler(RenameFiles_BeforeRulesApplied);
            m_fsCurrentFiles.RenameFiles.ApplyRulesEnd += new EventHandler(RenameFiles_AfterRulesApplied);

            // The binding list needs its source set before it becomes the grid's DataSource, so
            // the grid reads rows from the file set on first bind.
            m_blstFiles.Files = m_fsCurrentFiles;

            DataGridViewExtensions.DoubleBuffered(dgvFiles, true);
            // Columns are declared in the designer, so the grid must not generate extra ones from
            // the bound list's properties.
            dgvFiles.AutoGenerateColumns = false;
            dgvFiles.DataSource = m_blstFiles;

            m_blstFiles.FileMarkedChanged += new FileListViewCollection.FileMarkedChangedEventHandler(FileView_FileMarkedChanged);

            Help_Open();
            MakeAllDropable(this);
        }

        #region Properties

        /// <summary>
        /// The link label's text doubles as the folder being scanned; reading or writing this
        /// property reads or writes that label directly.
        /// </summary>
        public string CurrentLocation
        {
            get { return llblPath.Text; }
            set { llblPath.Text = value; }
        }

        public string FileFilter
        {
            get { return cbFileFilter.Text; }
            set { cbFileFilter.Text = value; }
        }

        /// <summary>
        /// Case-insensitive comparison with no path normalisation, so "C:\Temp" matches "c:\temp"
        /// but not "C:\Temp\".
        /// </summary>
        public bool IsCurrentLocation(string strCheck)
        {
            return (string.Compare(llblPath.Text, strCheck, true) == 0);
        }

        #endregion

        #region Form level

        private void FormMain_Load(object sender, EventArgs e)
        {
            Setting spUI;
            GalroRo.ApplicationCore.Forms.SettingsSpecialised.FormPosition fpPosition;

            // The loading indicator is styled here and left hidden; other code shows it while work
            // runs.
            loadingCircle.OuterCircleRadius = 30;
            loadingCircle.InnerCircleRadius = 15;
            loadingCircle.NumberSpoke = 20;
            loadingCircle.SpokeThickness = 4;
            loadingCircle.RotationSpeed = 75;
            loadingCircle.BackColor = SystemColors.Window;
            loadingCircle.Color = Color.MediumPurple;

            loadingCircle.Visible = false;

            spUI = ExecutionContext.Current.UserSettings.AddPath("MainWindow");
            fpPosition = new GalroRo.ApplicationCore.Forms.SettingsSpecialised.FormPosition(spUI.AddPath("Position"));
            fpPosition.SettingsToForm(this);

            // Splitter positions are restored before the minimum panel sizes are applied; the
            // stored defaults are 150 for the vertical splitter and 200 for the horizontal one.
            scMain.SplitterDistance = spUI.GetValue<int>("Sliders\\Virtical", 150);
            scMain.Panel1MinSize = 150;
            scMain.Panel2MinSize = 150;

            scRules.SplitterDistance = spUI.GetValue<int>("Sliders\\Horizontal", 200);
            scRules.Panel1MinSize = 300;
            scRules.Panel2MinSize = 300;

            // A location that was already set to an existing folder before Load, for example
            // through CurrentLocation, wins over the saved one; otherwise the saved location is
            // used, or the Personal folder if none was stored.
            if (!Directory.Exists(llblPath.Text))
            {
                llblPath.Text = spUI.GetValue<string>("State\\Location",
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            }

            m_mlFilters.SetList(spUI.GetValue<string>("State\\FilterList", string.Empty), false);
            // The saved filter text is used only when the combo box is still empty after the MRU
            // list is filled.
            if (string.IsNullOrEmpty(cbFileFilter.Text))
            {
                cbFileFilter.Text = spUI.GetValue<string>("State\\Filter", string.Empty);
            }
            // Reads the same keys FormMain_FormClosed writes, with defaults "Files", no subfolders
            // and depth 1 for a first run.
            cbAppyTo.SelectedItem = spUI.GetValue<string>("State\\ApplyTo", "Files");
            cbIncludeSubDirs.Checked = spUI.GetValue<bool>("State\\IncludeSubDirs", false);
            nudSubDirDeapth.Value = spUI.GetValue<decimal>("State\\SubDirDeapth", 1.0m);

            // One-time conversion of stored rule sets: once it has run, the flag is set to false
            // and saved just below, so later starts skip it.
            if (ExecutionContext.Current.AppSettings.GetValue<bool>("Application\\UpdateRuleSets", true))
            {
                global::BatchFileRename.Engine.VersionMaintenance.UpdateRuleSetFormatV1 urs = new global::BatchFileRename.Engine.VersionMaintenance.UpdateRuleSetFormatV1();
                urs.Execute(ExecutionContext.Current.RuleSetPath);

                ExecutionContext.Current.AppSettings["Application\\UpdateRuleSets"] = false;
            }

            ExecutionContext.Current.SaveSettings();

            // A new, empty rule set is attached before the saved rule sets are listed and the
            // files are scanned, so the first refresh has a rule set to apply.
            RuleSet_New();
            RuleSets_Load();
            GUI_RefreshFiles();
            GUI_Update();
            GUI_UpdateTitle();

            // Ends the hold taken in the constructor; from here on, refreshes go through.
            m_fsCurrentFiles.RefreshRelease();

            ExecutionContext.Current.NewVersionRunCheck();
            // The background timer starts last, after the first scan has been requested and the
            // version check has run.
            timBackground.Enabled = true;
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing goes ahead unless the user cancels the unsaved-changes prompt, so an edited
            // rule set is never dropped without asking.
            if (RuleSet_CheckSave() == DialogResult.Cancel)
                e.Cancel = true;
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The keys written here must match those read in FormMain_Load, spelled exactly the
            // same, or the stored values stop being found on the next start.
            Setting spUI = ExecutionContext.Current.UserSettings.AddPath("MainWindow");
            GalroRo.ApplicationCore.Forms.SettingsSpecialised.FormPosition fpPosition = new GalroRo.ApplicationCore.Forms.SettingsSpecialised.FormPosition(spUI.AddPath("Position"));
            fpPosition.FormToSettings(this);

            spUI["Sliders\\Horizontal"] = scRules.SplitterDistance;
            spUI["Sliders\\Virtical"] = scMain.SplitterDistance;
            spUI["State\\Location"] = llblPath.Text;
            spUI["State\\FilterList"] = m_mlFilters.GetList();
            spUI["State\\Filter"] = cbFileFilter.Text;
            spUI["State\\ApplyTo"] = cbAppyTo.SelectedItem;
            spUI["State\\IncludeSubDirs"] = cbIncludeSubDirs.Checked;
            spUI["State\\SubDirDeapth"] = nudSubDirDeapth.Value;

            ExecutionContext.Current.SaveSettings();

            Help_Close();
        }
        #endregion

        #region Event handlers

        #region Main window

        private void Form_Main_KeyDown(object sender, KeyEventArgs e)
        {
            // Focus is read before either switch because the second switch depends on it.
            Control ctrlFocus = User.GetCurrentFocus();
            string strText;

            // The first switch handles shortcuts that apply wherever focus is, including inside
            // text and combo boxes.
            switch (e.KeyCode)
            {
                #region Escape

                case Keys.Escape:
                    {
                        // Escape releases mouse capture only if the form currently holds it, and
                        // resets the cursor along with it.
                        if (this.Capture)
                        {
                            this.Cursor = Cursors.Default;
                            this.Capture = false;
                        }

                        break;
                    }

                #endregion

                #region Rename

                case Keys.E:
                    {
                        // Modifiers must equal Control exactly, so Ctrl+Shift+E or Ctrl+Alt+E does
                        // nothing; the same holds for the other Ctrl shortcuts below.
                        if (e.Modifiers == Keys.Control)
                        {
                            btnRename.PerformClick();
                        }
                        break;
                    }

                #endregion

                #region Open rule set

                case Keys.O:
                    {
                        if (e.Modifiers == Keys.Control)
                        {
                            tsbRuleSetOpen.ShowDropDown();
                        }

                        break;
                    }

                #endregion

                #region New rule

                case Keys.R:
                    {
                        if (e.Modifiers == Keys.Control)
                        {
                            tsddbRuleNew.ShowDropDown();
                        }

                        break;
                    }

                #endregion

                #region Manage rule sets

                case Keys.M:
                    {
                        if (e.Modifiers == Keys.Control)
                        {
                            tsbRuleSetManage.PerformClick();
                        }

                        break;
                    }

                #endregion

                #region Help

                case Keys.F1:
                    {
                        // The active control is recorded first so the help map can return the
                        // topic for it, e.g. the rules list rather than the form.
                        m_ctrlLastClicked = ControlExtensions.GetActiveControl(this);

                        Help.ShowHelp(m_frmHelpHost, "BatchFileRename.chm",
                            HelpNavigator.TopicId, m_hmHelpTopics.GetHelpID(m_ctrlLastClicked));

                        break;
                    }

                #endregion

                #region Rename manually

                case Keys.F2:
                    {
                        File_ManualEdit(-1);
                        break;
                    }

                #endregion

                #region Refresh

                case Keys.F5:
                    {
                        GUI_RefreshFiles();
                        break;
                    }

                #endregion
            }

            // Keys below are left alone inside text and combo boxes, so Ctrl+C, Ctrl+V and digits
            // keep their normal editing behaviour there.
            if (ctrlFocus is TextBox || ctrlFocus is ComboBox) return;

            switch (e.KeyCode)
            {
                #region Copy path to clip board

                case Keys.C:
                    {
                        if (e.Modifiers == Keys.Control)
                        {
                            // Copies the current folder path, not the selected grid items.
                            Clipboard.SetText(llblPath.Text);
                        }

                        break;
                    }

                #endregion

                #region Paste path from clip board

                case Keys.V:
                    {
                        if (e.Modifiers == Keys.Control)
                        {
                            strText = Clipboard.GetText();

                            // Clipboard text that is not an existing directory is ignored
                            // silently, and the location stays unchanged.
                            if (Directory.Exists(strText))
                            {
                                llblPath.Text = strText;

                                GUI_RefreshFiles();
                            }
                        }

                        break;
                    }

                #endregion

                #region Refresh

                case Keys.F5:
                    {
                        GUI_RefreshFiles();
                        break;
                    }

                #endregion

                #region Sub dir deapth

                case Keys.D0:
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                    {
                        // Digit keys need no modifier: 0 turns subfolders off and leaves the depth
                        // alone, while 1 to 9 turn them on and set the depth, e.g. Keys.D3 -
                        // Keys.D0 gives 3.
                        cbIncludeSubDirs.Checked = (e.KeyCode != Keys.D0);
                        if (e.KeyCode != Keys.D0)
                            nudSubDirDeapth.Value = e.KeyCode - Keys.D0;

                        break;
                    }

                #endregion
            }
        }

        #endregion

        #region Rule sets

        private void tsbRuleSetNew_Click(object sender, EventArgs e)
        {
            // The current rule set is replaced only if the unsaved-changes prompt is not
            // cancelled.
            if (RuleSet_CheckSave() != DialogResult.Cancel)
            {
                RuleSet_New();
            }
        }

        private void tsbRuleSetOpen_Click(object sender, EventArgs e)
        {
            if (RuleSet_CheckSave() != DialogResult.Cancel)
            {
                // Each item in the open drop-down carries the rule set's path in its Tag, so the
                // clicked item, not the drop-down button, is expected as the sender.
                ToolStripDropDownItem tsddi = (ToolStripDropDownItem)sender;

                try
                {
                    RuleSet_Open((string)tsddi.Tag);
                }
                catch (Exception ex)
                {
                    // A failed open is logged and reported; the earlier rule set was already
                    // cleared for saving by the prompt above.
                    Logging.WriteError("Opening rule sets", ex);

                    MessageBox.Show(this, "The rule set could not be opened for the following reason:\n\n" + ex.Message,
                        "File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void tsbRuleSetSaveSave_Click(object sender, EventArgs e)
        {
            // The buttons and title are refreshed after saving, whatever the outcome.
            RuleSet_Save();
            GUI_Update();
            GUI_UpdateTitle();
        }

        private void tsbRuleSetSaveSaveAs_Click(object sender, EventArgs e)
        {
            RuleSet_SaveAs();
            GUI_Update();
            GUI_UpdateTitle();
        }

        private void tsbRuleMoveUp_Click(object sender, EventArgs e)
        {
            // Starts at 1 because the top row cannot move up.
            int intPos = 1;

            // Called before any change to Rules, ahead of the reorder loop.
            RuleUpdates_Batch();
            m_bMovingRules = true;

            while (intPos < lvRules.Items.Count)
            {
                ListViewItem lviRule = lvRules.Items[intPos];

                // Moves a selected rule only when the one above is not selected, so a selected
                // block keeps its order and a block at the top stays put. The index is not
                // advanced after a move, so the same position is checked again. Example with
                // A,B,C,D and C,D selected: C moves to give A,C,B,D; position 2 now holds the
                // unselected B, so the loop moves on, and D then moves to give A,C,D,B.
                if (lviRule.Selected && !lvRules.Items[intPos - 1].Selected)
                {
                    Rule_Base ruRule = (Rule_Base)lviRule.Tag;

                    m_fsCurrentFiles.RuleSet.Rules.RemoveAt(intPos);
                    m_fsCurrentFiles.RuleSet.Rules.Insert(intPos - 1, ruRule);
                }
                else
                {
                    intPos++;
                }
            }

            m_bMovingRules = false;
        }

        private void tsbRuleMoveDown_Click(object sender, EventArgs e)
        {
            // Mirror of move-up: starts one above the bottom row and walks upward, moving a
            // selected rule down only when the one below is not selected.
            int intPos = lvRules.Items.Count - 2;

            RuleUpdates_Batch();
            m_bMovingRules = true;

            while (intPos >= 0)
            {
                ListViewItem lviRule = lvRules.Items[intPos];

                if (lviRule.Selected && !lvRules.Items[intPos + 1].Selected)
                {
                    Rule_Base ruRule = (Rule_Base)lviRule.Tag;

                    m_fsCurrentFiles.RuleSet.Rules.RemoveAt(intPos);
                    m_fsCurrentFiles.RuleSet.Rules.Insert(intPos + 1, ruRule);
                }
                else
                {
                    intPos--;
                }
            }

            m_bMovingRules = false;
        }

        private void tsbRuleSetsManage_Click(object sender, EventArgs e)
        {
            using (Form_ManageRuleSet fmrsManage = new Form_ManageRuleSet())
            {
                // The help handler is attached only while the dialog is open and removed before it
                // is disposed.
                fmrsManage.HelpRequired += new HelpRequiredEventHandler<string>(Form_HelpRequired);
                fmrsManage.Mode = Form_ManageRuleSet.FormMode.RulesManage;

                fmrsManage.ShowDialog(this);

                fmrsManage.HelpRequired -= new HelpRequiredEventHandler<string>(Form_HelpRequired);
            }

            // The rule set list is reloaded after the dialog closes, so the open menu matches what
            // is now stored.
            RuleSets_Load();
            GUI_Update();

            this.Activate();
        }

        private void tsbExportCmd_Click(object sender, EventArgs e)
        {
            using (Form_ExportCommand fecBox = new Form_ExportCommand())
            {
                // The export dialog is pre-filled from the Dialogs\ExportCmd settings: the
                // Personal folder, a subfolder and rollback by default.
                Setting spDialog = ExecutionContext.Current.UserSettings.AddPath("Dialogs\\ExportCmd");

                fecBox.HelpRequired += new HelpRequiredEventHandler<string>(Form_HelpRequired);

                fecBox.BatchName = m_fsCurrentFiles.RuleSet.Name;
                fecBox.Directory = spDialog.GetValue<string>("Directory", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                fecBox.CreateSubDir = spDialog.GetValue<bool>("CreateSubDir", true);
                fecBox.Rollback = spDialog.GetValue<bool>("Rollback", true);

                if (fecBox.ShowDialog(this) == DialogResult.OK)
                {
                    CommandLineExport cleExport = new CommandLineExport(m_fsCurrentFiles);

                    // The choices are stored as soon as the user confirms, even if the export
                    // below then fails.
                    spDialog["Directory"] = fecBox.Directory;
                    spDialog["CreateSubDir"] = fecBox.CreateSubDir;
                    spDialog["Rollback"] = fecBox.Rollback;

                    cleExport.Name = fecBox.BatchName;
                    cleExport.DestDirectory = fecBox.Directory;
                    cleExport.ExeDirectory = ExecutionContext.Current.ExeDirectory;
                    cleExport.CreateSubDir = fecBox.CreateSubDir;
                    cleExport.Rollback = fecBox.Rollback;

                    try
                    {
                        cleExport.ExportToCommandLine();
                        // After a successful export, the destination folder is opened in the
                        // shell; a failure there is caught and reported the same way as an export
                        // failure.
                        Process.Start(cleExport.DestDirectory);
                    }
                    catch (Exception ex)
                    {
                        Logging.WriteError("Exporting command line", ex);

                        MessageBox.Show(this, "The rule script could not be exported for the following reason:\n\n" + ex.Message,
                            "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                fecBox.HelpRequired -= new HelpRequiredEventHandler<string>(Form_HelpRequired);
            }

            this.Activate();
        }

        #endregion

        #endregion
    }
}
