/*
 * Binds to one control at construction by keeping a reference to it and subscribing to its Paint
 * and Disposed events, so its handlers run whenever that control repaints or is disposed.
 */
using System;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Drawing.Decorator
{
    /// <summary>
    /// Appends an aethetic decoration to a control
    /// </summary>
    public class BackgroundShader
    {
        private Control _cntrAdd = null;

        public BackgroundShader(Control cntrAdd)
        {
            _cntrAdd = cntrAdd;
            // The control is dereferenced at once, so a null argument throws here.
            _cntrAdd.Paint += new PaintEventHandler(_cntrAdd_Paint);
            _cntrAdd.Disposed += new EventHandler(_cntrAdd_Disposed);
        }

        private void _cntrAdd_Paint(object sender, PaintEventArgs e)
        {

            
        }

        void _cntrAdd_Disposed(object sender, EventArgs e)
        {

        }
    }
}
