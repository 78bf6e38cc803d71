/*
 * Static helpers that walk a control tree recursively to count controls that have error text,
 * enable or disable controls, and clear data bindings. A fourth helper fills a LinkLabel from text
 * containing HTML anchors.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;


namespace GalroRo.Interior.Forms.Windows
{
    public class Utility
    {
        public static int Controls_CountErrored(Control cntrlRoot, ErrorProvider errorProvider)
        {
            int cnt = 0;
            foreach (Control cntrl in cntrlRoot.Controls)
            {
                // Children are handled before the control itself, depth first, so errors on
                // controls nested in containers are counted too.
                if (cntrl.Controls.Count > 0)
                    cnt += Controls_CountErrored(cntrl, errorProvider);

                // Only controls with CausesValidation count. A panel holding two errored text
                // boxes and one errored button that has CausesValidation false gives 2.
                if (cntrl.CausesValidation)
                    if (errorProvider.GetError(cntrl).Length > 0)
                        cnt++;
            }
            return cnt;
        }

        public static void Controls_EnableActive(Control cntrlRoot, bool bEnable)
        {
            foreach (Control cntrl in cntrlRoot.Controls)
            {
                if (cntrl.Controls.Count > 0)
                    Controls_EnableActive(cntrl, bEnable);

                // Labels and group boxes keep their current state, but the recursion above has
                // already changed the controls inside them.
                if ((!(cntrl is Label)) && (!(cntrl is GroupBox)))
                    cntrl.Enabled = bEnable;
            }

        }

        public static void Controls_ClearBindings(Control cntrlRoot)
        {
            foreach (Control cntrl in cntrlRoot.Controls)
            {
                if (cntrl.Controls.Count > 0)
                    Controls_ClearBindings(cntrl);

                cntrl.DataBindings.Clear();
            }
        }

        /// <summary>
        /// Text outside anchors is copied as is, and each anchor becomes its inner text as a link
        /// whose data is the href. When bReset is false, the new text is appended after whatever
        /// the label already shows.
        /// </summary>
        public static void HTMLToLinkLabel(string strSource, LinkLabel llblTarget, bool bReset)
        {
            int nLastMatchEnd = 0;

            //create matches
            Regex rgx = new Regex(@"<a[0-9a-z\""':#%&\./\?\+=_\-\s]*href\s*=\s*[""|']" +
                @"(?<url>[" + @"0-9a-z" + @":#" + @"%&\./" + @"\?\+=_\-]*)" +
                 @"[""|']\s*>\s*" + @"(?<name>(.(?!</a>))*" + @".)</a>",
                RegexOptions.Compiled |
                RegexOptions.ExplicitCapture |
                RegexOptions.IgnoreCase |
                RegexOptions.Multiline);
            MatchCollection mtc = rgx.Matches(strSource);

            string strNormal = "";

            if (bReset)
            {
                llblTarget.Text = "";
                llblTarget.Links.Clear();
            }
            foreach (Match m in mtc)
            {
                // This is the plain text between the end of the previous anchor and the start of
                // this one.
                strNormal = strSource.Substring(nLastMatchEnd, m.Index - nLastMatchEnd);
                llblTarget.Text += strNormal;

                string strHREF = m.Groups["url"].Value;
                string strName = m.Groups["name"].Value;
                llblTarget.Text += strName;
                // The start is the label length after the append, minus the name length. For "See
                // <a href='x'>docs</a>" the Text is "See docs" and the link starts at 8 - 4 = 4
                // with length 4, which stays correct when appending to existing text.
                llblTarget.Links.Add(llblTarget.Text.Length - strName.Length, strName.Length, strHREF);

                nLastMatchEnd = m.Index + m.Length;
            }

            // This is the remaining text after the last anchor, or the whole source when nothing
            // matched.
            strNormal = strSource.Substring(nLastMatchEnd, strSource.Length - nLastMatchEnd);
            llblTarget.Text += strNormal;
        }       
    }
}
