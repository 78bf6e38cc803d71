using System;
using System.IO;
using System.Text;

namespace GalroRo.Interior.IO.Extentions
{
	public static class StringExtentions
	{
		/// <summary>
		/// Returns strSource unchanged if it is free, otherwise numbers from 2. Example: with
		/// "C:\a\b.txt" taken, the result is "C:\a\b (2).txt", then "C:\a\b (3).txt". Only files
		/// are checked, because File.Exists is false for directories.
		/// </summary>
		public static string GetNextAvailableFileName(this string strSource)
		{
			string strCandidate;
			string strPath = Path.GetDirectoryName(strSource);
			string strName = Path.GetFileNameWithoutExtension(strSource);
			string strExt = Path.GetExtension(strSource);

			int intConflict = 1;
			strCandidate = Path.Combine(strPath ?? string.Empty, strName + strExt);
			while (File.Exists(strCandidate))
			{
				intConflict += 1;
				strCandidate = Path.Combine(strPath ?? string.Empty, string.Format("{0} ({1}){2}", strName, intConflict, strExt));
			}

			return strCandidate;
		}

		/// <summary>
		/// Each run of invalid characters becomes one copy of strBadChars. Example: "a&lt;&gt;b"
		/// with "_" gives "a_b". An empty strBadChars simply drops them.
		/// </summary>
		public static string CleanFileName(this string strFileName, string strBadChars)
		{
			StringBuilder sbResult = new StringBuilder(strFileName.Length);
			char[] chaInvalid = Path.GetInvalidFileNameChars();
			bool blnSkip = false;

			foreach (char chrCurrent in strFileName)
			{
				//If the current character is not in the invalid characters array
				if (Array.IndexOf(chaInvalid, chrCurrent) == -1)
				{
					sbResult.Append(chrCurrent);
					blnSkip = false;
				}
				else
				{
					//If the current character is invalid and the last character resulted in
					//an inserted replacement string, then we do not have to process this character
					if (!blnSkip)
					{
						sbResult.Append(strBadChars);
					}
					blnSkip = true;
				}
			}

			return sbResult.ToString();
		}
	}
}
