/*
 * Edits a Rule_TextReplace. It holds the search text, the replacement, the case and whole-word
 * options, and the search type. The constructor wires each control to the matching property of
 * Edited, and Rule_Show copies the rule's values back into the controls.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_TextReplace: what is searched for, how, and what replaces it
  /// </summary>
  public class RuleGUI_TextReplace : RuleGUI_Base<Rule_TextReplace>
  {
    private TextBox _txtSearchFor;
    private TextBox _txtReplaceWith;
    private CheckBox _chkMatchCase;
    private CheckBox _chkWholeWord;
    private ComboBox _cboSearchType;

    public RuleGUI_TextReplace()
    {
      _txtSearchFor = Setting_Text("Search for", v => Edited.SearchFor = v);
      _txtReplaceWith = Setting_Text("Replace with", v => Edited.ReplaceWith = v);
      _chkMatchCase = Setting_Check("Match case", v => Edited.MatchCase = v);
      _chkWholeWord = Setting_Check("Whole word", v => Edited.WholeWord = v);
      _cboSearchType = Setting_Enum<Rule_TextReplace.SearchOptions>("Search type", v => Edited.SearchType = v);
    }

    /// <summary>
    /// The order follows the constructor: text boxes first, then check boxes, then the search type.
    /// </summary>
    protected override void Rule_Show(Rule_TextReplace rRule)
    {
      _txtSearchFor.Text = rRule.SearchFor;
      _txtReplaceWith.Text = rRule.ReplaceWith;
      _chkMatchCase.Checked = rRule.MatchCase;
      _chkWholeWord.Checked = rRule.WholeWord;
      _cboSearchType.SelectedItem = rRule.SearchType;
    }
  }
}
