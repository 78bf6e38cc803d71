/*
 * Pushes the form's settings into the engine and starts a file refresh, sets which toolbar buttons
 * and context menu items are enabled, writes the title and status bar, and marks files in bulk.
 * State is shared through m_fsCurrentFiles, the bound list m_blstFiles, the mark mode m_fmmMode
 * and the grid dgvFiles, whose null DataSource counts as having no file list. The three mark
 * methods hold mark-changed events while they loop, release them, then call GUI_UpdateMarkChanged
 * only if asked to. That call runs GUI_Update and GUI_UpdateStatus and repaints the mark column.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using GalroRo.Interior;
using BatchFileRename.Engine.Events;

namespace GalroRo.BatchFileRename.WinGUI
{
  partial class Form_Main : Form
  {
    /////////////////////
    // File Operations //
    /////////////////////

    #region File Operations
    private void GUI_RefreshFiles()
    {
      // Refreshing needs an attached rule set; without one the UI settings are not pushed to the
      // engine.
      if (m_fsCurrentFiles.RuleSet != null)
      {
        m_fsCurrentFiles.PhysicalFiles.RootDirectory = llblPath.Text;
        m_fsCurrentFiles.RenameFiles.FileFilter = cbFileFilter.Text;
        // Files is chosen only when the combo's selected item is exactly "Files"; any other item,
        // or no selection, gives Directories.
        m_fsCurrentFiles.PhysicalFiles.SystemFilter = (String)cbAppyTo.SelectedItem == "Files" ? Engine.PhysicalFileCollection.FileSystemFilter.Files : Engine.PhysicalFileCollection.FileSystemFilter.Directories;

        if (cbIncludeSubDirs.Checked)
        {
          // The spinner's decimal value is cast to Int32, so any fractional part is dropped.
          m_fsCurrentFiles.PhysicalFiles.SubDirectoryDeapth = (Int32)nudSubDirDeapth.Value;
        }
        else
        {
          // -1 turns off subdirectory scanning; otherwise the depth comes from the spinner.
          m_fsCurrentFiles.PhysicalFiles.SubDirectoryDeapth = -1;
        }

        // All four settings are assigned before RefreshStart so the refresh uses the new root,
        // filter, type and depth together.
        m_fsCurrentFiles.RefreshStart();
      }
    }

    /// <summary>
    /// The mark column is repainted because marks were set while their change events were held.
    /// </summary>
    private void GUI_UpdateMarkChanged()
    {
      GUI_Update();
      GUI_UpdateStatus();
      dgvFiles.InvalidateColumn(dgvhMarkRename.Index);
    }
    #endregion

    /////////////////////
    // Window updaters //
    /////////////////////

    #region Window updaters
    private void GUI_Update()
    {
      // row selection & marks
      Int32 dgvRows = this.dgvFiles.Rows.Count;
      Int32 dgvSelRows = this.dgvFiles.SelectedRows.Count;

      // rule selection
      Int32 rRows = lvRules.Items.Count;
      Int32 rSelRows = lvRules.SelectedItems.Count;

      Boolean top = true;
      Boolean bottom = true;

      Boolean rule_changed = false;
      // Many buttons test this instead of Rows.Count, so an unbound grid and a bound but empty
      // list are handled differently.
      Boolean no_rows = (this.dgvFiles.DataSource == null);

      // With nothing selected, top and bottom stay true so both move buttons are disabled.
      if (rSelRows > 0)
      {
        // Example: with 3 rules and index 0 selected, top is true and bottom false, so only move
        // down is enabled; selecting indices 0 and 2 disables both.
        top = lvRules.SelectedIndices.Contains(0);
        bottom = lvRules.SelectedIndices.Contains(rRows - 1);
      }

      if (m_fsCurrentFiles.RuleSet != null)
      {
        // A rule set with no file on disk counts as changed, so it can always be saved.
        rule_changed = m_fsCurrentFiles.RuleSet.HasChanged() || !File.Exists(m_fsCurrentFiles.RuleSet.FileName);
      }

      // Creating or opening a rule set needs a bound file list.
      tsbRuleSetNew.Enabled = !no_rows;
      tsbRuleSetOpen.Enabled = !no_rows;

      tsbRuleSetSave.Enabled = (rRows > 0);
      // Saving in place also needs a change, while Save and Save As only need at least one rule.
      tsbRuleSetSaveSave.Enabled = (rRows > 0) && rule_changed;
      tsbRuleSetSaveSaveAs.Enabled = (rRows > 0);

      tsddbRuleNew.Enabled = !no_rows;

      tsddbFileAction.Enabled = dgvRows > 0;
      tsbFileActionCopyNames.Enabled = dgvSelRows > 0;
      tsbFileActionDelete.Enabled = dgvSelRows > 0;
      tsbFileActionOpenFile.Enabled = dgvSelRows > 0;
      // Rename needs exactly one selected row, unlike the other file actions, which accept any
      // selection.
      tsbFileActionRename.Enabled = dgvSelRows == 1;

      tsbRuleDelete.Enabled = !no_rows && (rSelRows > 0);
      tsbRuleMoveDown.Enabled = !no_rows && !bottom;
      tsbRuleMoveUp.Enabled = !no_rows && !top;
      tsbRuleSetManage.Enabled = true;
      tsbExportCmd.Enabled = rRows > 0;

      cbIncludeSubDirs.Enabled = true;
      lblDirDepth.Enabled = cbIncludeSubDirs.Checked;
      nudSubDirDeapth.Enabled = cbIncludeSubDirs.Checked;

      // Renaming waits until tags are loaded and at least one marked file would change.
      btnRename.Enabled = !no_rows && m_blstFiles.MarkedChangeCount > 0 && !m_fsCurrentFiles.IsLoadingTags();

      // marking
      tsbFileMarkManual.Checked = (m_fmmMode == FileMarkMode.Manual);
      tsbFileMarkChanged.Checked = (m_fmmMode == FileMarkMode.Changed);
      tsbFileMarkSelected.Checked = (m_fmmMode == FileMarkMode.Selected);
    }

    private void cmsRules_Opening(object sender, CancelEventArgs e)
    {
      // rules
      Int32 rRows = lvRules.Items.Count;    
      // The enabled state is worked out each time the menu opens, separately from GUI_Update.
      Boolean no_rows = (this.dgvFiles.DataSource == null);

      tsmiRuleSelectAll.Enabled = !no_rows && (rRows > 0);
      tsmiRuleSelectNone.Enabled = !no_rows && (rRows > 0);
      tsmiRuleEnableAll.Enabled = !no_rows && (rRows > 0);
      tsmiRuleEnableNone.Enabled = !no_rows && (rRows > 0);
      tsmiRuleDeleteAll.Enabled = !no_rows && (rRows > 0);
    }

    private void cmsFiles_Opening(object sender, CancelEventArgs e)
    {
      // files
      Int32 dgvRows = this.dgvFiles.Rows.Count;
      Int32 dgvSelRows = this.dgvFiles.SelectedRows.Count;

      Boolean no_rows = (this.dgvFiles.DataSource == null);

      // Every marking command in this menu is enabled only in Manual mode.
      tsmiFileMarkAll.Enabled = !no_rows && (dgvRows > 0) && (m_fmmMode == FileMarkMode.Manual);
      tsmiFileUnmarkAll.Enabled = !no_rows && (dgvRows > 0) && (m_fmmMode == FileMarkMode.Manual);
      tsmiFileMarkSelected.Enabled = !no_rows && (dgvSelRows > 0) && (m_fmmMode == FileMarkMode.Manual);
      tsmiFileUnmarkSelected.Enabled = !no_rows && (dgvSelRows > 0) && (m_fmmMode == FileMarkMode.Manual);
      tsmiFileMarkChanged.Enabled = !no_rows && (m_fsCurrentFiles.RenameFiles.ChangeCount > 0) && (m_fmmMode == FileMarkMode.Manual);
      tsmiFileCopyNames.Enabled = !no_rows && (dgvSelRows > 0);
      tsmiFileRefresh.Enabled = !no_rows && (dgvRows > 0);
      // Rename and Open depend on _intLastRowHit not being -1 rather than on the number of
      // selected rows.
      tsmiFileRename.Enabled = !no_rows && (_intLastRowHit != -1);
      tsmiFileOpen.Enabled = !no_rows && (_intLastRowHit != -1);
      tsmiFileDelete.Enabled = !no_rows && (dgvSelRows > 0);
    }

    private void cmsRootPath_Opening(Object sender, CancelEventArgs e)
    {
      // root path
      tsmiPathCopy.Enabled = llblPath.Text.Length > 0;
      // Paste is offered only while ClipboardHasDirectory reports a directory on the clipboard.
      tsmiPathPaste.Enabled = ClipboardHasDirectory();
    }

    private void GUI_UpdateTitle()
    {
      StringBuilder titleBuilder = new StringBuilder();

      if (m_fsCurrentFiles.RuleSet != null)
      {
        titleBuilder.Append(m_fsCurrentFiles.RuleSet.Name);

        if (m_fsCurrentFiles.RuleSet.HasChanged())
        {
          // Example: a set named Photos with unsaved changes gives "Batch File Rename - Photos *".
          titleBuilder.Append(" *");
        }
      }
      else
      {
        titleBuilder.Append("no rules");
      }

      this.Text = "Batch File Rename - " + titleBuilder.ToString();
      // The window title and the rule set label both use the same built text.
      lblRuleSetTitle.Text = "Rename Rule Set - " + titleBuilder.ToString();
    }

    private void GUI_UpdateStatus()
    {
      if (this.dgvFiles.DataSource == null)
      {
        // A dash is shown instead of zero while no list is bound.
        tsslFileCount.Text = "-";
        tsslNewNameCount.Text = "-";
        tsslRenamedCount.Text = "-";
      }
      else
      {
        // The three counts are all files, files whose new name differs, and marked files that
        // would change.
        tsslFileCount.Text = m_blstFiles.Count.ToString();
        tsslNewNameCount.Text = m_fsCurrentFiles.RenameFiles.ChangeCount.ToString();
        tsslRenamedCount.Text = m_blstFiles.MarkedChangeCount.ToString();
      }
    }

    /// <summary>
    /// Change events are held during the loop so a large list raises no event for each file.
    /// </summary>
    private void Mark_Files(Boolean bMark, Boolean bRefresh)
    {
      // Every file gets bMark, whatever its state.
      m_blstFiles.HoldMarkChangedEvents = true;

      for (Int32 intMarked = 0; intMarked < m_blstFiles.Count; intMarked++)
      {
        m_blstFiles[intMarked].Marked = bMark;
      }

      // Events are released before the refresh so the GUI is updated once for the whole loop.
      m_blstFiles.HoldMarkChangedEvents = false;

      // With bRefresh false nothing is updated here, so the caller has to refresh.
      if (bRefresh)
      {
        GUI_UpdateMarkChanged();
      }
    }

    private void Mark_Changed(Boolean bRefresh)
    {
      m_blstFiles.HoldMarkChangedEvents = true;

      for (Int32 intMarked = 0; intMarked < m_blstFiles.Count; intMarked++)
      {
        // Every file is reassigned, so earlier manual marks are replaced: only files with Changed
        // status end up marked.
        m_blstFiles[intMarked].Marked = (m_blstFiles[intMarked].NewNameState == Engine.RenameFile.Status.Changed);
      }

      m_blstFiles.HoldMarkChangedEvents = false;

      if (bRefresh)
      {
        GUI_UpdateMarkChanged();
      }
    }

    /// <summary>
    /// bClear first removes all marks, so only the selection ends up marked.
    /// </summary>
    private void Mark_Selection(Boolean bClear, Boolean bMark, Boolean bRefresh)
    {
      m_blstFiles.HoldMarkChangedEvents = true;

      if (bClear)
      {
        // Clearing happens under the same hold, so clearing the marks raises no events for each
        // file either.
        m_blstFiles.ClearFileMarks();
      }

      for (Int32 intIndex = 0; intIndex < dgvFiles.SelectedRows.Count; intIndex++)
      {
        DataGridViewRow dgvrSelected = dgvFiles.SelectedRows[intIndex];
        // The row's Index is used directly as the position in m_blstFiles.
        m_blstFiles[dgvrSelected.Index].Marked = bMark;
      }

      m_blstFiles.HoldMarkChangedEvents = false;

      if (bRefresh)
      {
        GUI_UpdateMarkChanged();
      }
    }
    #endregion	
  }
}
