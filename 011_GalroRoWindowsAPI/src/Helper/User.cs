using System.Windows.Forms;

namespace GalroRo.Windows.API.Helper
{
    /// <summary>
    /// User interface helpers.
    /// </summary>
    public static class User
    {
        /// <summary>
        /// Gets the control of this program that holds the keyboard focus, or null.
        /// </summary>
        public static Control GetCurrentFocus()
        {
            foreach (Form frmOpen in Application.OpenForms)
            {
                Control ctrlFocus = FindFocus(frmOpen);
                if (ctrlFocus != null) return ctrlFocus;
            }
            return null;
        }

        private static Control FindFocus(Control ctrlParent)
        {
            if (ctrlParent.Focused) return ctrlParent;
            foreach (Control ctrlChild in ctrlParent.Controls)
            {
                Control ctrlFocus = FindFocus(ctrlChild);
                if (ctrlFocus != null) return ctrlFocus;
            }
            return null;
        }
    }
}
