using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_NumbersAdd: the sort order the files are numbered in (up to the sorter's
  /// three keys), the numbers, their padding, and where they go
  /// </summary>
  public class RuleGUI_NumbersAdd : RuleGUI_Base<Rule_NumbersAdd>
  {
    private ComboBox[] _acboSortBy = new ComboBox[3];
    private ComboBox[] _acboSortDirection = new ComboBox[3];
    private NumericUpDown _nudStart;
    private NumericUpDown _nudStep;
    private NumericUpDown _nudZeroPadding;
    private TextBox _txtTextPadding;

    public RuleGUI_NumbersAdd()
    {
      for (int i = 0; i < _acboSortBy.Length; i++)
      {
        _acboSortBy[i] = Setting_List((i == 0) ? "Sort by" : "Then by", v => Sorter_Write());
        _acboSortBy[i].DisplayMember = "Description";
        _acboSortBy[i].Items.AddRange((object[])FileSet.RenameFileSortMembers.GetList());
        _acboSortDirection[i] = Setting_Enum<MemberComparer<RenameFile>.Direction>("Direction", v => Sorter_Write());
      }

      _nudStart = Setting_Number("Start", -999999, 999999, v => Edited.Start = v);
      _nudStep = Setting_Number("Step", -999999, 999999, v => Edited.Step = v);
      _nudZeroPadding = Setting_Number("Zero padding", 0, 20, v => Edited.ZeroPadding = v);
      _txtTextPadding = Setting_Text("Text padding", v => Edited.TextPadding = v);
      Setting_Position(() => Edited.Position);
    }

    protected override void Rule_Show(Rule_NumbersAdd rRule)
    {
      MemberComparer<RenameFile> mcSorter = rRule.Sorter;

      for (int i = 0; i < _acboSortBy.Length; i++)
      {
        // Keys the sorter does not have show as "<Not Sorted>", the list's first entry
        _acboSortBy[i].SelectedIndex = (i < mcSorter.Count) ? FileSet.RenameFileSortMembers.IndexOf(mcSorter[i].Name) : 0;
        _acboSortDirection[i].SelectedItem = (i < mcSorter.Count) ? mcSorter[i].Direction : MemberComparer<RenameFile>.Direction.Ascending;
      }

      _nudStart.Value = rRule.Start;
      _nudStep.Value = rRule.Step;
      _nudZeroPadding.Value = rRule.ZeroPadding;
      _txtTextPadding.Text = rRule.TextPadding;
      Position_Show(rRule.Position);
    }

    /// <summary>
    /// Sets the rule's sorter to the chosen keys, skipping "<Not Sorted>", and has the rule
    /// renumber when the order changed
    /// </summary>
    private void Sorter_Write()
    {
      MemberComparer<RenameFile> mcSorter = Edited.Sorter;

      mcSorter.Clear();

      for (int i = 0; i < _acboSortBy.Length; i++)
      {
        MemberList<RenameFile>.Property propSort = (MemberList<RenameFile>.Property)_acboSortBy[i].SelectedItem;

        if (propSort.Name != null)
        {
          mcSorter.Add(propSort.Name, (MemberComparer<RenameFile>.Direction)_acboSortDirection[i].SelectedItem);
        }
      }

      Edited.CheckSortChanged();
    }
  }
}
