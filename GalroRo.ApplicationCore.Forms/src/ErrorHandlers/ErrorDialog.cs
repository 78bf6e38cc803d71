/*
 * Reports errors by showing the Error dialog without a parent form, filled with the current
 * execution context's online location.
 */
using System;
using System.Windows.Forms;

using GalroRo.ApplicationCore.Common.ErrorHandling;

using GalroRo.ApplicationCore.Forms.Dialogs;

namespace GalroRo.ApplicationCore.Forms.ErrorHandlers
{
    public class ErrorDialog : IErrorHandler
    {
        #region IErrorHandler Members

        void IErrorHandler.ProcessError(Exception expError)
        {
            Error dlg = new Error(expError);
            // ShowDialog throws if this location is null.
            dlg.ProductLocation = ExecutionContextForm.Current.GetOnlineLocation();
            dlg.ShowDialog(null);
        }

        #endregion
    }
}
