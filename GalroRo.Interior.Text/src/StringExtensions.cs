/*
 * Extension methods for wildcard matching, regex building and case formatting. IsWildcardMatch
 * tests a '*'/'?' pattern directly by walking the pattern and the source with two indices and
 * backing up to the last '*' on failure. The Regex builders turn an expression into equals,
 * begins-with, ends-with, contains or wildcard patterns and compile them with IgnoreCase and
 * Singleline. AddSpaces and the three Case methods each scan once and rewrite characters according
 * to a flag that marks the start of a word or sentence.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace GalroRo.Interior.Text
{
	public static class StringExtensions
	{
		/// <summary>
		/// Prints Match or No match for each sample pair, then times 100000 IsWildcardMatch calls
		/// against 100000 calls of a compiled Regex, printing the hit count and elapsed time for
		/// each. It ends by waiting for a line of console input.
		/// </summary>
		public static void TestIsWildcardMatch(string[] args)
		{
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*", true) ? "Match" : "No match");

			Console.WriteLine(IsWildcardMatch(string.Empty, "*", true) ? "Match" : "No match");

			Console.WriteLine(IsWildcardMatch("Aalon Mostart", string.Empty, true) ? "Match" : "No match");

			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Aa*", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Aa*art", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*art", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Za*", true) ? "Match" : "No match");

			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Aa*arx", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*arx", true) ? "Match" : "No match");

			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Aa*st*art", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*on*art", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Aa*st*", true) ? "Match" : "No match");

			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Aa*dt*art", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*on*adt", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Ad*st*", true) ? "Match" : "No match");


			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*Aa*st*art", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*on*art", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*Aa*st*", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*Aa*st*ar?", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*on*a?t", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*Aa*st*", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*AalXon***Mostart*", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*Aalon***Mostart*", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "*Aa?on*Mostart*", true) ? "Match" : "No match");

			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "Aalon Mostart", true) ? "Match" : "No match");
			Console.WriteLine(IsWildcardMatch("Aalon Mostart", "aalon mostart", true) ? "Match" : "No match");

			DateTime now = DateTime.Now;
			int match = 0;

			for (int i = 0; i < 100000; i++)
				if (IsWildcardMatch("Aalon the great big hairy Mostart", "*Aa*St*ar?", true))
					match++;

			Console.WriteLine(match);
			Console.WriteLine(DateTime.Now - now);

			// This is what the one-argument WildCardToRegexString yields for "*Aa*St*ar?", the
			// pattern timed above.
			Regex rex = new Regex(@".*Aa.*St.*ar.", RegexOptions.IgnoreCase | RegexOptions.Compiled);

			now = DateTime.Now;
			match = 0;

			for (int i = 0; i < 100000; i++)
				if (rex.IsMatch("Aalon the great big hairy Mostart"))
					match++;

			Console.WriteLine(match);
			Console.WriteLine(DateTime.Now - now);

			Console.ReadLine();
		}

		/// <summary>
		/// strSource must not be null unless the pattern is null or empty, because its Length is
		/// read. matchBegin is the index just after the last '*' (0 before any '*'), and matchCount
		/// counts the source characters matched since then. Lowering leaves '*' and '?' unchanged.
		/// </summary>
		public static bool IsWildcardMatch(this string strSource, string strWildcard, bool bIngnoreCase)
		{
			if (string.IsNullOrEmpty(strWildcard))
				return string.IsNullOrEmpty(strSource);

			// Example: "*art" against "start". The '*' sets matchBegin to 1, and 'a' fails against
			// 's' and then 't', each failure letting the '*' take one more character. "art" then
			// matches with matchCount 3, and the end test gives 4 == 4, 5 == 5 and 3 == 4 - 1.
			int cSource = strSource.Length, cWildcard = strWildcard.Length;
			int source = 0, wildcard = 0;
			int matchBegin = 0, matchCount = 0;

			// With a '*' seen, the loop goes on while source is left, so a used-up pattern can retry.
			while (source < cSource && (wildcard < cWildcard || matchBegin > 0))
			{
				// Example: "*a" against "aba" matches the first 'a' and runs out of pattern with
				// source left. It restarts at matchBegin 1 with source still at 1, so the next try
				// begins at 'b'.
				if (wildcard == cWildcard)
				{
					// Source is left after the last pattern character: the last '*' takes one
					// more character and the pattern after it is tried again.
					wildcard = matchBegin;
					source -= matchCount - 1;
					matchCount = 0;
					continue;
				}

				char cWild = bIngnoreCase ? char.ToLower(strWildcard[wildcard]) : strWildcard[wildcard];

				switch (cWild)
				{
					case '*':
						// A new '*' requires every character since the previous '*' to have been
						// matched.
						if (matchCount != (wildcard - matchBegin))
							return false;

						matchBegin = wildcard + 1;
						matchCount = 0;
						// The '*' consumes no source character yet; this decrement cancels the
						// source++ at the end of the pass, so the next segment starts at the same
						// source index.
						source--;
						break;
					// '?' accepts any one character and counts it as matched.
					case '?':
						matchCount++;
						break;
					default:
						char cSrc = bIngnoreCase ? char.ToLower(strSource[source]) : strSource[source];

						if (cWild == cSrc)
							matchCount++;
						else
						{
							// On a mismatch the pattern restarts just after the last '*', set to
							// matchBegin - 1 to undo the increment below. Source backs up to one
							// past where this try began, so the '*' takes one more character. With
							// no '*' yet, matchBegin is 0: the text before the first '*' must match
							// at the start, so the match fails.
							if (matchBegin == 0)
								return false;
							wildcard = matchBegin - 1;
							source -= matchCount;
							matchCount = 0;
						}
						break;
				}

				// Both indices advance on every pass except the used-up-pattern retry, which skips
				// this step with continue.
				source++;
				wildcard++;
			}

			// Once the source is used up, trailing '*'s match nothing, and matchCount rises with
			// wildcard so the segment check below still holds; any other character stops the loop
			// and the match fails. Example: "Aa*" against "Aa" ends with wildcard 3, matchBegin 0
			// and matchCount 3.
			while (wildcard < cWildcard)
			{
				if (strWildcard[wildcard] != '*')
					break;

				wildcard++;
				matchCount++;
			}

			// Success needs the whole pattern and source used and every character since the last
			// '*' matched.
			return wildcard == cWildcard && source == cSource && matchCount == (wildcard - matchBegin);
		}

		/// <summary>
		/// This and the other Regex builders below compile with Singleline, so '.' also matches a
		/// newline.
		/// </summary>
		public static Regex EqualsRegex(this string strExpression)
		{
			return new Regex(EqualsRegexString(strExpression), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		}

		public static string EqualsRegexString(this string strExpression)
		{
			// Regex.Escape makes the whole expression literal. An empty or null expression yields
			// "^$", not the ".*" that the begins, ends and contains builders return.
			if (string.IsNullOrEmpty(strExpression))
				return @"^$";

			StringBuilder sb = new StringBuilder(strExpression.Length + 2);

			sb.Append('^');
			sb.Append(Regex.Escape(strExpression));
			sb.Append('$');

			return sb.ToString();
		}

		public static Regex BeginsWithRegex(this string strExpression)
		{
			return new Regex(BeginsWithRegexString(strExpression), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		}

		/// <summary>
		/// Example: "a.b" becomes "^a\.b.*"; there is no end anchor, so any suffix is allowed.
		/// </summary>
		public static string BeginsWithRegexString(this string strExpression)
		{
			if (string.IsNullOrEmpty(strExpression))
				return @".*";

			StringBuilder sb = new StringBuilder(strExpression.Length + 3);

			sb.Append('^');
			sb.Append(Regex.Escape(strExpression));
			sb.Append('.');
			sb.Append('*');

			return sb.ToString();
		}

		public static Regex EndsWithRegex(this string strExpression)
		{
			return new Regex(EndsWithRegexString(strExpression), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		}

		/// <summary>
		/// Example: "x" becomes ".*x$", so the text must end with the escaped expression.
		/// </summary>
		public static string EndsWithRegexString(this string strExpression)
		{
			if (string.IsNullOrEmpty(strExpression))
				return @".*";

			StringBuilder sb = new StringBuilder(strExpression.Length + 3);

			sb.Append('.');
			sb.Append('*');
			sb.Append(Regex.Escape(strExpression));
			sb.Append('$');

			return sb.ToString();
		}

		public static Regex ContainsRegex(this string strExpression)
		{
			return new Regex(ContainsRegexString(strExpression), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		}

		/// <summary>
		/// Example: "a+b" becomes ".*a\+b.*", which matches any text containing "a+b".
		/// </summary>
		public static string ContainsRegexString(this string strExpression)
		{
			if (string.IsNullOrEmpty(strExpression))
				return @".*";

			StringBuilder sb = new StringBuilder(strExpression.Length + 3);

			sb.Append('.');
			sb.Append('*');
			sb.Append(Regex.Escape(strExpression));
			sb.Append('.');
			sb.Append('*');

			return sb.ToString();
		}

		public static Regex WildcardToRegex(this string strExpression)
		{
			return new Regex(WildCardToRegexString(strExpression), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		}

		/// <summary>
		/// This overload adds no anchors, so IsMatch finds the pattern anywhere in the text.
		/// Example: "*.txt" becomes ".*\.txt".
		/// </summary>
		public static string WildCardToRegexString(this string strWildcard)
		{
			if (string.IsNullOrEmpty(strWildcard))
				return @".*";

			StringBuilder sb = new StringBuilder(strWildcard.Length * 2);
			char c;
			int i = 0;

			while (i < strWildcard.Length)
			{
				c = strWildcard[i++];

				switch (c)
				{
					case '*':
						sb.Append(".*");
						break;
					case '?':
						sb.Append('.');
						break;
					case '$':
					case '{':
					case '(':
					case ')':
					case ']':
					case '[':
					case '^':
					case '.':
					case '+':
						sb.Append('\\');
						sb.Append(c);
						break;
					case '/':
					case '\\':
						sb.Append(@"[/\\]");
						break;
					default:
						sb.Append(c);
						break;
				}
			}

			return sb.ToString();
		}

		public static Regex WildcardToRegex(this string strExpression, bool bOpenEnds, bool bOpenSpaces)
		{
			return new Regex(WildCardToRegexString(strExpression, bOpenEnds, bOpenSpaces), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		}

		/// <summary>
		/// Example with open spaces and closed ends: "a+b c" becomes "^a\+b.*\s+c$". An empty or
		/// null argument gives ".*".
		/// </summary>
		public static string WildCardToRegexString(this string strWildcard, bool bOpenEnds, bool bOpenSpaces)
		{
			if (string.IsNullOrEmpty(strWildcard))
				return ".*";

			StringBuilder sb = new StringBuilder(strWildcard.Length * 2);
			char c;
			int i = 0;

			if (bOpenEnds)
				sb.Append("(^|.)*");
			else
				sb.Append("^");

			while (i < strWildcard.Length)
			{
				c = strWildcard[i++];

				switch (c)
				{
					case '*':
						sb.Append(".*");
						break;
					case '?':
						sb.Append('.');
						break;
					case '$':
					case '{':
					case '(':
					case ')':
					case ']':
					case '[':
					case '^':
					case '.':
					case '+':
						sb.Append('\\');
						sb.Append(c);
						break;
					case '/':
					case '\\':
						sb.Append(@"[/\\]");
						break;
					// A run of spaces becomes one ".*\s+", and a leading space is dropped.
					case ' ':
						if (bOpenSpaces)
						{
							if (i > 1) // Not first position
							{
								if (strWildcard[i - 2] != ' ') // Previous character not space
									sb.Append(".*" + @"\s+");
							}
						}
						else
							sb.Append(c);
						break;
					default:
						sb.Append(c);
						break;
				}
			}

			if (bOpenEnds)
				sb.Append("($|.)*");
			else
				sb.Append("$");

			return sb.ToString();
		}

		/// <summary>
		/// Backslash-escapes each listed character and copies the rest, so "(x)" becomes "\(x\)".
		/// </summary>
		public static string EscapeRegex(this string strSource)
		{
			StringBuilder sb = new StringBuilder(strSource.Length);
			char c;
			int i = 0;

			while (i < strSource.Length)
			{
				c = strSource[i++];

				switch (c)
				{
					case '\t':
					case '\n':
					case '\r':
					case '#':
					case '$':
					case '(':
					case ')':
					case '*':
					case '+':
					case '.':
					case '?':
					case '[':
					case '\\':
					case ']':
					case '^':
					case '{':
					case '|':
					case '}':
						sb.Append('\\');
						break;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// '_' becomes a space, and a space is inserted before an uppercase letter only when the
		/// previous character was a letter that is not uppercase. Example: "firstName_id" gives
		/// "first Name id", and "MyHTTPServer" gives "My HTTPServer", because a run of capitals
		/// stays together.
		/// </summary>
		public static string AddSpaces(this string strInput)
		{
			if (string.IsNullOrEmpty(strInput))
				return string.Empty;

			StringBuilder sb = new StringBuilder(strInput.Length);
			char c;
			bool bNew = true;

			for (int i = 0; i < strInput.Length; i++)
			{
				c = strInput[i];
				if (c == '_')
				{
					sb.Append(' ');
					bNew = true;
				}
				else
				{
					if (char.IsUpper(c))
					{
						if (!bNew)
							sb.Append(' ');

						bNew = true;
					}
					else
						bNew = !char.IsLetter(c);

					sb.Append(c);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Format string so that every word gets first letter capitalised
		/// </summary>
		public static string CaseTitle(this string strInput)
		{
			if (string.IsNullOrEmpty(strInput))
				return string.Empty;

			StringBuilder sb = new StringBuilder(strInput);
			char c;
			bool bNew = true;

			for (int i = 0; i < sb.Length; i++)
			{
				c = sb[i];
				// Letters, digits and apostrophes belong to a word, and anything else ends it.
				// Example: "o'NEIL-smith" gives "O'neil-Smith", because the apostrophe keeps
				// "NEIL" in the same word.
				if (!char.IsLetterOrDigit(c) && c != '\'')
				{
					bNew = true;
					continue;
				}

				if (bNew)
				{
					sb[i] = char.ToUpper(c);
					bNew = false;
				}
				else
					sb[i] = char.ToLower(c);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Format string so that every word gets first letter capitalised, but does not otherwise lower case the input
		/// </summary>
		public static string CaseCapitalise(this string strInput)
		{
			if (string.IsNullOrEmpty(strInput))
				return string.Empty;

			StringBuilder sb = new StringBuilder(strInput);
			char c;
			bool bNew = true;

			for (int i = 0; i < sb.Length; i++)
			{
				c = sb[i];
				// This uses the same word rule as CaseTitle but leaves the letters after the first
				// one alone: "mcDONALD's bar" gives "McDONALD's Bar".
				if (!char.IsLetterOrDigit(c) && c != '\'')
				{
					bNew = true;
					continue;
				}

				if (bNew)
				{
					sb[i] = char.ToUpper(c);
					bNew = false;
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Format string so that every sentance gets first letter capitalised
		/// </summary>
		public static string CaseSentence(this string strInput)
		{
			if (string.IsNullOrEmpty(strInput))
				return string.Empty;

			StringBuilder sb = new StringBuilder(strInput);
			char c;
			bool bNew = true;

			for (int i = 0; i < sb.Length; i++)
			{
				c = sb[i];
				// Only '.' starts a new sentence; '?', '!', digits and spaces neither reset the
				// flag nor use it up. Example: "hello. WORLD? yes" gives "Hello. World? yes".
				if (c == '.')
				{
					bNew = true;
					continue;
				}

				if (char.IsLetter(c))
				{
					if (bNew)
					{
						sb[i] = char.ToUpper(c);
						bNew = false;
					}
					else
						sb[i] = char.ToLower(c);
				}
			}

			return sb.ToString();
		}
	}
}
