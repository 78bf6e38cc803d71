/*
 * Extension helpers that walk Windows Forms control trees. They find the first or all descendants
 * assignable to a type, follow ActiveControl down through nested containers, and hit-test down to
 * the deepest control under the cursor. The public search methods hand off to private recursive
 * helpers, and FindStatusStrip uses the first-match search on direct children only.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;


namespace GalroRo.Interior.Forms.Extensions
{
    public static class FormExtensions
    {
        public static StatusStrip FindStatusStrip(this Form frmSource) { return (StatusStrip)frmSource.FindControlOfType(typeof(StatusStrip), false); }
    }
    //
    // Summary:
    //     Contains static methods which extend the System.Windows.Forms.Control class..
    public static class ControlExtensions
    {
        /// <summary>
        /// Gets the active child control, within the ContainerControl owner. If there are nested ContainerControls, each ActiveControl is queried 
        /// until the last child ActiveControl has been determined.
        /// </summary>
        public static Control GetActiveControl(this ContainerControl ctrlOwner)
        {
            // The walk keeps the last non-null ActiveControl and stops once that control is not a
            // ContainerControl. For example, Form, then UserControl, then TextBox returns the
            // TextBox. The result is null if the owner has no active control.
            Control ctrlRet = null;
            ContainerControl ctrlCurrent = ctrlOwner;
            while (ctrlCurrent != null)
            {
                ctrlRet = (ctrlCurrent.ActiveControl != null ? ctrlCurrent.ActiveControl : ctrlRet);
                ctrlCurrent = ctrlCurrent.ActiveControl as ContainerControl;
            }
            return ctrlRet;
        }


        public static Control FindControlOfType(this Control ctrlOwner, Type typeFind, bool bRecurse)
        {
            return _FindControlOfType(ctrlOwner, typeFind, bRecurse);
        }

        public static Control[] FindControlsOfType(this Control ctrlOwner, Type typeFind, bool bRecurse)
        {
            List<Control> lstRet = new List<Control>();
            _FindControlsOfType(ctrlOwner, typeFind, bRecurse, lstRet);
            return lstRet.ToArray();
        }
        private static Control _FindControlOfType(Control ctrlOwner, Type typeFind, bool bRecurse)
        {

            foreach (Control ctrlChild in ctrlOwner.Controls)
            {
                // Depth-first in Controls order, so an earlier child's subtree wins over a later
                // sibling. A matching child is returned without searching inside it.
                if (typeFind.IsAssignableFrom(ctrlChild.GetType())) return ctrlChild;
                else if (bRecurse)
                {
                    Control ctrlFound = _FindControlOfType(ctrlChild, typeFind, bRecurse);
                    if (ctrlFound != null) return ctrlFound;
                }
            }
            return null;
        }
        private static void _FindControlsOfType(Control ctrlOwner, Type typeFind, bool bRecurse, List<Control> lstResult)
        {
            foreach (Control ctrlChild in ctrlOwner.Controls)
            {
                // Unlike the single search, recursion also enters matching children, so nested
                // matches are collected, each parent ahead of its descendants.
                if (typeFind.IsAssignableFrom(ctrlChild.GetType())) lstResult.Add(ctrlChild);
                if (bRecurse) _FindControlsOfType(ctrlChild, typeFind, bRecurse, lstResult);
            }
        }


        /// <summary>
        /// Gets the innermost child control, within the owner, which lies under the current mouse position.
        /// </summary>
        public static Control GetControlUnderMouse(this Control ctrlOwner)
        {
            Control ctrlRet = null;
            Control ctrlCurr = ctrlOwner;
            while (ctrlCurr != null)
            {
                // The screen cursor position is converted into each level's client coordinates.
                // The loop ends when no child lies at the point and returns the last control
                // found, or null if the cursor is over no child of the owner.
                Point pClient = ctrlCurr.PointToClient(Cursor.Position);
                // GetChildAtPointSkip.None means hidden, disabled and transparent children are
                // also hit.
                ctrlCurr = ctrlCurr.GetChildAtPoint(pClient, GetChildAtPointSkip.None);
                ctrlRet = (ctrlCurr != null ? ctrlCurr : ctrlRet);
            }
            return ctrlRet;
        }
    }
}
