using System.Windows.Forms;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.Interior.IO.Common;
using GalroRo.Interior.IO.FileTags;

namespace GalroRo.BatchFileRename.WinGUI.RuleGUI
{
  /// <summary>
  /// Editor of Rule_FileTagAdd: the file category, one of its tags (from the file set's available
  /// tags), the text for a missing tag, and where the tag goes
  /// </summary>
  public class RuleGUI_FileTagAdd : RuleGUI_Base<Rule_FileTagAdd>
  {
    private ComboBox _cboCategory;
    private ComboBox _cboTag;
    private TextBox _txtEmptyText;
    private TextBox _txtTextPadding;

    private TagDescriptorCollection _tdcTags = null;

    public RuleGUI_FileTagAdd()
    {
      _cboCategory = Setting_Enum<FileDisposition>("Category", v => Edited.Category = v);
      _cboCategory.SelectedIndexChanged += (s, e) => Tag_Fill((Edited != null) ? Edited.Tag : null);
      _cboTag = Setting_List("Tag", v => Edited.Tag = ((TagDescriptor)v).ID);
      _cboTag.DisplayMember = "Description";
      _txtEmptyText = Setting_Text("Missing tag text", v => Edited.EmptyText = v);
      _txtTextPadding = Setting_Text("Text padding", v => Edited.TextPadding = v);
      Setting_Position(() => Edited.Position);
    }

    protected override void Rule_Show(Rule_FileTagAdd rRule)
    {
      _tdcTags = rRule.Owner.Rules.FileSet.TagsAvailable;
      _cboCategory.SelectedItem = rRule.Category;
      Tag_Fill(rRule.Tag);
      _txtEmptyText.Text = rRule.EmptyText;
      _txtTextPadding.Text = rRule.TextPadding;
      Position_Show(rRule.Position);
    }

    /// <summary>
    /// Lists the tags of the selected category and selects the rule's tag when it is one of them
    /// </summary>
    private void Tag_Fill(TagID tidSelect)
    {
      _cboTag.Items.Clear();

      foreach (TagDescriptor tdTag in _tdcTags.GetCategoryIDs((FileDisposition)_cboCategory.SelectedItem))
      {
        _cboTag.Items.Add(tdTag);

        if (tdTag.ID.Equals(tidSelect))
        {
          _cboTag.SelectedItem = tdTag;
        }
      }
    }
  }
}
