/*
 * Shows an about box. The caller creates the dialog, sets the logo, message, web locations and log
 * folder, then calls ShowDialog. Nothing is built in the constructor beyond the window frame.
 * OnLoad reads the properties, stacks the header lines and links down from the top, and places two
 * read-only tab pages below them. The version report supplies both the product details and the
 * text of the second page.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using GalroRo.ApplicationCore.Common.Product;

namespace GalroRo.ApplicationCore.Forms.Dialogs
{
    /// <summary>
    /// The about box: product, version and author, a message, the product's links, the log
    /// location and the version report. Set the properties, then call ShowDialog.
    /// </summary>
    public class AboutDialog : Form
    {
        /// <summary>
        /// Created with the dialog. AboutText reads its VersionInformation, and OnLoad calls
        /// Compile for the version page.
        /// </summary>
        private readonly VersionReport m_vrReport = new VersionReport();
        private string m_strHTMLMessage = string.Empty;
        private Image m_imgLogo = null;
        private OnlineLocation m_ollLocation = null;
        private string m_strLogLocation = string.Empty;

        /// <summary>
        /// Only sets the window frame. The content is made in OnLoad, so properties set after
        /// construction still appear.
        /// </summary>
        public AboutDialog()
        {
            Text = "About";
            ClientSize = new Size(560, 420);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// The product details of the running program (from the version report).
        /// </summary>
        public VersionText AboutText
        {
            get { return m_vrReport.VersionInformation; }
        }

        /// <summary>
        /// The message shown on the About page (HTML).
        /// </summary>
        public string HTMLMessage
        {
            get { return m_strHTMLMessage; }
            set { m_strHTMLMessage = value; }
        }

        public Image AboutLogo
        {
            get { return m_imgLogo; }
            set { m_imgLogo = value; }
        }

        /// <summary>
        /// The product's web locations, shown as links.
        /// </summary>
        public OnlineLocation InternetLocation
        {
            get { return m_ollLocation; }
            set { m_ollLocation = value; }
        }

        /// <summary>
        /// The folder holding the log files, shown as a link.
        /// </summary>
        public string LogLocation
        {
            get { return m_strLogLocation; }
            set { m_strLogLocation = value; }
        }

        /// <summary>
        /// Header lines start at y 8 and move down 20 each. Name, version, author and the log link
        /// give 88, and two web links raise it to 128.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            TabControl tcPages = new TabControl();
            TabPage tpAbout = new TabPage("About");
            TabPage tpVersion = new TabPage("Version Report");
            Button btnOK = new Button();
            int intTop = 8;

            Text = "About " + AboutText.Name;
            // The 64×64 logo spans y 8 to 72, which is why text starts at x 80 and the tabs never
            // start above 80.
            Controls.Add(new PictureBox { Image = m_imgLogo, Bounds = new Rectangle(8, 8, 64, 64), SizeMode = PictureBoxSizeMode.Zoom });
            AddLine(AboutText.Name, new Font(Font, FontStyle.Bold), ref intTop);
            AddLine("Version " + AboutText.Version, Font, ref intTop);
            AddLine(AboutText.Auther, Font, ref intTop);
            if (m_ollLocation != null)
            {
                if (m_ollLocation.HaveProductURL()) AddLink(m_ollLocation.ProductURL, m_ollLocation.ProductURL, ref intTop);
                if (m_ollLocation.HaveDomain()) AddLink(m_ollLocation.Domain.AbsoluteUri, m_ollLocation.Domain.AbsoluteUri, ref intTop);
            }
            // This link is always added, even when LogLocation is empty. Its text has a prefix,
            // but the link opens the bare path.
            AddLink("Log files: " + m_strLogLocation, m_strLogLocation, ref intTop);

            // The top is max(intTop, 80) + 4 and the height is 372 − max(intTop, 80), so the
            // bottom always lands at 376. For example, with intTop 128 the top is 132 and the
            // height 244. The OK button sits just below, at 388.
            tcPages.SetBounds(8, Math.Max(intTop, 80) + 4, 544, 372 - Math.Max(intTop, 80));
            // A multiline TextBox breaks lines only at "\r\n", so bare "\n" in the prose is
            // converted. The HTML message is passed through HtmlText.ToPlain because the box shows
            // plain text.
            tpAbout.Controls.Add(MakeText(AboutText.Prose.Replace("\n", "\r\n") + "\r\n\r\n" + HtmlText.ToPlain(m_strHTMLMessage)));
            tpVersion.Controls.Add(MakeText(HtmlText.ToPlain(m_vrReport.Compile())));
            tcPages.TabPages.Add(tpAbout);
            tcPages.TabPages.Add(tpVersion);
            Controls.Add(tcPages);

            btnOK.Text = "OK";
            // DialogResult.OK makes a click close the modal dialog with that result.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(476, 388, 76, 26);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
            // The same button is both accept and cancel, so Enter and Esc both close the dialog
            // with OK.
            CancelButton = btnOK;

            // Called after the controls exist, so Load handlers of the base Form see the finished
            // layout.
            base.OnLoad(e);
        }

        /// <summary>
        /// Adds one 18-pixel label right of the logo and advances the shared top by 20, which
        /// leaves a 2-pixel gap between lines.
        /// </summary>
        private void AddLine(string strText, Font fntText, ref int intTop)
        {
            Controls.Add(new Label { Text = strText, Font = fntText, Bounds = new Rectangle(80, intTop, 472, 18) });
            intTop += 20;
        }

        private void AddLink(string strText, string strTarget, ref int intTop)
        {
            LinkLabel llTarget = new LinkLabel { Text = strText, Bounds = new Rectangle(80, intTop, 472, 18) };

            // Opens the page in the browser, or the folder in the file manager
            llTarget.LinkClicked += delegate { Process.Start(strTarget); };
            Controls.Add(llTarget);
            intTop += 20;
        }

        /// <summary>
        /// Fills its tab page and scrolls vertically, so long version reports stay readable in the
        /// fixed-size dialog.
        /// </summary>
        private static TextBox MakeText(string strText)
        {
            return new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = strText };
        }
    }
}
