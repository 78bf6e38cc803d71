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
      { typeof(Rule_TextAdd), () => new RuleGUI_TextAdd() },
      { typeof(Rule_SpaceAdd), () => new RuleGUI_SpaceAdd() },
      { typeof(Rule_PathNameAdd), () => new RuleGUI_PathNameAdd() },
      { typeof(Rule_NumbersAdd), () => new RuleGUI_NumbersAdd() },
      { typeof(Rule_DateTimeAdd), () => new RuleGUI_DateTimeAdd() },
      { typeof(Rule_FileTagAdd), () => new RuleGUI_FileTagAdd() },
      { typeof(Rule_SpaceRemove), () => new RuleGUI_SpaceRemove() },
      { typeof(Rule_TextRemove), () => new RuleGUI_TextRemove() },
      { typeof(Rule_NumbersRemove), () => new RuleGUI_NumbersRemove() },
      { typeof(Rule_TextReplace), () => new RuleGUI_TextReplace() },
      { typeof(Rule_NumbersReplace), () => new RuleGUI_NumbersReplace() },
      { typeof(Rule_DateTimeReplace), () => new RuleGUI_DateTimeReplace() },
      { typeof(Rule_ChangeCase), () => new RuleGUI_ChangeCase() },
      { typeof(Rule_SplitName), () => new RuleGUI_SplitName() },
    };

    private Dictionary<Type, RuleGUI_Base> _dicEditors = new Dictionary<Type, RuleGUI_Base>();

    /// <summary>
    /// Gets the editor for the rule's type; a type without an editor gets null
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

        rgui_editor = s_dicCreate.TryGetValue(tRule, out fnCreate) ? fnCreate() : null;
        _dicEditors.Add(tRule, rgui_editor);
      }

      return rgui_editor;
    }
  }
}
