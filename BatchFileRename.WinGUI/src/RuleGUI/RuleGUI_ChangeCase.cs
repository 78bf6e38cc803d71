/*
 * Edits a Rule_ChangeCase with one combo box. The constructor wires the box so a choice is written
 * to Edited.NewCase, and Rule_Show selects the rule's current case in it.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_ChangeCase: the new case
  /// </summary>
  public class RuleGUI_ChangeCase : RuleGUI_Base<Rule_ChangeCase>
  {
    private ComboBox _cboNewCase;

    public RuleGUI_ChangeCase()
    {
      _cboNewCase = Setting_Enum<Rule_ChangeCase.CaseChange>("New case", v => Edited.NewCase = v);
    }

    protected override void Rule_Show(Rule_ChangeCase rRule)
    {
      _cboNewCase.SelectedItem = rRule.NewCase;
    }
  }
}
