/*
 * Shows an exception to the user in a modal Error_Form, together with an online location and an
 * optional logo icon set through properties. ProductLocation must be set before ShowDialog, which
 * otherwise throws before any form is created. ShowDialog passes this object to the form and
 * returns the form's dialog result.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using GalroRo.ApplicationCore.Forms;

using GalroRo.ApplicationCore.Common.Product;

namespace GalroRo.ApplicationCore.Forms.Dialogs
{
    public class Error
    {
        private Exception m_expError = null;
        private OnlineLocation m_ollLocation = null;
        private Icon m_iconLogo = null;

        #region Constructor

        public Error(Exception expError)
        {
            m_expError = expError;
        }

        #endregion

        #region Show Dialog

        public DialogResult ShowDialog(Form frmParent)
        {
            // The check runs before the form is built, so a missing location raises an exception
            // instead of opening an empty dialog.
            if (m_ollLocation == null) throw new Exception("Cannot send feedback without an online location.");

            DialogResult drsResult = DialogResult.Cancel;

            // The using block disposes the form once its modal loop returns.
            using (Error_Form frm = new Error_Form(this))
            {
                frm.Owner = frmParent;
                drsResult = frm.ShowDialog(frmParent);
            }

            return drsResult;
        }

        #endregion

        #region Accessors

        internal Exception SourceError
        {
            get { return m_expError; }
        }

        public OnlineLocation ProductLocation
        {
            get
            {
                return m_ollLocation;
            }
            set
            {
                m_ollLocation = value;
            }
        }

        public Icon Logo
        {
            set
            {
                m_iconLogo = value;
            }
            get
            {
                return m_iconLogo;
            }
        }

        #endregion
    }
}
