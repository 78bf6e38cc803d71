/*
 * Edits a Rule_SpaceAdd. It sets which class of characters gets a space, the specific characters,
 * and on which side the space is placed. The constructor wires each control to Edited, and
 * Rule_Show fills them from the rule.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_SpaceAdd: which characters get a space, and on which side
  /// </summary>
  public class RuleGUI_SpaceAdd : RuleGUI_Base<Rule_SpaceAdd>
  {
    private ComboBox _cboExpandSource;
    private TextBox _txtSpecificCharacters;
    private ComboBox _cboExpandWhere;

    public RuleGUI_SpaceAdd()
    {
      _cboExpandSource = Setting_Enum<Rule_SpaceAdd.CharacterClass>("Add space at", v => Edited.ExpandSource = v);
      // The specific characters are stored whatever character class is chosen.
      _txtSpecificCharacters = Setting_Text("Specific characters", v => Edited.SpecificCharacters = v);
      _cboExpandWhere = Setting_Enum<Rule_SpaceAdd.Placement>("Placement", v => Edited.ExpandWhere = v);
    }

    protected override void Rule_Show(Rule_SpaceAdd rRule)
    {
      _cboExpandSource.SelectedItem = rRule.ExpandSource;
      _txtSpecificCharacters.Text = rRule.SpecificCharacters;
      _cboExpandWhere.SelectedItem = rRule.ExpandWhere;
    }
  }
}
