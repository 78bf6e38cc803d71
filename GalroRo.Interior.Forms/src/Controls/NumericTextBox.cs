/*
 * A TextBox that filters keystrokes to digits and control characters. It can optionally accept one
 * decimal point and a leading minus sign, and it colours the text red when the parsed value is
 * negative.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Controls
{
    [ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
    public class NumericTextBox : System.Windows.Forms.TextBox
    {
        private bool bAllowNegative = false;
        private bool bAllowDecimal = false;

        public NumericTextBox()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        public bool AllowNegative
        {
            get
            {
                return bAllowNegative;
            }
            set
            {
                bAllowNegative = value;
            }
        }

        public bool AllowDecimal
        {
            get
            {
                return bAllowDecimal;
            }
            set
            {
                bAllowDecimal = value;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            bool bIsValidChar = Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar);

            if (bIsValidChar == false)
            {
                //Check if it is decmail allowed
                if (bAllowDecimal && (e.KeyChar == '.'))
                {
                    // The caret is recomputed after stripping every existing dot so it stays at
                    // the same digit. For example, with "1.23" and the caret after "1.2", the
                    // prefix "12" gives a caret of 2 in "123", and the typed dot then yields
                    // "12.3".
                    int nCaret = Text.Substring(0, SelectionStart).Replace(".", string.Empty).Length;
                    Text = Text.Replace(".", string.Empty);
                    SelectionStart = nCaret;
                    bIsValidChar = true;
                }
                //Check negative numbers allowed and valid
                else if (bAllowNegative && (e.KeyChar == '-'))
                {
                    // Typing '-' toggles the sign. If a leading minus exists, it is removed and
                    // the key is rejected; otherwise the caret moves to the start so the accepted
                    // '-' is inserted there.
                    if (Text.Length > 0 && Text[0] == '-')
                    {
                        Text = Text.Substring(1, Text.Length - 1);
                    }
                    else
                    {
                        SelectionStart = 0;
                        SelectionLength = 0;
                        bIsValidChar = true;
                    }
                }
            }

            // Marking the event handled stops the base TextBox from inserting any rejected
            // character.
            e.Handled = !bIsValidChar;

            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            try
            {
                // Text that cannot be parsed, such as an empty box or a lone "-", throws and
                // resets the colour to ControlText.
                double dblValue = double.Parse(Text);

                if (dblValue < 0.0)
                {
                    ForeColor = Color.Red;
                }
                else
                {
                    ForeColor = Color.Black;
                }
            }
            catch
            {
                ForeColor = System.Drawing.SystemColors.ControlText;
            }

            base.OnTextChanged(e);
        }
    }
}
