using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;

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
    protected virtual void Rule_Show(Rule_Base rbRule) { }
  }
}
