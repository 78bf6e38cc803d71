/*
 * Edits a Rule_PathNameAdd. The settings are which end of the path folders are counted from, the
 * folder offset, how many folders are taken, the padding text, and the position. The constructor
 * wires each control to Edited, and Rule_Show fills them from the rule.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_PathNameAdd: which folder names of the path are added, and where
  /// </summary>
  public class RuleGUI_PathNameAdd : RuleGUI_Base<Rule_PathNameAdd>
  {
    private ComboBox _cboApplyTo;
    private NumericUpDown _nudOffset;
    private NumericUpDown _nudLength;
    private TextBox _txtTextPadding;

    public RuleGUI_PathNameAdd()
    {
      // Uses Rule_Base.TextAnchor, the anchor type also used by the text-remove editor.
      _cboApplyTo = Setting_Enum<Rule_Base.TextAnchor>("Count folders from", v => Edited.ApplyTo = v);
      _nudOffset = Setting_Number("Folder offset", 0, 999, v => Edited.Offset = v);
      _nudLength = Setting_Number("Folders", 0, 999, v => Edited.Length = v);
      _txtTextPadding = Setting_Text("Text padding", v => Edited.TextPadding = v);
      // Position is handed over as a function returning Edited.Position and shown through
      // Position_Show.
      Setting_Position(() => Edited.Position);
    }

    protected override void Rule_Show(Rule_PathNameAdd rRule)
    {
      _cboApplyTo.SelectedItem = rRule.ApplyTo;
      _nudOffset.Value = rRule.Offset;
      _nudLength.Value = rRule.Length;
      _txtTextPadding.Text = rRule.TextPadding;
      Position_Show(rRule.Position);
    }
  }
}
