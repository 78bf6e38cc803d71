using System.Data;
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.BatchFileRename.WinGUI.RuleGUI;

namespace GalroRo.BatchFileRename.WinGUI
{
  /// <summary>
  /// Form_Main Editor functions
  /// </summary>
  public partial class Form_Main 
  {
    #region Editor Control

    /// <summary>
    /// Gets the editor shown in the form's main rule editing panel
    /// </summary>
    /// <returns>Found Editor, or Null</returns>
    private RuleGUI_Base Editor_GetCurrent()
    {
      // The editor is taken to be the first control in the panel; any other control type gives
      // null.
      if (scRules.Panel2.Controls.Count > 0)
      {
        return scRules.Panel2.Controls[0] as RuleGUI_Base;
      }
      else
      {
        return null;
      }
    }
    
    /// <summary>
    /// Sets the main rule editor to the specified rule. If the rule given is
    /// null, then a place holder "no current selection" prompt is made
    /// available
    /// </summary>
    /// <param name="rbRule">Rule to edit, or null</param>
    private void Editor_SetCurrent(Rule_Base rbRule)
    {
      RuleGUI_Base rgui_editor = null;

      // Clear current editor
      Editor_Clear();

      // Find correct editor
      if (rbRule != null)
      {
        // Editors come from the cache; a null result leaves the panel empty.
        rgui_editor = m_rgcCache.GetEditor(rbRule);
      }
      else
      {
        rgui_editor = new RuleGUI_Empty();
      }

      // Present the discovered editor
      if (rgui_editor != null)
      {
        // The placeholder editor is connected to null.
        rgui_editor.Rule_Connect(rbRule);
        rgui_editor.Dock = DockStyle.Fill;
        scRules.Panel2.Controls.Add(rgui_editor);
      }
    }

    /// <summary>
    /// Ensures that an editor is shown, otherwise a placeholder editor is added
    /// </summary>
    private void Editor_CheckNotEmpty()
    {
      // Adds the placeholder only when the panel is empty, so an existing editor is never doubled.
      if (Editor_GetCurrent() == null)
      {
        RuleGUI_Base rgui_editor = null;

        rgui_editor = new RuleGUI_Empty();
        rgui_editor.Dock = DockStyle.Fill;
        scRules.Panel2.Controls.Add(rgui_editor);
      }
    }
  }
  #endregion
}
