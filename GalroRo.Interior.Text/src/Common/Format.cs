/*
 * Static helpers that reformat strings: splitting identifiers into words, changing letter case,
 * indenting or outdenting lines, extracting the word around a position, and detecting or
 * normalizing line breaks. The methods keep no state except one cached line-break regex shared by
 * the CR methods. The character-scanning methods return an empty string for null or empty input
 * and carry a flag from one character to the next.
 */
namespace GalroRo.Interior.Text.Common {
	using System;
	using System.Text;
	using System.Text.RegularExpressions;

	// Collection of static text formatting methods
	public class Format {

		#region Public Properties

		/// <summary>
		/// Built on first access and reused after that, so the CR methods share one compiled
		/// instance.
		/// </summary>
		public static Regex LineBreak {
			get {
				if (reLineSplit == null) {
					reLineSplit = new Regex(LineBreakExpression , RegexOptions.ExplicitCapture | RegexOptions.Compiled);
				}
				return reLineSplit;
			}
		}

		public static string LineBreakExpression {
			get {
				// A CRLF pair matches as one break, and the lookarounds keep its CR and LF from
				// also matching alone.
				return @"\r\n|(\r(?!\n))|((?<!\r)\n)|(^)\n|\r($)";
			}
		}

		#endregion

		#region Public Methods


		// Converts a byte to a pseudo printable string.
		public static string ByteToString(byte bOut) {
			// For example, 10 gives "0A" and 65 gives "'A'".
			if (bOut < 32) {
				return bOut.ToString("X2");
			} else {
				return "'" + (char)bOut + "'";
			}
		}

		// Split strings at predetermined points
		public static string AddSpaces(string strInput) {

			if (strInput == null || strInput.Length == 0 ) return string.Empty;

			StringBuilder sbRes = new StringBuilder(strInput.Length);
			char c;
			// True at the start and after an underscore or a capital, so no space goes before a
			// capital in that position: "my_valueName" gives "my value Name" and "MyHTTPValue"
			// gives "My HTTPValue".
			Boolean bNextBreak = true;

			for(int i = 0; i < strInput.Length; i++) {				
				c = strInput[i];
				if (c == '_') {
					sbRes.Append(' '); // to 'bury' successive concurrance logic
					bNextBreak = true;
				} else {
					if (Char.IsUpper(c)) {
						if (!bNextBreak) {
							sbRes.Append(' ');
						}
						bNextBreak = true;
					} else {
						bNextBreak = false;
					}
					sbRes.Append(c);
				}								
			}
			return sbRes.ToString();
		}

		// Capitalise all words
		public static string CaseTitle(string strInput) {

			if (strInput == null || strInput.Length == 0 ) return string.Empty;

			StringBuilder sbRes = new StringBuilder(strInput);
			char c;
			Boolean b = true;

			for(int i = 0; i < sbRes.Length; i++) {				
				c = sbRes[i];
				// Letters, digits and apostrophes make up a word, so "o'NEIL mcDONALD" becomes
				// "O'neil Mcdonald".
				if ((!Char.IsLetterOrDigit(c)) && (c != '\'')) {
					b = true;
					continue;
				}
				
				if (b) {
					sbRes[i] = Char.ToUpper(c);
					b = false;
				} else {
					sbRes[i] = Char.ToLower(c);
				}
			}
			return sbRes.ToString();
		}

		// Capitalise all Words
		public static string CaseCapitalise(string strInput) {

			if (strInput == null || strInput.Length == 0 ) return string.Empty;

			StringBuilder sbRes = new StringBuilder(strInput);
			char c;
			Boolean b = true;

			for(int i = 0; i < sbRes.Length; i++) {				
				c = sbRes[i];
				if ((!Char.IsLetterOrDigit(c)) && (c != '\'')) {
					b = true;
					continue;
				}
				
				// Later letters keep their case, so "hello wORLD" gives "Hello WORLD".
				if (b) {
					sbRes[i] = Char.ToUpper(c);
					b = false;
				}
			}
			return sbRes.ToString();
		}

		// Capitalise First letter of sentance
		public static string CaseSentence(string strInput) {

			if (strInput == null || strInput.Length == 0 ) return string.Empty;

			StringBuilder sbRes = new StringBuilder(strInput);
			char c;
			Boolean b = true;

			for(int i = 0; i < sbRes.Length; i++) {				
				c = sbRes[i];
				// Only a full stop resets the flag, so "hi! YOU. ok" gives "Hi! you. Ok".
				if (c == '.') {
					b = true;
					continue;
				}
				
				if (Char.IsLetter(c)) {
					if (b) {
						sbRes[i] = Char.ToUpper(c);
						b = false;
					} else {
						sbRes[i] = Char.ToLower(c);
					}
				}
			}
			return sbRes.ToString();
		}

		// indent blocks
		public static string BlockIndent(string strInput) {

			if (strInput == null || strInput.Length == 0 ) return string.Empty;

			StringBuilder sbRes = new StringBuilder();

			Boolean bBlockStart = true;

			for(int i = 0; i < strInput.Length; i++) {

				if ((strInput[i] == '\r') || (strInput[i] == '\n')) {
					bBlockStart = true;
				} else {
					// Lines with no characters get no tab, so "a\r\n\r\nb" gives "\ta\r\n\r\n\tb".
					if (bBlockStart) {
						sbRes.Append('\t');
						bBlockStart = false;
					}
				}

				sbRes.Append(strInput[i]);
			}
			
			return sbRes.ToString();
		}
		
		// outdent blocks
		public static string BlockOutdent(string strInput) {

			if (strInput == null || strInput.Length == 0 ) return string.Empty;

			StringBuilder sbRes = new StringBuilder();

			int nCol = 0;
			for(int i = 0; i < strInput.Length; i++) {
				// The count is 1 on each line's first character because a CR or LF resets it to 0
				// first, so one leading tab per line is dropped: "\t\tx" gives "\tx".
				nCol++;

				if ((strInput[i] == '\r') || (strInput[i] == '\n')) {
					nCol = 0;
				}

				if (strInput[i] == '\t') {
					if (nCol > 1) {
						sbRes.Append('\t');
					}
				} else {
					sbRes.Append(strInput[i]);
				}

			}

			return sbRes.ToString();
		}

		// Extract whole word from string
		public static string ExtractWord(string strInput, Int32 nStartPos, char[] acExtras) {
			return ExtractWord(strInput, nStartPos, acExtras, acExtras);
		}

		public static string ExtractWord(string strInput, Int32 nStartPos, char[] acPreExtras, char[] acPostExtras) {

			if (strInput == null || strInput.Length == 0 ) return string.Empty;

			Char c;
			Int32 nLeft = nStartPos, nRight = nStartPos;
			nLeft = Math.Min(strInput.Length - 1, nLeft);

			// Stops one past the first character outside the word, or at -1, which the Max below
			// turns into 0. For "foo bar" at position 5, the left scan ends at 4 and the right
			// scan at 7, giving "bar"; at position 3 both scans stop on the space and the Max
			// gives an empty string.
			while (nLeft >= 0) {

				c = strInput[nLeft];
				if (!Char.IsLetterOrDigit(c) && (Array.IndexOf(acPreExtras, c) == -1)) {
					nLeft++;
					break;
				}
				nLeft--;
			}

			nLeft = Math.Max(0, nLeft);

			while (nRight < strInput.Length) {

				c = strInput[nRight];
				if (!Char.IsLetterOrDigit(c) && (Array.IndexOf(acPostExtras, c) == -1)) {
					break;
				}
				nRight++;
			}
			
			nRight = Math.Max(nLeft, nRight);

			return strInput.Substring(nLeft, nRight - nLeft);
		}

		public static string RepairCRFormat(string strIn) {
			// Mixed line endings all come out as the platform newline.
			return LineBreak.Replace(strIn, Environment.NewLine);
		}
		public static string RepairCRFormat(string strIn, string strRepair) {
			return LineBreak.Replace(strIn, strRepair);
		}
		public static string GetCRFormat(string strIn) {
			// The first break found shows which line-ending convention the text uses.
			Match m = LineBreak.Match(strIn);
			if(m.Success) {
				return m.Value;
			} else {
				return string.Empty;
			}
		}

		#endregion

		#region Static Members

		private static Regex reLineSplit = null;

		#endregion
		
	}
	
}
