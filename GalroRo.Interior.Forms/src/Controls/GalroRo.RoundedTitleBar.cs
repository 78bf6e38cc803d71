/*
 * Paints a Label's background as a four-stop linear gradient built from BackColor. Both ends of
 * the gradient take DarkenHSL amounts, and a narrow LightenHSL band sits between them. Angle sets
 * where the band sits and how the darkening is split between the two ends. Contrast sets how
 * narrow and how light the band is. Both values are clamped to 0..1, and the brush is rebuilt on
 * every background paint from the current size and settings.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using ColorWheel = GalroRo.Interior.Rendering.ColorWheel;

namespace GalroRo.Interior.Forms.Controls
{
	public class RoundedTitleBar : Label
	{
		/// <summary>
		/// Band position along the gradient, from 0 at the start edge to 1 at the end edge.
		/// </summary>
		private float m_fltAngle = 0.5f;
		/// <summary>
		/// Higher values give a narrower and lighter band; at 1 the band width is 0.
		/// </summary>
		private float m_fltContrast = 0.5f;
		private LinearGradientMode m_lgmDirection = LinearGradientMode.Vertical;

		private System.ComponentModel.IContainer components = null;

		public RoundedTitleBar()
		{
			InitializeComponent();

			// ResizeRedraw repaints the whole control on resize, because the gradient geometry
			// depends on Width and Height; double buffering with AllPaintingInWmPaint avoids
			// flicker.
			SetStyle(ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.UserMouse |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer, true);
		}

		public float Angle
		{
			get { return m_fltAngle; }
			set
			{
				// Clamping keeps band positions within the 0..1 range that ColorBlend positions
				// use; 1.5 becomes 1, and -0.2 becomes 0.
				value = (value > 1.0f) ? 1.0f : (value < 0.0f) ? 0.0f : value;

				if (m_fltAngle != value)
				{
					m_fltAngle = value;
				}
			}
		}

		public float Contrast
		{
			get { return m_fltContrast; }
			set
			{
				value = (value > 1.0f) ? 1.0f : (value < 0.0f) ? 0.0f : value;

				if (m_fltContrast != value)
				{
					m_fltContrast = value;
				}
			}
		}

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
		/// The whole client area is filled with the gradient and base.OnPaintBackground is not
		/// called, so BackColor only feeds the blend colors; the label's text is drawn over it in
		/// OnPaint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			using (Brush brush = CreateShadeBrush())
			{
				Rectangle rect = new Rectangle(0, 0, Width, Height);
				e.Graphics.FillRectangle(brush, rect);
			}
		}

		private Brush CreateShadeBrush()
		{
			LinearGradientBrush brush = null;
			ColorBlend colorBlend = new ColorBlend(4);
			RectangleF rect = new Rectangle(0, 0, Width, Height);

			// Direction picks the gradient axis; with Vertical, position 0 is the top edge and 1
			// is the bottom edge.
			brush = new LinearGradientBrush(rect, BackColor, BackColor, m_lgmDirection);

			// Contrast 0 gives the widest band, 0.05 of the gradient length; Contrast 1 gives 0.
			float fltBandWidth = (1.0f - m_fltContrast) * 0.05f;

			colorBlend.Positions[0] = 0.0f;
			// The ends take DarkenHSL amounts of 0.1*Angle and 0.1*(1-Angle); with Angle 0.2 that
			// is 0.02 at the start and 0.08 at the end.
			colorBlend.Colors[0] = ColorWheel.Utility.DarkenHSL(BackColor, 0.1f * m_fltAngle);

			// The band sits at Angle along the gradient. Example: Angle 0.5 and Contrast 0.5 give
			// band width 0.025, so the positions are 0.5 and 0.525.
			colorBlend.Positions[1] = fltBandWidth / 2.0f + (1.0f - fltBandWidth) * m_fltAngle;
			// Both band stops share one color, so the band is flat rather than a ramp; Contrast
			// 0.5 gives a LightenHSL amount of 0.15.
			colorBlend.Colors[1] = ColorWheel.Utility.LightenHSL(BackColor, m_fltContrast * 0.3f);

			colorBlend.Positions[2] = colorBlend.Positions[1] + fltBandWidth;
			colorBlend.Colors[2] = ColorWheel.Utility.LightenHSL(BackColor, m_fltContrast * 0.3f);

			colorBlend.Positions[3] = 1.0f;
			colorBlend.Colors[3] = ColorWheel.Utility.DarkenHSL(BackColor, 0.1f * (1.0f - m_fltAngle));

			// Setting InterpolationColors replaces the brush's two-color gradient with these four
			// stops; the first stop sits at 0 and the last at 1.
			brush.InterpolationColors = colorBlend;

			return brush;
		}

		private void FillGentleBevel(Graphics g, Color colMid, float fltMidPoint)
		{
			ColorBlend colorBlend = new ColorBlend();

			colorBlend.Colors = new Color[]
			{
				colMid, ControlPaint.LightLight(colMid), ControlPaint.Dark(colMid)
			};

			colorBlend.Positions = new float[]
			{
				0.0f,1.0f - fltMidPoint, 1.0f
			};

			LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(0, Height), Color.White, Color.White);

			brush.InterpolationColors = colorBlend;

			Rectangle rect = new Rectangle(0, 0, Width, Height);
			g.FillRectangle(brush, rect);
			ControlPaint.DrawBorder(g, rect,
				ControlPaint.LightLight(colMid), 1, ButtonBorderStyle.Outset,
				ControlPaint.LightLight(colMid), 1, ButtonBorderStyle.Outset,
				ControlPaint.DarkDark(colMid), 1, ButtonBorderStyle.Outset,
				ControlPaint.DarkDark(colMid), 1, ButtonBorderStyle.Outset);
			brush.Dispose();
		}

		private void FillStrangeGradient(Graphics g)
		{
			GraphicsPath pathRect = new GraphicsPath();
			pathRect.AddLine(0, 0, Width, 0);
			pathRect.AddLine(Width, Height, Width, Height);
			pathRect.AddLine(Width, Height, 0, Height);
			pathRect.CloseFigure();

			PathGradientBrush brush = new PathGradientBrush(pathRect);

			// The color at the center of the path.
			brush.CenterColor = Color.Orange;

			// One color for each point in the path.
			Color[] surroundColors = { Color.Blue, Color.Red, Color.Green };
			brush.SurroundColors = surroundColors;
			brush.CenterPoint = new PointF(Width / 2, Height / 2);

			g.FillPath(brush, pathRect);
		}

		#region Component Designer generated code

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
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
