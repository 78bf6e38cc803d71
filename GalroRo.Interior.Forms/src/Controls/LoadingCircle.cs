namespace GalroRo.Interior.Forms.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    ///  A busy indicator: a ring of spokes whose brightest spoke moves round while Active.
    /// </summary>
    public class LoadingCircle : Control
    {
        /// <summary>
        ///  Ready-made spoke layouts.
        /// </summary>
        public enum StylePresets
        {
            MacOSX,
            Custom
        }

        private Timer m_timRotate;
        private bool m_bActive = false;
        private Color m_colSpoke = Color.DarkGray;
        private int m_intOuterRadius = 10;
        private int m_intInnerRadius = 8;
        private int m_intSpokes = 10;
        private int m_intThickness = 4;
        private int m_intPosition = 0;
        private StylePresets m_spPreset = StylePresets.Custom;

        /// <summary>
        ///  .ctor
        /// </summary>
        public LoadingCircle()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            m_timRotate = new Timer();
            m_timRotate.Interval = 80;
            m_timRotate.Tick += new EventHandler(timRotate_Tick);
        }

        /// <summary>
        ///  Retrieve or set whether the circle spins.
        /// </summary>
        [DefaultValue(false)]
        public bool Active
        {
            get { return m_bActive; }
            set
            {
                m_bActive = value;
                m_timRotate.Enabled = value;
                Invalidate();
            }
        }

        /// <summary>
        ///  Retrieve or set the spoke colour.
        /// </summary>
        public Color Color
        {
            get { return m_colSpoke; }
            set { m_colSpoke = value; Invalidate(); }
        }

        /// <summary>
        ///  Retrieve or set the radius where the spokes end.
        /// </summary>
        public int OuterCircleRadius
        {
            get { return m_intOuterRadius; }
            set { m_intOuterRadius = value; Invalidate(); }
        }

        /// <summary>
        ///  Retrieve or set the radius where the spokes start.
        /// </summary>
        public int InnerCircleRadius
        {
            get { return m_intInnerRadius; }
            set { m_intInnerRadius = value; Invalidate(); }
        }

        /// <summary>
        ///  Retrieve or set the number of spokes.
        /// </summary>
        public int NumberSpoke
        {
            get { return m_intSpokes; }
            set
            {
                m_intSpokes = Math.Max(1, value);
                m_intPosition %= m_intSpokes;
                Invalidate();
            }
        }

        /// <summary>
        ///  Retrieve or set the spoke width in pixels.
        /// </summary>
        public int SpokeThickness
        {
            get { return m_intThickness; }
            set { m_intThickness = value; Invalidate(); }
        }

        /// <summary>
        ///  Retrieve or set the milliseconds between two steps of the rotation.
        /// </summary>
        public int RotationSpeed
        {
            get { return m_timRotate.Interval; }
            set { if (value > 0) m_timRotate.Interval = value; }
        }

        /// <summary>
        ///  Retrieve or set the preset; a preset other than Custom sets the spoke layout.
        /// </summary>
        public StylePresets StylePreset
        {
            get { return m_spPreset; }
            set
            {
                m_spPreset = value;
                if (value == StylePresets.MacOSX)
                {
                    m_intOuterRadius = 11;
                    m_intInnerRadius = 5;
                    m_intSpokes = 12;
                    m_intThickness = 2;
                    m_intPosition %= m_intSpokes;
                }
                Invalidate();
            }
        }

        /// <summary>
        ///  The size that holds the whole circle.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int intDiameter = (m_intOuterRadius + m_intThickness) * 2 + 1;
            return new Size(intDiameter, intDiameter);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PointF pntCentre = new PointF(Width / 2f, Height / 2f);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < m_intSpokes; i++)
            {
                // The spoke at the position is the brightest; the ones behind it fade out. A still
                // circle shows every spoke faded.
                int intBehind = (m_intPosition - i + m_intSpokes) % m_intSpokes;
                int intAlpha = m_bActive ? 255 - intBehind * 200 / m_intSpokes : 55;
                double dblAngle = Math.PI * 2 * i / m_intSpokes - Math.PI / 2;
                float fltCos = (float)Math.Cos(dblAngle), fltSin = (float)Math.Sin(dblAngle);

                using (Pen penSpoke = new Pen(Color.FromArgb(intAlpha, m_colSpoke), m_intThickness))
                {
                    penSpoke.StartCap = LineCap.Round;
                    penSpoke.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(penSpoke,
                        pntCentre.X + m_intInnerRadius * fltCos, pntCentre.Y + m_intInnerRadius * fltSin,
                        pntCentre.X + m_intOuterRadius * fltCos, pntCentre.Y + m_intOuterRadius * fltSin);
                }
            }
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_timRotate.Dispose();
            base.Dispose(disposing);
        }

        private void timRotate_Tick(object sender, EventArgs e)
        {
            m_intPosition = (m_intPosition + 1) % m_intSpokes;
            Invalidate();
        }
    }
}
