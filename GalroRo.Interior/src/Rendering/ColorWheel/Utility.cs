using System;
using System.Drawing;

namespace GalroRo.Interior.Rendering.ColorWheel
{
	/// <summary>
	/// Colour changes in the HSL model (hue, saturation, lightness).
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// Lowers the lightness of the colour by dblAmount (0..1, lightness stops at 0).
		/// </summary>
		public static Color DarkenHSL(Color colSource, double dblAmount)
		{
			return FromHSL(colSource.A, colSource.GetHue(), colSource.GetSaturation(), Math.Max(0.0, colSource.GetBrightness() - dblAmount));
		}

		/// <summary>
		/// Raises the lightness of the colour by dblAmount (0..1, lightness stops at 1).
		/// </summary>
		public static Color LightenHSL(Color colSource, double dblAmount)
		{
			return FromHSL(colSource.A, colSource.GetHue(), colSource.GetSaturation(), Math.Min(1.0, colSource.GetBrightness() + dblAmount));
		}

		/// <summary>
		/// Makes a colour from hue (degrees), saturation and lightness (0..1).
		/// </summary>
		private static Color FromHSL(int intAlpha, double dblHue, double dblSaturation, double dblLightness)
		{
			double dblQ = dblLightness < 0.5 ? dblLightness * (1.0 + dblSaturation) : dblLightness + dblSaturation - dblLightness * dblSaturation;
			double dblP = 2.0 * dblLightness - dblQ;
			double dblH = dblHue / 360.0;

			return Color.FromArgb(intAlpha,
				ToByte(HueToChannel(dblP, dblQ, dblH + 1.0 / 3.0)),
				ToByte(HueToChannel(dblP, dblQ, dblH)),
				ToByte(HueToChannel(dblP, dblQ, dblH - 1.0 / 3.0)));
		}

		private static double HueToChannel(double dblP, double dblQ, double dblT)
		{
			if (dblT < 0.0) dblT += 1.0;
			if (dblT > 1.0) dblT -= 1.0;
			if (dblT < 1.0 / 6.0) return dblP + (dblQ - dblP) * 6.0 * dblT;
			if (dblT < 0.5) return dblQ;
			if (dblT < 2.0 / 3.0) return dblP + (dblQ - dblP) * (2.0 / 3.0 - dblT) * 6.0;
			return dblP;
		}

		private static int ToByte(double dblChannel)
		{
			return (int)Math.Round(Math.Max(0.0, Math.Min(1.0, dblChannel)) * 255.0);
		}
	}
}
