using System;
using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.Interior.Forms.Controls;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Base of the rule editors: a panel showing the settings of one rule. Form_Main connects the
  /// editor to a rule (Rule_Connect) and detaches it (Rule_Detatch) before it leaves the panel.
  /// </summary>
  /// <remarks>
  /// An editor fills its controls in Rule_Show and writes a control's change back to Rule.
  /// Rule is null while Rule_Show runs and after Rule_Detatch, so filling the controls never
  /// changes the rule and a detached editor changes nothing.
  /// </remarks>
  public class RuleGUI_Base : UserControl
  {
    private Rule_Base _rbRule = null;
    private TableLayoutPanel _tlpSettings = null;
    private ComboBox _cboAppliesTo = null;
    private ComboBox _cboPosition = null;
    private NumericUpDown _nudOffset = null;

    /// <summary>
    /// The connected rule; null while its settings are shown and when none is connected
    /// </summary>
    protected Rule_Base Rule
    {
      get { return _rbRule; }
    }

    /// <summary>
    /// Connects the editor to a rule (or null) and shows its settings; the rule is not changed
    /// </summary>
    /// <param name="rbRule">Rule to edit, or null</param>
    public virtual void Rule_Connect(Rule_Base rbRule)
    {
      _rbRule = null;
      Rule_Show(rbRule);
      _rbRule = rbRule;
    }

    /// <summary>
    /// Lets go of the rule: later changes in the controls no longer reach it
    /// </summary>
    public virtual void Rule_Detatch()
    {
      _rbRule = null;
    }

    /// <summary>
    /// Sets the editor's controls from the rule's settings
    /// </summary>
    /// <param name="rbRule">Rule being connected, or null</param>
    protected virtual void Rule_Show(Rule_Base rbRule)
    {
      if (_cboAppliesTo != null)
      {
        _cboAppliesTo.SelectedItem = rbRule.AppliesTo;
      }
    }

    #region Settings

    /// <summary>
    /// Adds a labelled control as the next row of the settings table; the table is made on the
    /// first call and starts with AppliesTo, which every editor edits
    /// </summary>
    private T Setting_Add<T>(string strLabel, T ctlEdit) where T : Control
    {
      Label lblSetting = new Label();

      if (_tlpSettings == null)
      {
        _tlpSettings = new TableLayoutPanel();
        _tlpSettings.ColumnCount = 2;
        _tlpSettings.AutoSize = true;
        _tlpSettings.Dock = DockStyle.Top;
        AutoScroll = true;
        Controls.Add(_tlpSettings);
        _cboAppliesTo = Setting_Enum<Rule_Base.FileNamePart>("Applies to", v => Rule.AppliesTo = v);
      }

      lblSetting.Text = strLabel;
      lblSetting.AutoSize = true;
      lblSetting.Anchor = AnchorStyles.Left;
      _tlpSettings.Controls.Add(lblSetting);
      _tlpSettings.Controls.Add(ctlEdit);

      return ctlEdit;
    }

    /// <summary>
    /// Hands a control's change to the rule; nothing while no rule is connected or it is shown
    /// </summary>
    private void Setting_Write(Action fnWrite)
    {
      if (_rbRule != null)
      {
        fnWrite();
      }
    }

    /// <summary>
    /// Adds a drop-down list of an enum's values
    /// </summary>
    protected ComboBox Setting_Enum<TEnum>(string strLabel, Action<TEnum> fnSet)
    {
      ComboBox cboEdit = Setting_List(strLabel, v => fnSet((TEnum)v));

      foreach (object objValue in Enum.GetValues(typeof(TEnum)))
      {
        cboEdit.Items.Add(objValue);
      }

      return cboEdit;
    }

    /// <summary>
    /// Adds a drop-down list; the editor fills its items, a change of a selected item is written
    /// </summary>
    protected ComboBox Setting_List(string strLabel, Action<object> fnSet)
    {
      ComboBox cboEdit = Setting_Add(strLabel, new ComboBox());

      cboEdit.DropDownStyle = ComboBoxStyle.DropDownList;
      cboEdit.Width = 200;
      cboEdit.SelectedIndexChanged += (s, e) => Setting_Write(() => { if (cboEdit.SelectedItem != null) fnSet(cboEdit.SelectedItem); });

      return cboEdit;
    }

    protected CheckBox Setting_Check(string strLabel, Action<bool> fnSet)
    {
      CheckBox chkEdit = Setting_Add(strLabel, new CheckBox());

      chkEdit.AutoSize = true;
      chkEdit.CheckedChanged += (s, e) => Setting_Write(() => fnSet(chkEdit.Checked));

      return chkEdit;
    }

    protected TextBox Setting_Text(string strLabel, Action<string> fnSet)
    {
      TextBox txtEdit = Setting_Add(strLabel, new TextBox());

      txtEdit.Width = 200;
      txtEdit.TextChanged += (s, e) => Setting_Write(() => fnSet(txtEdit.Text));

      return txtEdit;
    }

    protected NumericUpDown Setting_Number(string strLabel, int nMinimum, int nMaximum, Action<int> fnSet)
    {
      NumericUpDown nudEdit = Setting_Add(strLabel, new NumericUpDown());

      nudEdit.Minimum = nMinimum;
      nudEdit.Maximum = nMaximum;
      nudEdit.ValueChanged += (s, e) => Setting_Write(() => fnSet((int)nudEdit.Value));

      return nudEdit;
    }

    protected DateTimePicker Setting_DateTime(string strLabel, Action<DateTime> fnSet)
    {
      DateTimePicker dtpEdit = Setting_Add(strLabel, new DateTimePicker());

      dtpEdit.Format = DateTimePickerFormat.Custom;
      dtpEdit.CustomFormat = "yyyy-MM-dd HH:mm:ss";
      dtpEdit.ValueChanged += (s, e) => Setting_Write(() => fnSet(dtpEdit.Value));

      return dtpEdit;
    }

    protected TimeSpanEditor Setting_TimeSpan(string strLabel, Action<TimeSpan> fnSet)
    {
      TimeSpanEditor tseEdit = Setting_Add(strLabel, new TimeSpanEditor());

      tseEdit.ValueChanged += (s, e) => Setting_Write(() => fnSet(tseEdit.Value));

      return tseEdit;
    }

    /// <summary>
    /// Adds the rows of an AddTextAction (the rule's Position): where the text goes and its offset
    /// </summary>
    /// <param name="fnPosition">Gets the connected rule's Position</param>
    protected void Setting_Position(Func<AddTextAction> fnPosition)
    {
      _cboPosition = Setting_Enum<AddTextAction.Action>("Position", v => fnPosition().TextAction = v);
      _nudOffset = Setting_Number("Position offset", 0, 999, v => fnPosition().Offset = v);
    }

    protected void Position_Show(AddTextAction ataPosition)
    {
      _cboPosition.SelectedItem = ataPosition.TextAction;
      _nudOffset.Value = ataPosition.Offset;
    }

    #endregion
  }

  /// <summary>
  /// Base of the editor of one rule type: Edited is the connected rule as that type
  /// </summary>
  /// <typeparam name="TRule">The rule type edited</typeparam>
  public abstract class RuleGUI_Base<TRule> : RuleGUI_Base where TRule : Rule_Base
  {
    /// <summary>
    /// The connected rule; null while its settings are shown and when none is connected
    /// </summary>
    protected TRule Edited
    {
      get { return (TRule)Rule; }
    }

    protected sealed override void Rule_Show(Rule_Base rbRule)
    {
      base.Rule_Show(rbRule);
      Rule_Show((TRule)rbRule);
    }

    /// <summary>
    /// Sets the editor's controls from the rule's settings
    /// </summary>
    protected abstract void Rule_Show(TRule rRule);
  }
}
