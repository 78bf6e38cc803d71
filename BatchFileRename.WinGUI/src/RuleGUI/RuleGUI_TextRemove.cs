using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_TextRemove: how many letters are removed, and at what offset from which end
  /// </summary>
  public class RuleGUI_TextRemove : RuleGUI_Base<Rule_TextRemove>
  {
    private ComboBox _cboApplyTo;
    private NumericUpDown _nudOffset;
    private NumericUpDown _nudLength;

    public RuleGUI_TextRemove()
    {
      _cboApplyTo = Setting_Enum<Rule_Base.TextAnchor>("Count from", v => Edited.ApplyTo = v);
      _nudOffset = Setting_Number("Offset", 0, 999, v => Edited.Offset = v);
      _nudLength = Setting_Number("Letters", 0, 999, v => Edited.Length = v);
    }

    protected override void Rule_Show(Rule_TextRemove rRule)
    {
      _cboApplyTo.SelectedItem = rRule.ApplyTo;
      _nudOffset.Value = rRule.Offset;
      _nudLength.Value = rRule.Length;
    }
  }
}
