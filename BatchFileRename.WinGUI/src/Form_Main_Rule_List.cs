/*
 * Handles the rule list view, the file and rule menus, the two timers, file commands and the rule
 * collection's change events. Check changes are batched: RuleUpdates_Batch opens a batch in the
 * file set and starts timRules, whose tick closes it, so many quick changes end in one update.
 * File commands work on entries yielded by File_Operation, either the last row hit or the selected
 * grid rows. The RuleSet handlers keep lvRules in step with the rule collection by index, so list
 * item i must hold rule i.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine;
using BatchFileRename.Engine.Bits;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.BatchFileRename.WinGUI.RuleGUI;
using GalroRo.Interior;
using GalroRo.Interior.Text;
using GalroRo.Interior.Forms.HelpStructure;
using GalroRo.Interior.Threading.Managment;
using GalroRo.Interior.Logging;
using GalroRo.Windows.API.Wrapper;

using BatchFileRename.WinGUI.Events;

namespace GalroRo.BatchFileRename.WinGUI
{
  ////////////////////////////////////
  // Rule List Events and Functions //
  ////////////////////////////////////

  #region Rule List Events and Functions

  /// <summary>
  /// Main Form Class
  /// </summary>
  public partial class Form_Main : Form
  {
    #region Rule List Events

    /// <summary>
    /// While m_bMovingRules is set the editor is left unchanged, but GUI_Update still runs on every
    /// selection change.
    /// </summary>
    private void lvRules_SelectedIndexChanged(object sender, EventArgs e)
    {
      // make sure we're not updating, otherwise we'd not have anything
      // selected for the whole update - upsetting our own update code
      if (!m_bMovingRules)
      {
        if (lvRules.SelectedItems.Count > 0)
        {
          // The Tag holds the Rule_Base stored by RuleSet_RuleAdded, so the editor binds to the
          // same object the rule set holds.
          Editor_SetCurrent((Rule_Base)lvRules.SelectedItems[0].Tag);
        }
        else
        {
          Editor_SetCurrent(null);
        }
      }

      GUI_Update();
    }

    private void lvRules_ItemCheck(object sender, ItemCheckEventArgs e)
    {
    }

    private void lvRules_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      // The rule is found by the item's list index, which relies on list and collection order
      // matching.
      Rule_Base rbRule = m_fsCurrentFiles.RuleSet.Rules[e.Item.Index];
      // The batch is opened before Enabled is set, so the update this change causes falls inside
      // the batch that timRules_Tick later ends.
      RuleUpdates_Batch();

      // stop recursive cycle with rule sets
      rbRule.Enabled = e.Item.Checked;
    }

    private void lvRules_AfterLabelEdit(object sender, LabelEditEventArgs e)
    {
      // Label is null when the edit is cancelled, in which case the rule keeps its name.
      if (e.Label != null)
      {
        Rule_Base rbRule = m_fsCurrentFiles.RuleSet.Rules[e.Item];
        rbRule.Name = e.Label;
      }
    }
    
    #endregion

    #region File Menu Events

    private void tsmiFileMarkChanged_Click(object sender, EventArgs e)
    {
      Mark_Changed(true);
    }

    private void tsmiFileMarkAll_Click(object sender, EventArgs e)
    {
      Mark_Files(true, true);
    }

    private void tsmiFileUnmarkAll_Click(object sender, EventArgs e)
    {
      Mark_Files(false, true);
    }

    private void tsmiFileMarkSelected_Click(object sender, EventArgs e)
    {
      Mark_Selection(false, true, true);
    }

    private void tsmiFileUnmarkSelected_Click(object sender, EventArgs e)
    {
      Mark_Selection(false, false, true);
    }

    private void tsmiFileRefresh_Click(object sender, EventArgs e)
    {
      GUI_RefreshFiles();
    }

    private void tsmiFileOpen_Click(object sender, EventArgs e)
    {
      File_Open(false);
    }

    private void tsmiFileRename_Click(object sender, EventArgs e)
    {
      // A value of -1 means no row was hit, so nothing is edited.
      if (_intLastRowHit != -1)
      {
        File_ManualEdit(_intLastRowHit);
      }
    }

    private void tsmiFileDelete_Click(object sender, EventArgs e)
    {
      File_Delete();
    }

    private void tsmiFileCopyNames_Click(object sender, EventArgs e)
    {
      File_CopyNames();
    }
    #endregion

    #region Rule Menu Events

    private void tsmiRuleSelectAll_Click(object sender, EventArgs e)
    {
      foreach (ListViewItem lvi_Rule in lvRules.Items)
      {
        lvi_Rule.Selected = true;
      }
    }

    private void tsmiRuleSelectNone_Click(object sender, EventArgs e)
    {
      foreach (ListViewItem lvi_Rule in lvRules.Items)
      {
        lvi_Rule.Selected = false;
      }
    }

    private void tsmiRuleEnableAll_Click(object sender, EventArgs e)
    {
      // Opens one batch before checking every item; each ItemChecked finds the timer running and
      // joins that batch, which the timer closes once.
      RuleUpdates_Batch();

      foreach (ListViewItem lvi_Rule in lvRules.Items)
      {
        lvi_Rule.Checked = true;
      }
    }

    private void tsmiRuleEnableNone_Click(object sender, EventArgs e)
    {
      RuleUpdates_Batch();

      foreach (ListViewItem lvi_Rule in lvRules.Items)
      {
        lvi_Rule.Checked = false;
      }
    }

    private void tsmiRuleDeleteAll_Click(object sender, EventArgs e)
    {
      DialogResult drResult = MessageBox.Show("Are you sure you want to delete the " + m_fsCurrentFiles.RuleSet.Rules.Count + " rules ?", "Action Confirmation", MessageBoxButtons.YesNo);
      if (drResult == DialogResult.Yes)
      {
        m_fsCurrentFiles.RuleSet.Rules.Clear();
      }
    }
    #endregion

    #region Timer Events

    /// <summary>
    /// Disabling the timer first stops further ticks, so each batch is closed by exactly one
    /// EndRuleUpdates call.
    /// </summary>
    private void timRules_Tick(object sender, EventArgs e)
    {
      timRules.Enabled = false;
      m_fsCurrentFiles.EndRuleUpdates();
    }

    /// <summary>
    /// Opens a batch of rule updates that timRules_Tick closes. Holds nest, so only a change with
    /// the timer off opens one; a change while it runs joins the open batch.
    /// </summary>
    private void RuleUpdates_Batch()
    {
      // Example: checking three rules quickly runs this three times; only the first call, with the
      // timer off, calls BeginRuleUpdates, the other two just leave the timer on, and the next
      // tick closes the single batch.
      if (!timRules.Enabled) m_fsCurrentFiles.BeginRuleUpdates();
      timRules.Enabled = true;
    }

    /// <summary>
    /// Polls the file set's current background task and shows its message and progress in the
    /// status strip, hiding both when no task is running.
    /// </summary>
    private void timBackground_Tick(object sender, EventArgs e)
    {
      IMonitored tsBgrnd = m_fsCurrentFiles.CurrentTask;

      if (tsBgrnd != null)
      {
        tslblBackground.Visible = true;
        tspbBackground.Visible = true;

        tslblBackground.Text = tsBgrnd.Message;

        // A TaskSize of -1 is shown as a marquee; otherwise position is shown against size, so a
        // position of 40 with a size of 200 fills a fifth of the bar.
        if (tsBgrnd.TaskSize != -1)
        {
          tspbBackground.Style = ProgressBarStyle.Continuous;
          tspbBackground.Minimum = 0;
          // Maximum is set before Value, because a ProgressBar rejects a Value above its current
          // Maximum.
          tspbBackground.Maximum = tsBgrnd.TaskSize;
          tspbBackground.Step = 1;
          tspbBackground.Value = tsBgrnd.TaskPosition;
        }
        else
        {
          tspbBackground.Style = ProgressBarStyle.Marquee;
          tspbBackground.Minimum = 0;
          tspbBackground.Maximum = 100;
        }
      }
      else
      {
        tslblBackground.Visible = false;
        tspbBackground.Visible = false;

        tslblBackground.Text = System.String.Empty;
        tspbBackground.Minimum = 0;
        tspbBackground.Maximum = 0;
      }
    }


    #endregion
  }
  #endregion

  ///////////////////
  // File Commands //
  ///////////////////

  #region File Commands
  public partial class Form_Main : Form
  {
    /// <summary>
    /// Joins the current names of the selected rows with CRLF; for example, two rows give "a.txt",
    /// a line break, then "b.txt".
    /// </summary>
    private void File_CopyNames()
    {
      StringBuilder builder = new StringBuilder();

      foreach (FileListView flv in File_Operation(true))
      {
        if (builder.Length > 0)
        {
          builder.Append("\r\n");
        }

        builder.Append(flv.CurrentName);
      }

      if (builder.Length > 0)
      {
        Clipboard.SetText(builder.ToString());
      }
      else
      {
        // Clipboard.SetText rejects an empty string, so with no rows an empty string is placed
        // through SetDataObject instead, with true keeping it after the application exits.
        Clipboard.SetDataObject(String.Empty, true);
      }
    }

    /// <summary>
    /// With bSelected false, only the last row hit is opened if there is one, otherwise each
    /// selected row; the shell opens every file in its associated program.
    /// </summary>
    private void File_Open(Boolean bSelected)
    {
      // One ProcessStartInfo is reused, and only FileName changes from file to file.
      ProcessStartInfo psiFile = new ProcessStartInfo();

      foreach (FileListView flv in File_Operation(bSelected))
      {
        psiFile.FileName = flv.CurrentFile.Physical.GetFullPath();
        psiFile.UseShellExecute = true;

        Process.Start(psiFile);
      }
    }

    /// <summary>
    /// Collects the selected rows' files, sends all their full paths to the recycle bin in one
    /// shell operation, then refreshes those entries in the bound list and the mark-changed state.
    /// </summary>
    private void File_Delete()
    {
      PhysicalFile pfPhysical;
      List<PhysicalFile> lstFileList = new List<PhysicalFile>();
      List<String> lststrAction = new List<String>();

      foreach (FileListView flv in File_Operation(true))
      {
        pfPhysical = flv.CurrentFile.Physical;

        lstFileList.Add(pfPhysical);
        lststrAction.Add(pfPhysical.GetFullPath());
      }

      ShellFileOperation.SendToRecycleBin(lststrAction);
      m_blstFiles.Files.RefreshBlock(lstFileList);
      GUI_UpdateMarkChanged();
    }

    /// <summary>
    /// Passing -1 with exactly one selected row edits that row; any other index outside the grid
    /// does nothing.
    /// </summary>
    protected void File_ManualEdit(int intRow)
    {
      // handle no row specified
      if (intRow == -1 && dgvFiles.SelectedRows.Count == 1)
      {
        intRow  = dgvFiles.SelectedRows[0].Index;
      }


      if (intRow >= 0 && intRow < dgvFiles.Rows.Count)
      {
        // with thanks to http://www.syncfusion.com/FAQ/WinForms/DataGrid/faq_c1f1.aspx#q1185q
        this.dgvFiles.CurrentCell = this.dgvFiles.Rows[intRow].Cells[3];
        // Column 3 is made the current cell before BeginEdit(false), which starts editing without
        // selecting the cell's text.
        this.dgvFiles.BeginEdit(false);
      }
    }

    /// <summary>
    /// Lazily yields file entries by grid row index, so grid rows and m_blstFiles must share order.
    /// A selection-only request always takes the selected rows; otherwise the last row hit is used
    /// if set, falling back to the selection.
    /// </summary>
    private IEnumerable<FileListView> File_Operation(Boolean bSelectionOnly)
    {
      if (!bSelectionOnly && _intLastRowHit != -1)
      {
        yield return m_blstFiles[_intLastRowHit];
      }
      else
      {
        for (int intIndex = 0; intIndex < dgvFiles.SelectedRows.Count; intIndex++)
        {
          DataGridViewRow dgvrSelected = dgvFiles.SelectedRows[intIndex];
          // Entries come in SelectedRows order, which need not match the grid's row order.
          yield return  m_blstFiles[dgvrSelected.Index];
        }
      }
    }
  }
  #endregion

  //////////////////////////////
  // Main From RuleSet Events //
  //////////////////////////////

  #region Main Form RuleSet Events
  public partial class Form_Main : Form
  {
    /// <summary>
    /// After removing the item, and unless rules are being moved, the item now at the same index,
    /// or the last one, is selected. For example, removing index 4 of 5 leaves 4 items and selects
    /// index 3, while removing the only item selects nothing.
    /// </summary>
    private void RuleSet_RuleRemoving(Object sender, int e)
    {
      Int32 i = e;

      lvRules.Items.RemoveAt(e);

      if (!m_bMovingRules)
      {
        i = Math.Min(lvRules.Items.Count - 1, i);

        if (i >= 0 && i < lvRules.Items.Count)
        {
          lvRules.Items[i].Selected = true;
        }
      }

      GUI_Update();
      GUI_UpdateTitle();
    }

    private void RuleSet_RuleChanged(Object sender, Int32 e)
    {
      // if not in a "delete all" state
      if (m_fsCurrentFiles.RuleSet != null)
      {
        // Only the applies-to and description columns are refreshed here; the name column is
        // changed directly by label edits.
        ListViewItem lvi_rule = lvRules.Items[e];
        Rule_Base rb_rule = m_fsCurrentFiles.RuleSet.Rules[e];

        lvi_rule.SubItems[2].Text = rb_rule.AppliesTo.ToString().AddSpaces();
        lvi_rule.SubItems[3].Text = rb_rule.MakeDescription();
      }

      GUI_Update();
      GUI_UpdateTitle();
    }

    /// <summary>
    /// Builds a row with name, type, applies-to and description columns, tags it with the rule and
    /// inserts it at the rule's own index so list and collection positions stay aligned.
    /// </summary>
    private void RuleSet_RuleAdded(Object sender, Int32 e)
    {
      ListViewItem lvi_rule = new ListViewItem(); ;

      Rule_Base rb_rule = m_fsCurrentFiles.RuleSet.Rules[e];

      // Outside a move, the earlier selection is cleared so only the new rule ends up selected;
      // during a move the selection is kept and the inserted item is added to it.
      if (!m_bMovingRules)
      {
        lvRules.SelectedItems.Clear();
      }

      lvi_rule.Text = rb_rule.Name;
      lvi_rule.SubItems.Add(rb_rule.TypeName);
      lvi_rule.SubItems.Add(rb_rule.AppliesTo.ToString().AddSpaces());
      lvi_rule.SubItems.Add(rb_rule.MakeDescription());
      lvi_rule.Checked = rb_rule.Enabled;

      lvi_rule.Selected = true;

      lvi_rule.Tag = rb_rule;

      lvRules.Items.Insert(e, lvi_rule);

      GUI_Update();
      GUI_UpdateTitle();
    }

    /// <summary>
    /// Resets the editor to the placeholder before emptying the list, so no editor stays bound to a
    /// rule being cleared.
    /// </summary>
    private void RuleSet_RulesClearing(Object sender, Int32 e)
    {
      Editor_SetCurrent(null);

      lvRules.Items.Clear();

      GUI_Update();
      GUI_UpdateTitle();
    }
  }

  #endregion
}
