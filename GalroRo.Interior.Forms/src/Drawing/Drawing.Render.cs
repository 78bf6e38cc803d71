/*
 * Static GDI+ helpers for greyscale rendering, rounded-rectangle paths, colour desaturation and
 * lightening, rectangular glow borders and icon-to-bitmap conversion. Each method stands alone,
 * and no state is shared between them. The GraphicsPath, ImageAttributes and Bitmap objects that
 * are returned belong to the caller to dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Drawing
{
    public class Render
    {
        /// <summary>
        /// Each output R, G and B channel gets the same weighted sum (0.299 R + 0.587 G + 0.114 B),
        /// which produces grey while alpha passes through unchanged. The matrix is applied to
        /// bitmaps only.
        /// </summary>
        public static ImageAttributes GetBlackAndWhiteImageAttribute()
        {
            ImageAttributes iaBlackWhite;

            float[][] colorMatrixElements = {
                    new float[] {0.299f, 0.299f, 0.299f, 0, 0},
                    new float[] {0.587f, 0.587f, 0.587f, 0, 0},
                    new float[] {0.114f, 0.114f, 0.114f, 0, 0},
                    new float[] {0,      0,      0,      1, 0},
                    new float[] {0,      0,      0,      0, 1}
                };

            iaBlackWhite = new ImageAttributes();

            iaBlackWhite.SetColorMatrix(
                new ColorMatrix(colorMatrixElements), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            return iaBlackWhite;
        }

        /// <summary>
        /// Traces the outline clockwise from the top edge, with an arc at each corner. The size
        /// argument is the full width and height of the corner ellipse, so each straight edge is
        /// inset by half of it.
        /// </summary>
        public static GraphicsPath CreateRoundRectPath(Rectangle rect, Size size)
        {
            GraphicsPath gpPath = new GraphicsPath();

            gpPath.AddLine(
                rect.Left + size.Width / 2, rect.Top, rect.Right - size.Width / 2, rect.Top);
            gpPath.AddArc(rect.Right - size.Width, rect.Top, size.Width, size.Height, 270, 90);
            gpPath.AddLine(
                rect.Right, rect.Top + size.Height / 2, rect.Right, rect.Bottom - size.Width / 2);
            gpPath.AddArc(rect.Right - size.Width, rect.Bottom - size.Height, size.Width, size.Height, 0, 90);
            gpPath.AddLine(
                rect.Right - size.Width / 2, rect.Bottom, rect.Left + size.Width / 2, rect.Bottom);
            gpPath.AddArc(rect.Left, rect.Bottom - size.Height, size.Width, size.Height, 90, 90);
            gpPath.AddLine(
                rect.Left, rect.Bottom - size.Height / 2, rect.Left, rect.Top + size.Height / 2);
            gpPath.AddArc(rect.Left, rect.Top, size.Width, size.Height, 180, 90);

            return gpPath;
        }

        public static Color DesaturateColor(Color colDesaturate)
        {
            // The grey level uses 0.3/0.6/0.1 weights and is truncated. For example, pure red
            // (255,0,0) gives 76.
            int nDesaturatedVal = (int)(
                (colDesaturate.R * 0.3) + (colDesaturate.G * 0.6) + (colDesaturate.B * 0.1));

            // -1 is 0xFFFFFFFF. Subtracting (255 - n) times 0x010101 leaves 0xFF000000 + n *
            // 0x010101, an opaque grey with R = G = B = n, so the source alpha is discarded. For
            // example, n = 100 gives 0xFF646464.
            return Color.FromArgb(
                -(255 - (nDesaturatedVal)) * (1 + 256 + (256 * 256)) - 1);
        }

        /// <summary>
        /// Applies the same grey formula as DesaturateColor to each colour, keeping the order.
        /// </summary>
        public static Color[] DesaturateColors(params Color[] colorsToDesaturate)
        {
            Color[] colDesaturates = new Color[colorsToDesaturate.Length];

            for (int nCurrentColorIndex = 0; nCurrentColorIndex < colorsToDesaturate.Length;
                nCurrentColorIndex++)
            {
                int nDesaturatedVal = (int)((colorsToDesaturate[nCurrentColorIndex].R * 0.3) +
                    (colorsToDesaturate[nCurrentColorIndex].G * 0.6) +
                    (colorsToDesaturate[nCurrentColorIndex].B * 0.1));

                colDesaturates[nCurrentColorIndex] =
                    Color.FromArgb(-(255 - (nDesaturatedVal)) * (1 + 256 + (256 * 256)) - 1);
            }

            return colDesaturates;
        }

        /// <summary>
        /// Each colour goes through ControlPaint.Light, and the order is kept.
        /// </summary>
        public static Color[] LightenColors(params Color[] colorsToLighten)
        {
            Color[] colLightens = new Color[colorsToLighten.Length];

            for (int nCurrentColorIndex = 0; nCurrentColorIndex < colorsToLighten.Length; nCurrentColorIndex++)
            {
                colLightens[nCurrentColorIndex] = ControlPaint.Light(colorsToLighten[nCurrentColorIndex]);
            }

            return colLightens;
        }

        /// <summary>
        /// Draws a soft border around rectDest that fades out on both sides of a line lying nBorder
        /// pixels outside it. The rectangle is inflated, and a path-gradient pen then blends from
        /// transparent at the path edge, to colSolid nBorder inward, to transparent beyond that.
        /// </summary>
        public static void DrawRectangleGlow(Graphics grSurface, Rectangle rectDest, Color colSolid, int nBorder)
        {
            GraphicsPath gpGlowPath;
            PathGradientBrush pgbGlow;
            ColorBlend cbGlow;
            Color colInvisible = Color.FromArgb(0, colSolid);
            float fRelativeBorderOffset;

            Pen penGlow;

            gpGlowPath = new GraphicsPath();

            rectDest.Inflate(nBorder, nBorder);
            gpGlowPath.AddRectangle(rectDest);

            pgbGlow = new PathGradientBrush(gpGlowPath);

            // The blend position is expressed as a fraction of half the shorter side. For example,
            // a 100x40 rectangle with a border of 5 inflates to 110x50, which gives 5 / 25 = 0.2.
            fRelativeBorderOffset = nBorder / (Math.Min(rectDest.Width, rectDest.Height) / 2f);
            cbGlow = new ColorBlend();
            cbGlow.Colors = new Color[] { colInvisible, colSolid, colInvisible, colInvisible };
            cbGlow.Positions = new float[] { 0f, fRelativeBorderOffset, fRelativeBorderOffset, 1f };

            pgbGlow.InterpolationColors = cbGlow;

            penGlow = new Pen(pgbGlow, nBorder * 1.4f);
            // DrawRectangle covers one extra pixel in each direction, so the size is reduced to
            // keep the stroke inside the inflated bounds.
            rectDest.Width -= 1;
            rectDest.Height -= 1;
            grSurface.DrawRectangle(penGlow, rectDest);

            penGlow.Dispose();
            gpGlowPath.Dispose();
            pgbGlow.Dispose();
        }

        /// <summary>
        /// Copies the icon onto a new 32-bit ARGB bitmap of the same size over a transparent
        /// background, which keeps its alpha. The caller owns the returned bitmap.
        /// </summary>
        public static Bitmap IconHandleToImage(IntPtr hIcon)
        {
            using (Icon icoTemporary = System.Drawing.Icon.FromHandle(hIcon))
            {
                Bitmap bmpIconBitmap =
                    new Bitmap(icoTemporary.Width, icoTemporary.Height,
                               System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (Graphics gr = Graphics.FromImage(bmpIconBitmap))
                {
                    Rectangle rectIcon = new Rectangle(0, 0, icoTemporary.Width, icoTemporary.Height);

                    gr.FillRectangle(Brushes.Transparent, rectIcon);
                    gr.DrawIconUnstretched(icoTemporary, rectIcon);
                }

                return bmpIconBitmap;
            }
        }
    }
}
