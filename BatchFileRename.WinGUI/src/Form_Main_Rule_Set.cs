/*
 * Manages the rule set attached to the file set: listing saved sets in the open menu, opening,
 * creating and saving them, and prompting to save changes. RuleSet_Attatch detaches first and then
 * hooks the form's four collection handlers, and RuleSet_Dettatch unhooks them and clears the
 * editor, so only the attached set drives lvRules. Saving falls back to Save As when the set
 * cannot auto-save, and each DialogResult is passed up so a Cancel can reach the caller.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.WinGUI.RuleGUI;
using GalroRo.Interior.Logging;

using BatchFileRename.WinGUI.Events;

namespace GalroRo.BatchFileRename.WinGUI
{
  /// <summary>
  /// Contains the rule set events for the form
  /// </summary>
  public partial class Form_Main : Form
  {
    ////////////////////
    // RuleSet Events //
    ////////////////////

    #region RuleSet Events

    /// <summary>
    /// Lists the rule sets found in the rule set directory in the open menu.
    /// </summary>
    private void RuleSets_Load()
    {
      // A RuleSets folder directly under Application Data is moved to this path; Directory.Move
      // throws if the target already exists, and that failure is only logged so loading goes on.
      String strRoot = ExecutionContext.Current.RuleSetPath;

      // try to move the old rule sets from the Application Data root
      // to the isolated directory
      try
      {
        String strOldPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\RuleSets";

        if (Directory.Exists(strOldPath))
        {
          Directory.Move(strOldPath, strRoot);
        }
      }
      catch (Exception ex)
      {
        Logging.WriteError("Loading rule sets", ex);
      }

      // make sure our directory exists, otherwise, assume theres no rule sets
      Directory.CreateDirectory(strRoot);

      // get all rules
      String[] strFiles = null;

      try
      {
        // If listing fails, strFiles stays null and the existing menu items are kept; otherwise
        // each file becomes an item named without its extension, with its full path in Tag for
        // tsbRuleSetOpen_Click.
        strFiles = Directory.GetFiles(strRoot);
      }
      catch (Exception ex)
      {
        Logging.WriteError("Loading rule sets", ex);
      }

      if (strFiles != null)
      {
        tsbRuleSetOpen.DropDownItems.Clear();

        for (int i = 0; i < strFiles.Length; i++)
        {
          ToolStripMenuItem tsmiRuleSet = new ToolStripMenuItem(Path.GetFileNameWithoutExtension(strFiles[i]));

          tsmiRuleSet.Click += new EventHandler(tsbRuleSetOpen_Click);
          tsmiRuleSet.Tag = strFiles[i];

          tsbRuleSetOpen.DropDownItems.Add(tsmiRuleSet);
        }
      }
    }

    private void RuleSet_Open(String strFileName)
    {
      RuleSet_Attatch(RuleSet.FromFile(strFileName));
    }

    /// <summary>
    /// The detach inside RuleSet_Attatch clears the editor, so the placeholder is put back for the
    /// new, empty set.
    /// </summary>
    private void RuleSet_New()
    {
      RuleSet_Attatch(new RuleSet());
      Editor_CheckNotEmpty();
    }

    /// <summary>
    /// Returns OK when nothing changed, No when the user declines, Cancel when the prompt is
    /// cancelled, or the save's own result after Yes, which can be Cancel from the Save As dialog.
    /// </summary>
    private DialogResult RuleSet_CheckSave()
    {
      DialogResult drResult = DialogResult.OK;

      if (m_fsCurrentFiles.RuleSet != null && m_fsCurrentFiles.RuleSet.HasChanged())
      {
        drResult = MessageBox.Show("The current Rule Set has changed. Do you wish to save ?", "Action Confirmation", MessageBoxButtons.YesNoCancel);

        if (drResult == DialogResult.Yes)
        {
          drResult = RuleSet_Save();
        }
      }

      return drResult;
    }

    private DialogResult RuleSet_Save()
    {
      DialogResult drResult = DialogResult.OK;

      if (m_fsCurrentFiles.RuleSet != null)
      {
        if (m_fsCurrentFiles.RuleSet.CanAutoSave())
        {
          m_fsCurrentFiles.RuleSet.Save();
        }
        else
        {
          drResult = RuleSet_SaveAs();
        }
      }

      return drResult;
    }

    /// <summary>
    /// Shows the save dialog with help routed to Form_HelpRequired; only on OK is the set written
    /// under the chosen name and the open menu reloaded to list it.
    /// </summary>
    private DialogResult RuleSet_SaveAs()
    {
      DialogResult drResult = DialogResult.OK;

      if (m_fsCurrentFiles.RuleSet != null)
      {
        using (Form_ManageRuleSet frmmrs = new Form_ManageRuleSet())
        {
          // handle help requests
          frmmrs.HelpRequired += new HelpRequiredEventHandler<String>(Form_HelpRequired);

          frmmrs.Mode = Form_ManageRuleSet.FormMode.RuleSetSave;
          drResult = frmmrs.ShowDialog(this);

          if (drResult == DialogResult.OK)
          {
            m_fsCurrentFiles.RuleSet.Save(frmmrs.FileName);
            RuleSets_Load();
          }

          // Unsubscribing with a new delegate works because delegates to the same method on the
          // same instance compare equal.
          frmmrs.HelpRequired -= new HelpRequiredEventHandler<String>(Form_HelpRequired);
        }
      }

      return drResult;
    }

    private void RuleSet_Attatch(RuleSet rsAttatch)
    {
      // dettatch before hand, just for sanitys sake
      RuleSet_Dettatch();

      // After the detach above, RuleSet is null here, and handlers are hooked only after the new
      // set is assigned.
      if (m_fsCurrentFiles.RuleSet == null)
      {
        m_fsCurrentFiles.RuleSet = rsAttatch;

        m_fsCurrentFiles.RuleSet.Rules.RuleAdded += new RuleCollection.ChangeEventHandler(RuleSet_RuleAdded);
        m_fsCurrentFiles.RuleSet.Rules.RuleRemoving += new RuleCollection.ChangeEventHandler(RuleSet_RuleRemoving);
        m_fsCurrentFiles.RuleSet.Rules.RuleChanged += new RuleCollection.ChangeEventHandler(RuleSet_RuleChanged);
        m_fsCurrentFiles.RuleSet.Rules.RulesClearing += new RuleCollection.ChangeEventHandler(RuleSet_RulesClearing);
      }
    }

    private void RuleSet_Dettatch()
    {
      // make sure we cleanup the editor memory
      Editor_Clear();

      if (m_fsCurrentFiles.RuleSet != null)
      {
        // Handlers are removed before RuleSet is cleared, so the old collection no longer updates
        // lvRules or holds a reference to the form.
        m_fsCurrentFiles.RuleSet.Rules.RuleAdded -= new RuleCollection.ChangeEventHandler(RuleSet_RuleAdded);
        m_fsCurrentFiles.RuleSet.Rules.RuleRemoving -= new RuleCollection.ChangeEventHandler(RuleSet_RuleRemoving);
        m_fsCurrentFiles.RuleSet.Rules.RuleChanged -= new RuleCollection.ChangeEventHandler(RuleSet_RuleChanged);
        m_fsCurrentFiles.RuleSet.Rules.RulesClearing -= new RuleCollection.ChangeEventHandler(RuleSet_RulesClearing);
        m_fsCurrentFiles.RuleSet = null;
      }
    }
    #endregion
  }
}
