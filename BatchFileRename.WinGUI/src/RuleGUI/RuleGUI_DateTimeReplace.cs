/*
 * Edits a Rule_DateTimeReplace in three groups: how a date in the name is matched, what action is
 * applied to it, and how the result is written. The constructor creates a control for each
 * setting, each with a lambda that stores the control's value in the matching property of Edited.
 * Rule_Show copies the rule's values back in the same order.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.Interior.Forms.Controls;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_DateTimeReplace: which dates in the name match, what is done with them, and
  /// how the result is written
  /// </summary>
  public class RuleGUI_DateTimeReplace : RuleGUI_Base<Rule_DateTimeReplace>
  {
    /// <summary>
    /// Match settings: match kind, the date to look for, whether time and the whole date must
    /// match, the region used to read dates, and an offset counted from an anchor.
    /// </summary>
    private ComboBox _cboMatch;
    private DateTimePicker _dtpMatchDateTime;
    private CheckBox _chkMatchIncludeTime;
    private CheckBox _chkMatchWholeDateTime;
    private TextBox _txtMatchRegion;
    private NumericUpDown _nudMatchOffset;
    private ComboBox _cboMatchOffsetAnchor;
    /// <summary>
    /// Action settings: the action, the replacement date and whether its time is used, and the span
    /// that is added or subtracted.
    /// </summary>
    private ComboBox _cboAction;
    private DateTimePicker _dtpActionDateTime;
    private CheckBox _chkActionIncludeTime;
    private TimeSpanEditor _tseActionTimeSpan;
    /// <summary>
    /// Output settings: the format, a custom format string, and the region used to write the date.
    /// </summary>
    private ComboBox _cboOutputFormat;
    private TextBox _txtFormatCustom;
    private TextBox _txtFormatRegion;

    public RuleGUI_DateTimeReplace()
    {
      _cboMatch = Setting_Enum<Rule_DateTimeReplace.ReplaceMatch>("Match", v => Edited.Match = v);
      _dtpMatchDateTime = Setting_DateTime("Date", v => Edited.MatchDateTime = v);
      _chkMatchIncludeTime = Setting_Check("Match time too", v => Edited.MatchIncludeTime = v);
      _chkMatchWholeDateTime = Setting_Check("Whole date only", v => Edited.MatchWholeDateTime = v);
      _txtMatchRegion = Setting_Text("Read region", v => Edited.MatchRegion = v);
      // The offset box is given the range 0 to 999.
      _nudMatchOffset = Setting_Number("Offset", 0, 999, v => Edited.MatchOffset = v);
      _cboMatchOffsetAnchor = Setting_Enum<Rule_DateTimeReplace.OffsetPosition>("Offset from", v => Edited.MatchOffsetAnchor = v);
      _cboAction = Setting_Enum<Rule_DateTimeReplace.ReplaceOperation>("Action", v => Edited.Action = v);
      _dtpActionDateTime = Setting_DateTime("Replace with", v => Edited.ActionDateTime = v);
      _chkActionIncludeTime = Setting_Check("Replace time too", v => Edited.ActionIncludeTime = v);
      _tseActionTimeSpan = Setting_TimeSpan("Add/subtract", v => Edited.ActionTimeSpan = v);
      _cboOutputFormat = Setting_Enum<Rule_DateTimeReplace.Format>("Format", v => Edited.OutputFormat = v);
      _txtFormatCustom = Setting_Text("Custom format", v => Edited.FormatCustom = v);
      _txtFormatRegion = Setting_Text("Write region", v => Edited.FormatRegion = v);
    }

    /// <summary>
    /// The rule's values must fit the controls. DateTimePicker.Value and NumericUpDown.Value throw
    /// ArgumentOutOfRangeException for values outside the picker's MinDate..MaxDate or the box's
    /// Minimum..Maximum.
    /// </summary>
    protected override void Rule_Show(Rule_DateTimeReplace rRule)
    {
      _cboMatch.SelectedItem = rRule.Match;
      _dtpMatchDateTime.Value = rRule.MatchDateTime;
      _chkMatchIncludeTime.Checked = rRule.MatchIncludeTime;
      _chkMatchWholeDateTime.Checked = rRule.MatchWholeDateTime;
      _txtMatchRegion.Text = rRule.MatchRegion;
      _nudMatchOffset.Value = rRule.MatchOffset;
      _cboMatchOffsetAnchor.SelectedItem = rRule.MatchOffsetAnchor;
      _cboAction.SelectedItem = rRule.Action;
      _dtpActionDateTime.Value = rRule.ActionDateTime;
      _chkActionIncludeTime.Checked = rRule.ActionIncludeTime;
      _tseActionTimeSpan.Value = rRule.ActionTimeSpan;
      _cboOutputFormat.SelectedItem = rRule.OutputFormat;
      _txtFormatCustom.Text = rRule.FormatCustom;
      _txtFormatRegion.Text = rRule.FormatRegion;
    }
  }
}
