/*
 * Part of the main form: empties the rule editor panel after detaching each rule editor from its
 * rule, checks whether the clipboard text names an existing directory, and disposes the form's
 * components.
 */
using System.Windows.Forms;
using GalroRo.ApplicationCore.Forms;
using System.IO;
using GalroRo.BatchFileRename.Engine;

namespace GalroRo.BatchFileRename.WinGUI
{
    partial class Form_Main
    {
        #region Events
        #region Editor Buttons

        private void Editor_Clear()
        {
            foreach (Control control in this.scRules.Panel2.Controls)
            {
                // Only rule editors are detached; other controls in the panel are just removed by
                // the Clear below.
                if (control is GalroRo.BatchFileRename.WinGUI.RuleGUI.RuleGUI_Base) ((GalroRo.BatchFileRename.WinGUI.RuleGUI.RuleGUI_Base)control).Rule_Detatch();
            }

            this.scRules.Panel2.Controls.Clear();
        }
        #endregion

        #endregion

        #region Methods

        private bool ClipboardHasDirectory()
        {
            // Empty clipboard text makes Directory.Exists return false, and any exception while
            // reading the clipboard also yields false.
            try { return Directory.Exists(Clipboard.GetText()); }
            catch { return false; }
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
