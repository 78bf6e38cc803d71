/*
 * Edits a Rule_SpaceRemove. The settings are the characters treated as spaces, whether they are
 * trimmed at the front and end, and what happens to them in the centre. The constructor wires each
 * control to the matching property of Edited, and Rule_Show fills them from the rule.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_SpaceRemove: the space characters, trimmed at the ends, removed or collapsed
  /// in the centre
  /// </summary>
  public class RuleGUI_SpaceRemove : RuleGUI_Base<Rule_SpaceRemove>
  {
    private TextBox _txtTrimCharacters;
    private CheckBox _chkTrimFront;
    private CheckBox _chkTrimEnd;
    private ComboBox _cboCentreAction;
    private TextBox _txtCentreCollapseTo;

    public RuleGUI_SpaceRemove()
    {
      // The set of characters the trim and centre settings act on, entered as free text.
      _txtTrimCharacters = Setting_Text("Space characters", v => Edited.TrimCharacters = v);
      _chkTrimFront = Setting_Check("Trim front", v => Edited.TrimFront = v);
      _chkTrimEnd = Setting_Check("Trim end", v => Edited.TrimEnd = v);
      _cboCentreAction = Setting_Enum<Rule_SpaceRemove.TrimCentre>("Centre", v => Edited.CentreAction = v);
      // The text that centre spaces are collapsed to, kept separately from the centre action.
      _txtCentreCollapseTo = Setting_Text("Collapse to", v => Edited.CentreCollapseTo = v);
    }

    protected override void Rule_Show(Rule_SpaceRemove rRule)
    {
      _txtTrimCharacters.Text = rRule.TrimCharacters;
      _chkTrimFront.Checked = rRule.TrimFront;
      _chkTrimEnd.Checked = rRule.TrimEnd;
      _cboCentreAction.SelectedItem = rRule.CentreAction;
      _txtCentreCollapseTo.Text = rRule.CentreCollapseTo;
    }
  }
}
