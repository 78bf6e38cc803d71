/*
 * Edits a Rule_NumbersRemove. Two check boxes choose whether numbers are removed at the front and
 * at the end. A combo box picks what happens to numbers in the centre, with the collapse text
 * beside it, and a further check box adds non-letters. The constructor wires each control to the
 * matching property of Edited, and Rule_Show fills them from the rule.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_NumbersRemove: numbers removed at the ends, removed or collapsed in the centre
  /// </summary>
  public class RuleGUI_NumbersRemove : RuleGUI_Base<Rule_NumbersRemove>
  {
    private CheckBox _chkRemoveFront;
    private CheckBox _chkRemoveEnd;
    private ComboBox _cboCentreAction;
    private TextBox _txtCentreCollapseTo;
    private CheckBox _chkIncludeNonChars;

    public RuleGUI_NumbersRemove()
    {
      _chkRemoveFront = Setting_Check("Remove front", v => Edited.RemoveFront = v);
      _chkRemoveEnd = Setting_Check("Remove end", v => Edited.RemoveEnd = v);
      _cboCentreAction = Setting_Enum<Rule_NumbersRemove.RemoveCentre>("Centre", v => Edited.CentreAction = v);
      // The text that centre numbers are collapsed to. It is stored even when the centre action
      // chosen does not collapse.
      _txtCentreCollapseTo = Setting_Text("Collapse to", v => Edited.CentreCollapseTo = v);
      _chkIncludeNonChars = Setting_Check("Include non-letters", v => Edited.IncludeNonChars = v);
    }

    protected override void Rule_Show(Rule_NumbersRemove rRule)
    {
      _chkRemoveFront.Checked = rRule.RemoveFront;
      _chkRemoveEnd.Checked = rRule.RemoveEnd;
      _cboCentreAction.SelectedItem = rRule.CentreAction;
      _txtCentreCollapseTo.Text = rRule.CentreCollapseTo;
      _chkIncludeNonChars.Checked = rRule.IncludeNonChars;
    }
  }
}
