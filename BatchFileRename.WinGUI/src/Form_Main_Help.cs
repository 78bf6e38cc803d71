/*
 * Maps form controls and dialog or rule-editor types to topic IDs in a compiled help file.
 * Help_Open first tears down any previous map through Help_Close, rebuilds the map and creates a
 * hidden host form. Form_HelpRequired looks up the sending form's ID and opens the help file at
 * that topic, so it depends on Help_Open having run first.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GalroRo.Interior.Forms.HelpStructure;
using GalroRo.BatchFileRename.WinGUI.RuleGUI;

using BatchFileRename.WinGUI.Events;

namespace GalroRo.BatchFileRename.WinGUI 
{
  partial class Form_Main 
  {
    private void Help_Open()
    {
      Help_Close();

      m_hmHelpTopics = new HelpMap<String>("101");

      m_hmHelpTopics.AddControl(tsMain, "202");
      m_hmHelpTopics.AddControl(pnlLocation, "203");
      m_hmHelpTopics.AddControl(btnRename, "206");
      m_hmHelpTopics.AddControl(scRules, "204");
      m_hmHelpTopics.AddControl(dgvFiles, "205");
      m_hmHelpTopics.AddControl(pnlRules, "300");

      m_hmHelpTopics.AddType(typeof(RuleGUI_TextAdd), "302");
      m_hmHelpTopics.AddType(typeof(RuleGUI_SpaceAdd), "301");
      m_hmHelpTopics.AddType(typeof(RuleGUI_PathNameAdd), "305");
      m_hmHelpTopics.AddType(typeof(RuleGUI_NumbersAdd), "303");
      m_hmHelpTopics.AddType(typeof(RuleGUI_DateTimeAdd), "304");
      m_hmHelpTopics.AddType(typeof(RuleGUI_FileTagAdd), "309");
      m_hmHelpTopics.AddType(typeof(RuleGUI_SpaceRemove), "306");
      m_hmHelpTopics.AddType(typeof(RuleGUI_TextRemove), "307");
      m_hmHelpTopics.AddType(typeof(RuleGUI_NumbersRemove), "308");
      m_hmHelpTopics.AddType(typeof(RuleGUI_TextReplace), "311");
      m_hmHelpTopics.AddType(typeof(RuleGUI_NumbersReplace), "312");
      m_hmHelpTopics.AddType(typeof(RuleGUI_DateTimeReplace), "313");
      m_hmHelpTopics.AddType(typeof(RuleGUI_ChangeCase), "314");
      m_hmHelpTopics.AddType(typeof(RuleGUI_SplitName), "315");
      m_hmHelpTopics.AddType(typeof(Form_Progress), "206");
      m_hmHelpTopics.AddType(typeof(Form_ManageRuleSet), "207");
      m_hmHelpTopics.AddType(typeof(Form_ExportCommand), "208");

      // just so we have a handle to show it from
      m_frmHelpHost = new Form();
    }

    /// <summary>
    /// The sender is cast to Form, so this handler only works for events raised by a form; the
    /// hidden host form is passed to ShowHelp as the parent window.
    /// </summary>
    private void Form_HelpRequired(Object sender, HelpRequiredEventArgs<String> e)
    {
      Help.ShowHelp(m_frmHelpHost, "BatchFileRename.chm", HelpNavigator.TopicId, m_hmHelpTopics.GetHelpID((Form)sender));
    }

    private void Help_Close()
    {
      // Each block is skipped when its field is already null, so Help_Open can call this on first
      // use and repeated calls do nothing.
      if (m_hmHelpTopics != null)
      {
        m_hmHelpTopics.ClearControls();
        m_hmHelpTopics.ClearTypes();
        m_hmHelpTopics = null;
      }

      if (m_frmHelpHost != null)
      {
        // Disposing releases the hidden form's window handle before the field is cleared.
        m_frmHelpHost.Dispose();
        m_frmHelpHost = null;
      }
    }
  }
}
