/*
 * When the error handlers run, saves a JPEG of the primary screen into the error report location
 * as Screen Capture.jpg. The exception passed in is not read.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using GalroRo.ApplicationCore.Common;
using GalroRo.ApplicationCore.Common.ErrorHandling;

namespace GalroRo.ApplicationCore.Forms.ErrorHandlers
{
    public class ScreenCapture : IErrorHandler
    {

        void IErrorHandler.ProcessError(Exception expError)
        {
            string strFile = string.Empty;
            strFile = ExecutionContextCommon.Current.MakeErrorReportLocation("Screen Capture.jpg");
            using(Bitmap bmpCapture = new Bitmap(Screen.PrimaryScreen.Bounds.Width,Screen.PrimaryScreen.Bounds.Height))
            {
                using(Graphics gWindowCapture = Graphics.FromImage(bmpCapture))
                {
                    // Source and destination both start at 0,0. The primary screen's top-left
                    // corner is the desktop origin, so this copies exactly that screen.
                    gWindowCapture.CopyFromScreen(0, 0, 0, 0, bmpCapture.Size);
                }
                bmpCapture.Save(strFile,ImageFormat.Jpeg);
            }

        }
    }
}
