using System;
using System.Collections.Generic;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Owns the rule editors: one per rule type, made on first use and reused after
  /// </summary>
  public class RuleGUI_Cache
  {
    /// <summary>
    /// How to make the editor of each rule type (one line per rule type)
    /// </summary>
    private static readonly Dictionary<Type, Func<RuleGUI_Base>> s_dicCreate = new Dictionary<Type, Func<RuleGUI_Base>>
    {
    };

    private Dictionary<Type, RuleGUI_Base> _dicEditors = new Dictionary<Type, RuleGUI_Base>();

    /// <summary>
    /// Gets the editor for the rule's type; a type without an editor gets a RuleGUI_Empty
    /// </summary>
    /// <param name="rbRule">Rule to edit</param>
    /// <returns>The type's editor, not yet connected</returns>
    public RuleGUI_Base GetEditor(Rule_Base rbRule)
    {
      RuleGUI_Base rgui_editor = null;
      Type tRule = rbRule.GetType();

      if (!_dicEditors.TryGetValue(tRule, out rgui_editor))
      {
        Func<RuleGUI_Base> fnCreate = null;

        rgui_editor = s_dicCreate.TryGetValue(tRule, out fnCreate) ? fnCreate() : new RuleGUI_Empty();
        _dicEditors.Add(tRule, rgui_editor);
      }

      return rgui_editor;
    }
  }
}
