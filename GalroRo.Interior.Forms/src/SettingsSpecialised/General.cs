/*
 * Extension methods that store fonts, colours and recent-file lists as named children of a Setting
 * node and read them back. Each read and write calls AddPath with the same name, so the pair
 * addresses the same node, and reads fall back to defaults for values that are missing.
 * CleanFontStyle strips style flags that a font family lacks, so that FontRead does not ask for an
 * unavailable style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using GalroRo.Interior.Settings;
using GalroRo.Interior.Forms.Collections;

namespace GalroRo.Interior.Forms.SettingsSpecialised
{
	public static class General
	{
		#region fonts
		public static void FontWrite(this Setting ssSettings, string strName, Font fontSource)
		{
			Setting ssCurrent = ssSettings.AddPath(strName);
			ssCurrent["Name"] = fontSource.Name;
			ssCurrent["Size"] = fontSource.Size;
			ssCurrent["Style"] = fontSource.Style;
		}

		public static void FontWrite(this Setting ssSettings, string strName, string strFontName, float fltFontSize, FontStyle fsStyle)
		{
			Setting ssCurrent = ssSettings.AddPath(strName);
			ssCurrent["Name"] = strFontName;
			ssCurrent["Size"] = fltFontSize;
			ssCurrent["Style"] = fsStyle;
		}

		public static Font FontRead(this Setting ssSettings, string strName)
		{
			Setting ssCurrent = ssSettings.AddPath(strName);
			// Defaults are Arial, 9 points and Regular when the stored values are missing.
			using (FontFamily ffTemp = new FontFamily(ssCurrent.GetValue<string>("Name", "Arial")))
			{
				return new Font(ffTemp,
					ssCurrent.GetValue<float>("Size", 9f),
					General.CleanFontStyle(ffTemp, ssCurrent.GetValue<FontStyle>("Style", FontStyle.Regular)));
			}
		}
		#endregion

		#region colours
		public static void ColorWrite(this Setting ssSettings, string strName, Color colSource)
		{
			Setting ssCurrent = ssSettings.AddPath(strName);
			ssCurrent["A"] = colSource.A;
			ssCurrent["R"] = colSource.R;
			ssCurrent["G"] = colSource.G;
			ssCurrent["B"] = colSource.B;
		}

		public static Color ColorRead(this Setting ssSettings, string strName, Color colDefault)
		{
			Setting ssCurrent = ssSettings.AddPath(strName);
			// Each channel falls back to the default's channel on its own, so a partly stored
			// colour mixes stored and default channels.
			return Color.FromArgb(
				ssCurrent.GetValue<byte>("A", colDefault.A),
				ssCurrent.GetValue<byte>("R", colDefault.R),
				ssCurrent.GetValue<byte>("G", colDefault.G),
				ssCurrent.GetValue<byte>("B", colDefault.B));
		}
		#endregion

		#region file lists
		public static void MRUFileListRead(this Setting ssSettings, string strName, MRUFileList mflTarget)
		{
			Setting ssCurrent = ssSettings.AddPath(strName);
			// The target is emptied first, so the stored entries replace its contents rather than
			// add to them.
			mflTarget.Clear();
			foreach (KeyValuePair<string,Setting> ssEntry in ssCurrent.Children)
			{
				mflTarget.AddEntry((string)ssEntry.Value.Value);
			}
		}

		public static void MRUFileListWrite(this Setting ssSettings, string strName, MRUFileList mflSource)
		{
			Setting ssCurrent;
			Int32 i;
			i = mflSource.Count - 1;
			ssCurrent = ssSettings.AddPath(strName);
			// Old children are cleared so that entries from a longer earlier list do not remain.
			ssCurrent.Children.Clear();
			while(i >= 0)
			{
				// Keys are written from the last index down, e.g. Count 3 writes MRU2, MRU1, then
				// MRU0.
				ssCurrent[string.Format("MRU{0}", i)] = mflSource[i];
				i--;
			}
		}
		#endregion

		/// <summary>
		/// Each flag the family lacks is cleared, e.g. Bold|Italic on a family without italic
		/// yields Bold.
		/// </summary>
		public static FontStyle CleanFontStyle(FontFamily ff, FontStyle fsRequired)
		{
			FontStyle fsUpdated = fsRequired;
			if (!ff.IsStyleAvailable(FontStyle.Regular)) fsUpdated = fsUpdated & ~FontStyle.Regular;
			if (!ff.IsStyleAvailable(FontStyle.Bold)) fsUpdated = fsUpdated & ~FontStyle.Bold;
			if (!ff.IsStyleAvailable(FontStyle.Italic)) fsUpdated = fsUpdated & ~FontStyle.Italic;
			if (!ff.IsStyleAvailable(FontStyle.Strikeout)) fsUpdated = fsUpdated & ~FontStyle.Strikeout;
			if (!ff.IsStyleAvailable(FontStyle.Underline)) fsUpdated = fsUpdated & ~FontStyle.Underline;
			return fsUpdated;
		}
	}
}
