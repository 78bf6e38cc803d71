using System.Windows.Forms;

namespace GalroRo.Windows.API.Helper
{
    /// <summary>
    /// User interface helpers.
    /// </summary>
    public static class User
    {
        /// <summary>
        /// Gets the control holding the keyboard focus in the active form, or null.
        /// </summary>
        public static Control GetCurrentFocus()
        {
            Control ctrlFocus = Form.ActiveForm;

            while (ctrlFocus is ContainerControl && ((ContainerControl)ctrlFocus).ActiveControl != null)
                ctrlFocus = ((ContainerControl)ctrlFocus).ActiveControl;
            return ctrlFocus == Form.ActiveForm ? null : ctrlFocus;
        }
    }
}
