namespace GalroRo.Interior.Forms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using GalroRo.Interior.Rendering.ColorWheel;

    /// <summary>
    ///  A panel whose background is painted with a shaded gradient.
    /// </summary>
    public class ShadedPanel : Panel
    {
        private float m_fltAngle = 0.5f;
        private float m_fltContrast = 0.5f;
        private LinearGradientMode m_lgmDirection = LinearGradientMode.Vertical;
        private IContainer components = null;

        /// <summary>
        ///  .ctor
        /// </summary>
        public ShadedPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        ///  Retrieve or set the bar's angle gradient.
        /// </summary>
        public float Angle
        {
            get { return m_fltAngle; }
            set
            {
                // Clamped to 0..1. Setting it does not repaint; the new value shows at the next
                // paint.
                value = value > 1 ? 1 : value < 0 ? 0 : value;
                if (m_fltAngle != value)
                {
                    m_fltAngle = value;
                }
            }
        }

        /// <summary>
        ///  Retrieve or set the bar's contrast intensity.
        /// </summary>
        public float Contrast
        {
            get { return m_fltContrast; }
            set
            {
                value = value > 1 ? 1 : value < 0 ? 0 : value;
                if (m_fltContrast != value)
                {
                    m_fltContrast = value;
                }
            }
        }

        /// <summary>
        ///  Retrieve or set the bar's shade gradient direction.
        /// </summary>
        public LinearGradientMode Direction
        {
            get { return m_lgmDirection; }
            set
            {
                if (m_lgmDirection != value)
                {
                    m_lgmDirection = value;
                }
            }
        }

        /// <summary>
        ///  Custom drawing instructions for the titlebar.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // A new brush is built for each paint from the current size and colour, and disposed
            // afterwards.
            using (Brush b = CreateShadeBrush())
            {
                Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
                e.Graphics.FillRectangle(b, r);
            }
        }

        /// <summary>
        ///  Custom resize behavior for the titlebar.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The gradient stretches across the whole panel, so all of it must be repainted on
            // resize, not only the newly exposed area.
            this.Invalidate();
            base.OnSizeChanged(e);
        }
        
        /// <summary>
        ///  Create a custom shade brush.
        /// </summary>
        /// <returns>A new Brush instance.</returns>
        private Brush CreateShadeBrush()
        {
            LinearGradientBrush lgbNew = null;
            ColorBlend cb = new ColorBlend(4);
            // A zero Width or Height makes the LinearGradientBrush constructor throw.
            RectangleF layout = new Rectangle(0, 0, this.Width, this.Height);
            // Both end colours are replaced by InterpolationColors below.
            lgbNew = new LinearGradientBrush(layout, this.BackColor, this.BackColor, m_lgmDirection);

            // The width of the highlight band: Contrast 0.5 gives 0.025, Contrast 0 gives 0.05,
            // and Contrast 1 gives 0.
            float fltBandWidth = (1 - m_fltContrast) * .05f;
            
            cb.Positions[0] = 0;
            // Angle moves the highlight and shares the darkening between the ends. At Angle 1 the
            // start is darkened by 0.1 and the end by 0.
            cb.Colors[0] = Utility.DarkenHSL(this.BackColor, 0.1f * m_fltAngle);

            // With Angle 0.5 and Contrast 0.5 the band runs from 0.0125 + 0.975 × 0.5 = 0.5 to
            // 0.525.
            cb.Positions[1] = fltBandWidth / 2 + (1 - fltBandWidth) * m_fltAngle ;
            cb.Colors[1] = Utility.LightenHSL(this.BackColor, m_fltContrast * 0.3f);

            cb.Positions[2] = cb.Positions[1] + fltBandWidth;
            cb.Colors[2] = Utility.LightenHSL(this.BackColor, m_fltContrast * 0.3f);
            
            cb.Positions[3] = 1;
            cb.Colors[3] = Utility.DarkenHSL(this.BackColor, 0.1f * (1 - m_fltAngle));

            lgbNew.InterpolationColors = cb;
            return lgbNew;
        }

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.DoubleBuffered = true;
            this.Name = "TitleBar";
            this.ResumeLayout(false);
        }
    }
}
