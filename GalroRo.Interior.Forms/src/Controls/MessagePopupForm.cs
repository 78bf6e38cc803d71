/*
 * Borderless, non-activating window for a MessagePopup. The popup decides where the window goes
 * and how long it stays open. Caption, DisplayIcon and Text should be set before the form loads,
 * because the layout is worked out once in OnLoad. Setting Text copies it into the body label. On
 * load the form places the icon and labels, sizes itself to fit them and asks the popup for its
 * location from that size. It then starts the life timer only when LifeSpan is positive, and the
 * first tick closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Controls
{
    /// <summary>
    /// The borderless window a MessagePopup shows: icon, caption and text. It places itself where
    /// the popup says and closes after the popup's LifeSpan (a zero LifeSpan keeps it open).
    /// </summary>
    internal class MessagePopupForm : Form
    {
        private const int c_intPadding = 8;
        private const int c_intTextWidth = 240;

        private MessagePopup m_mpPopup;
        private PictureBox picIcon;
        private Label lblCaption;
        private Label lblText;
        private Timer timLife;
        private MessageBoxIcon m_mbiIcon = MessageBoxIcon.None;

        public MessagePopupForm(MessagePopup mpPopup)
        {
            m_mpPopup = mpPopup;

            picIcon = new PictureBox();
            picIcon.Location = new Point(c_intPadding, c_intPadding);
            picIcon.Size = new Size(32, 32);
            lblCaption = new Label();
            lblCaption.AutoSize = true;
            lblCaption.Font = new Font(Font, FontStyle.Bold);
            // A maximum height of 0 leaves the height unlimited, so long text wraps at 240 pixels
            // and the label grows downwards.
            lblCaption.MaximumSize = new Size(c_intTextWidth, 0);
            lblText = new Label();
            lblText.AutoSize = true;
            lblText.MaximumSize = new Size(c_intTextWidth, 0);
            timLife = new Timer();
            timLife.Tick += new EventHandler(timLife_Tick);

            Controls.Add(picIcon);
            Controls.Add(lblCaption);
            Controls.Add(lblText);
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            // Manual so the Location set in OnLoad is honoured rather than replaced by a default
            // placement.
            StartPosition = FormStartPosition.Manual;
        }

        public string Caption
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        public MessageBoxIcon DisplayIcon
        {
            get { return m_mbiIcon; }
            set
            {
                Icon icoShow = null;

                m_mbiIcon = value;
                // Several MessageBoxIcon names share one value (Asterisk = Information, Hand = Error...).
                switch (value)
                {
                    case MessageBoxIcon.Information: icoShow = SystemIcons.Information; break;
                    case MessageBoxIcon.Error: icoShow = SystemIcons.Error; break;
                    case MessageBoxIcon.Warning: icoShow = SystemIcons.Warning; break;
                    case MessageBoxIcon.Question: icoShow = SystemIcons.Question; break;
                }
                // Only None reaches here with icoShow null, which hides the picture and makes
                // OnLoad start the labels at the left padding.
                picIcon.Image = icoShow != null ? icoShow.ToBitmap() : null;
                picIcon.Visible = icoShow != null;
            }
        }

        /// <summary>
        /// The popup appears without taking focus from the window the user is working in.
        /// </summary>
        protected override bool ShowWithoutActivation { get { return true; } }

        protected override void OnTextChanged(EventArgs e)
        {
            lblText.Text = Text;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Sizes the window to its content, then asks the popup where it goes and starts the life timer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // With the icon shown, picIcon.Right is 8 + 32 = 40, so text starts at 48; without it,
            // at 8.
            int intLeft = picIcon.Visible ? picIcon.Right + c_intPadding : c_intPadding;

            lblCaption.Location = new Point(intLeft, c_intPadding);
            lblText.Location = new Point(intLeft, lblCaption.Bottom + c_intPadding / 2);
            // Example: icon shown, caption 120 wide, text 200 wide gives a width of 48 + 200 + 8 =
            // 256; the height is the lower of the icon and text bottoms plus 8.
            ClientSize = new Size(intLeft + Math.Max(lblCaption.Width, lblText.Width) + c_intPadding,
                Math.Max(picIcon.Visible ? picIcon.Bottom : 0, lblText.Bottom) + c_intPadding);
            // Read after ClientSize is set, so the popup positions the window by its final size.
            Location = m_mpPopup.CalculatePosition(Size);

            if (m_mpPopup.LifeSpan > TimeSpan.Zero)
            {
                // A LifeSpan of 5 seconds gives an interval of 5000 ms; a zero or negative
                // LifeSpan never starts the timer and the form stays open.
                timLife.Interval = (int)m_mpPopup.LifeSpan.TotalMilliseconds;
                timLife.Start();
            }
            base.OnLoad(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timLife.Dispose();
            base.Dispose(disposing);
        }

        private void timLife_Tick(object sender, EventArgs e)
        {
            // Stopped first so the close happens on a single tick only.
            timLife.Stop();
            Close();
        }
    }
}
