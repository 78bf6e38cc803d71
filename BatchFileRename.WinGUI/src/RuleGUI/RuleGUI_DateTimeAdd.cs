/*
 * Edits a Rule_DateTimeAdd. The constructor creates a control for each setting, each with a lambda
 * that writes the control's value to the matching property of Edited. Rule_Show copies the rule's
 * values back into those controls.
 */
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_DateTimeAdd: which date, its format and region, and where it goes
  /// </summary>
  public class RuleGUI_DateTimeAdd : RuleGUI_Base<Rule_DateTimeAdd>
  {
    private ComboBox _cboFrom;
    private ComboBox _cboDisplay;
    private TextBox _txtDisplayManual;
    private TextBox _txtRegion;
    private TextBox _txtTextPadding;

    public RuleGUI_DateTimeAdd()
    {
      _cboFrom = Setting_Enum<Rule_DateTimeAdd.Source>("Date from", v => Edited.From = v);
      _cboDisplay = Setting_Enum<Rule_DateTimeAdd.Format>("Format", v => Edited.Display = v);
      _txtDisplayManual = Setting_Text("Custom format", v => Edited.DisplayManual = v);
      _txtRegion = Setting_Text("Region", v => Edited.Region = v);
      _txtTextPadding = Setting_Text("Text padding", v => Edited.TextPadding = v);
      // Position is not given a setter lambda like the others: it is handed over as a function
      // returning Edited.Position, and its controls are filled by Position_Show in Rule_Show.
      Setting_Position(() => Edited.Position);
    }

    protected override void Rule_Show(Rule_DateTimeAdd rRule)
    {
      _cboFrom.SelectedItem = rRule.From;
      _cboDisplay.SelectedItem = rRule.Display;
      _txtDisplayManual.Text = rRule.DisplayManual;
      _txtRegion.Text = rRule.Region;
      _txtTextPadding.Text = rRule.TextPadding;
      Position_Show(rRule.Position);
    }
  }
}
