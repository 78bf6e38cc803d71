/*
 * Shows an exception together with a compiled environment report and lets the user send both to
 * the product's feedback URL. The constructor builds the report from the wrapped exception before
 * any control exists. The layout then shows the message, the full exception text and a plain-text
 * rendering of the report's HTML body. Send uploads the encoded comments and sender with the raw
 * HTML body. A successful send puts the server's reply in the status label, while a failure is
 * logged and described there instead.
 */
using System;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

using GalroRo.Interior.Logging;

using GalroRo.ApplicationCore.Common.ErrorHandlers;
using GalroRo.ApplicationCore.Common.Product;

namespace GalroRo.ApplicationCore.Forms.Dialogs
{
    /// <summary>
    /// Shows an error with its environment report and sends both to the product's feedback
    /// location.
    /// </summary>
    public class Error_Form : Form
    {
        private readonly Error m_errSource;
        private readonly ErrorReport m_erReport;
        private TextBox m_txtComments;
        private TextBox m_txtFrom;
        private Button m_btnSend;
        private Label m_lblStatus;

        public Error_Form(Error errSource)
        {
            m_errSource = errSource;
            m_erReport = new ErrorReport(errSource.SourceError);
            // Compiled before InitializeComponent, which reads the report body for the Environment
            // Report tab.
            m_erReport.Compile();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            TabControl tcPages = new TabControl();
            TabPage tpError = new TabPage("Error");
            TabPage tpReport = new TabPage("Environment Report");
            Label lblMessage = new Label();
            PictureBox pbLogo = new PictureBox();
            Panel pnlFeedback = new Panel();
            Button btnClose = new Button();

            Text = "Error";
            ClientSize = new Size(600, 460);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            if (m_errSource.Logo != null)
            {
                Icon = m_errSource.Logo;
                pbLogo.Image = m_errSource.Logo.ToBitmap();
            }

            pbLogo.SetBounds(8, 8, 32, 32);
            lblMessage.SetBounds(48, 8, 544, 48);
            lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblMessage.Text = m_errSource.SourceError.Message;

            tcPages.SetBounds(8, 60, 584, 250);
            tcPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tpError.Controls.Add(MakeText(m_errSource.SourceError.ToString()));
            tpReport.Controls.Add(MakeText(HtmlText.ToPlain(m_erReport.GetBody())));
            tcPages.TabPages.Add(tpError);
            tcPages.TabPages.Add(tpReport);

            // Feedback: the user's comments and address go with the report
            pnlFeedback.SetBounds(8, 314, 584, 140);
            pnlFeedback.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlFeedback.Controls.Add(new Label { Text = "Please describe what you were doing (sent with the report):", Bounds = new Rectangle(0, 0, 584, 16) });
            m_txtComments = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Bounds = new Rectangle(0, 18, 584, 54), Anchor = AnchorStyles.Left | AnchorStyles.Right };
            pnlFeedback.Controls.Add(m_txtComments);
            pnlFeedback.Controls.Add(new Label { Text = "From (name or e-mail):", Bounds = new Rectangle(0, 80, 140, 20) });
            m_txtFrom = new TextBox { Bounds = new Rectangle(144, 78, 440, 20), Anchor = AnchorStyles.Left | AnchorStyles.Right };
            pnlFeedback.Controls.Add(m_txtFrom);
            m_lblStatus = new Label { Bounds = new Rectangle(0, 110, 400, 28), Anchor = AnchorStyles.Left | AnchorStyles.Right };
            pnlFeedback.Controls.Add(m_lblStatus);
            m_btnSend = new Button { Text = "Send", Bounds = new Rectangle(424, 110, 76, 26), Anchor = AnchorStyles.Right };
            m_btnSend.Enabled = m_errSource.ProductLocation.HaveFeedbackURL();
            m_btnSend.Click += btnSend_Click;
            pnlFeedback.Controls.Add(m_btnSend);
            btnClose.Text = "Close";
            btnClose.Bounds = new Rectangle(508, 110, 76, 26);
            btnClose.Anchor = AnchorStyles.Right;
            btnClose.DialogResult = DialogResult.Cancel;
            pnlFeedback.Controls.Add(btnClose);

            Controls.Add(pbLogo);
            Controls.Add(lblMessage);
            Controls.Add(tcPages);
            Controls.Add(pnlFeedback);
            CancelButton = btnClose;
        }

        /// <summary>
        /// Read-only, unwrapped and docked to fill its tab, so stack traces and report columns keep
        /// their line layout.
        /// </summary>
        private static TextBox MakeText(string strText)
        {
            return new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Text = strText };
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                // Upload sends Message and From as given, so they are encoded here
                m_lblStatus.Text = FeedbackTransport.Upload(m_errSource.ProductLocation.FeedbackURL, HttpUtility.UrlEncode(m_txtComments.Text), m_erReport.GetBody(), HttpUtility.UrlEncode(m_txtFrom.Text));
                // Only a successful upload disables Send; after a failure it stays enabled so the
                // user can retry.
                m_btnSend.Enabled = false;
                DialogResult = DialogResult.OK;
            }
            catch (Exception expError)
            {
                // Shown and logged here: an error from the error dialog must not raise another one
                Logging.WriteError("Sending error feedback", "Error Dialog", expError);
                m_lblStatus.Text = "The report could not be sent: " + expError.Message;
            }
        }
    }
}
