using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_TextAdd: the text and where it goes
  /// </summary>
  public class RuleGUI_TextAdd : RuleGUI_Base<Rule_TextAdd>
  {
    private TextBox _txtText;

    public RuleGUI_TextAdd()
    {
      _txtText = Setting_Text("Text", v => Edited.Text = v);
      Setting_Position(() => Edited.Position);
    }

    protected override void Rule_Show(Rule_TextAdd rRule)
    {
      _txtText.Text = rRule.Text;
      Position_Show(rRule.Position);
    }
  }
}
