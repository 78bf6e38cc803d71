/*
 * Fills the rule editor area with a centred prompt when there is no rule to edit. It has no
 * settings.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Placeholder editor, shown when no rule is selected
  /// </summary>
  public class RuleGUI_Empty : RuleGUI_Base
  {
    private Label _lblPrompt = new Label();

    public RuleGUI_Empty()
    {
      _lblPrompt.Dock = DockStyle.Fill;
      _lblPrompt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      Controls.Add(_lblPrompt);
      // The override ignores its argument, so passing null only sets the prompt text.
      Rule_Show(null);
    }

    protected override void Rule_Show(Rule_Base rbRule)
    {
      _lblPrompt.Text = "Select a rule to edit its settings";
    }
  }
}
