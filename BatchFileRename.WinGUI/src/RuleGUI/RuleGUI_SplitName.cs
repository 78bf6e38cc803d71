/*
 * Edits a Rule_SplitName. The settings are the text the name is split on, the action applied to
 * the pieces, and two piece positions. The constructor wires each control to Edited, and Rule_Show
 * fills them from the rule.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_SplitName: where the name is split and what is done with the pieces
  /// </summary>
  public class RuleGUI_SplitName : RuleGUI_Base<Rule_SplitName>
  {
    private TextBox _txtSplitOn;
    private ComboBox _cboAction;
    private NumericUpDown _nudPosition1;
    private NumericUpDown _nudPosition2;

    public RuleGUI_SplitName()
    {
      _txtSplitOn = Setting_Text("Split on", v => Edited.SplitOn = v);
      _cboAction = Setting_Enum<Rule_SplitName.SplitAction>("Action", v => Edited.Action = v);
      // Both positions are given the range 0 to 999. The first names a piece and the second the
      // new position the action uses.
      _nudPosition1 = Setting_Number("Piece", 0, 999, v => Edited.Position1 = v);
      _nudPosition2 = Setting_Number("New position", 0, 999, v => Edited.Position2 = v);
    }

    protected override void Rule_Show(Rule_SplitName rRule)
    {
      _txtSplitOn.Text = rRule.SplitOn;
      _cboAction.SelectedItem = rRule.Action;
      _nudPosition1.Value = rRule.Position1;
      _nudPosition2.Value = rRule.Position2;
    }
  }
}
