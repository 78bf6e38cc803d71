/*
 * Edits a Rule_NumbersReplace. The settings cover which numbers in the name match, the action
 * applied to them, and how the result is formatted. Each control is created in the constructor
 * with a lambda that writes its value to the same-named property of Edited. Rule_Show copies the
 * rule's values back in the same order.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_NumbersReplace: which numbers match, what is done with them, and how the
  /// result is written
  /// </summary>
  public class RuleGUI_NumbersReplace : RuleGUI_Base<Rule_NumbersReplace>
  {
    /// <summary>
    /// Match settings: the match kind, the number searched for, the whole-number and decimal
    /// options, the region used to parse numbers, and an offset from an anchor.
    /// </summary>
    private ComboBox _cboMatch;
    private TextBox _txtNumberFind;
    private CheckBox _chkMatchWholeNumber;
    private CheckBox _chkMatchDecimalNumber;
    private TextBox _txtParseRegion;
    private NumericUpDown _nudOffset;
    private ComboBox _cboOffsetAnchor;
    /// <summary>
    /// Action settings: the action and the number it uses, kept as text like the number searched
    /// for.
    /// </summary>
    private ComboBox _cboAction;
    private TextBox _txtNumberReplace;
    /// <summary>
    /// Output settings: the digit count, the decimal places and the region used to format the
    /// result.
    /// </summary>
    private NumericUpDown _nudDigits;
    private NumericUpDown _nudDecimalPlaces;
    private TextBox _txtFormatRegion;

    public RuleGUI_NumbersReplace()
    {
      _cboMatch = Setting_Enum<Rule_NumbersReplace.ReplaceMatch>("Match", v => Edited.Match = v);
      _txtNumberFind = Setting_Text("Number", v => Edited.NumberFind = v);
      _chkMatchWholeNumber = Setting_Check("Whole numbers only", v => Edited.MatchWholeNumber = v);
      _chkMatchDecimalNumber = Setting_Check("Decimal numbers", v => Edited.MatchDecimalNumber = v);
      _txtParseRegion = Setting_Text("Read region", v => Edited.ParseRegion = v);
      // The ranges given here: offset 0 to 999, digits 0 to 99 and decimal places 0 to 28.
      _nudOffset = Setting_Number("Offset", 0, 999, v => Edited.Offset = v);
      _cboOffsetAnchor = Setting_Enum<Rule_NumbersReplace.OffsetPosition>("Offset from", v => Edited.OffsetAnchor = v);
      _cboAction = Setting_Enum<Rule_NumbersReplace.ReplaceOperation>("Action", v => Edited.Action = v);
      _txtNumberReplace = Setting_Text("Action number", v => Edited.NumberReplace = v);
      _nudDigits = Setting_Number("Digits", 0, 99, v => Edited.Digits = v);
      _nudDecimalPlaces = Setting_Number("Decimal places", 0, 28, v => Edited.DecimalPlaces = v);
      _txtFormatRegion = Setting_Text("Write region", v => Edited.FormatRegion = v);
    }

    protected override void Rule_Show(Rule_NumbersReplace rRule)
    {
      _cboMatch.SelectedItem = rRule.Match;
      _txtNumberFind.Text = rRule.NumberFind;
      _chkMatchWholeNumber.Checked = rRule.MatchWholeNumber;
      _chkMatchDecimalNumber.Checked = rRule.MatchDecimalNumber;
      _txtParseRegion.Text = rRule.ParseRegion;
      _nudOffset.Value = rRule.Offset;
      _cboOffsetAnchor.SelectedItem = rRule.OffsetAnchor;
      _cboAction.SelectedItem = rRule.Action;
      _txtNumberReplace.Text = rRule.NumberReplace;
      // NumericUpDown.Value throws ArgumentOutOfRangeException for a value outside the box's
      // Minimum..Maximum, so the rule's Digits and DecimalPlaces must fit the boxes' ranges.
      _nudDigits.Value = rRule.Digits;
      _nudDecimalPlaces.Value = rRule.DecimalPlaces;
      _txtFormatRegion.Text = rRule.FormatRegion;
    }
  }
}
