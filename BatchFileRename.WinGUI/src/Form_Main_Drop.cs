/*
 * Makes the form accept files dropped from the shell. MakeAllDropable wires a control tree to two
 * handlers: DragEnter offers Copy only for a non-empty file list, and DragDrop condenses the
 * dropped paths into one directory and filter, fills the path label and filter box from them, then
 * refreshes the file list.
 */
using System;
using BatchFileRename.Engine.Bits;
using System.Windows.Forms;

namespace GalroRo.BatchFileRename.WinGUI
{
  /// <summary>
  /// Part of Form_Main
  /// </summary>
  public partial class Form_Main 
  {
    private void MakeAllDropable(Control cnrlTarget)
    {
      cnrlTarget.AllowDrop = true;
      cnrlTarget.DragEnter += new DragEventHandler(cnrlTarget_DragEnter);
      cnrlTarget.DragDrop += new DragEventHandler(cnrlTarget_DragDrop);

      // Recurses so every child control also accepts the drag; only controls present when this
      // runs get wired.
      foreach (Control cnrlSub in cnrlTarget.Controls)
      {
        MakeAllDropable(cnrlSub);
      }
    }

    private void cnrlTarget_DragEnter(Object sender, DragEventArgs e)
    {
      DragDropEffects ddeEffect = DragDropEffects.None;

      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        string[] strItems = (string[])e.Data.GetData(DataFormats.FileDrop);

        if (strItems.Length > 0)
        {
          ddeEffect = DragDropEffects.Copy;
        }
      }

      e.Effect = ddeEffect;
    }

    private void cnrlTarget_DragDrop(Object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        String[] drop_strings = (String[])e.Data.GetData(DataFormats.FileDrop);

        if (drop_strings.Length > 0)
        {
          // use the condenced condenser to remove common directories
          FileFilterCondenser ffc_drop = new FileFilterCondenser();

          foreach (String strDrop in drop_strings)
          {
            ffc_drop.AddPath(strDrop);
          }

          if (ffc_drop.Count > 0)
          {
            // Only the first condensed entry is used; any further entries the condenser produced
            // are ignored.
            llblPath.Text = ffc_drop[0].Directory;
            cbFileFilter.Text = ffc_drop[0].CompileFilter();
            GUI_RefreshFiles();
          }
        }
      }
    }
  }
}
