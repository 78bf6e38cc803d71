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

        /// <summary>
        /// Follows the controls that contain the focus down to the innermost focused one, so a
        /// number box gives its edit box.
        /// </summary>
        private static Control FindFocus(Control ctrlParent)
        {
            foreach (Control ctrlChild in ctrlParent.Controls)
            {
                if (ctrlChild.ContainsFocus) return FindFocus(ctrlChild);
            }
            return ctrlParent.Focused ? ctrlParent : null;
        }
    }
}
