/*
 * Helpers that marshal calls onto the thread that owns a control.
 */
using System;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Windows
{
    public class Delegates
    {
        public delegate void SimpleCallback();
        public delegate void SetTextCallback(String strText);

        public static void SetText(
            Control cntrDest, SetTextCallback delInvoke, String strText)
        {
            // Control.Invoke runs delInvoke synchronously on the control's thread with strText as
            // its single argument.
            cntrDest.Invoke(delInvoke, new Object[] { strText });
        }
    }
}
