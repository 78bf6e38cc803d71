/*
 * Converts wildcard text, where '*' stands for any run of characters and '?' for one character,
 * into a regex pattern, a compiled case-insensitive Regex, a LIKE pattern or a quoted filter
 * literal, and escapes regex metacharacters. Each converter walks its input once with a switch per
 * character, appending to a StringBuilder sized from the input length. The Regex-returning
 * overloads only wrap the string builders, so the pattern rules live in WildCardToRegexString.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace GalroRo.Interior.Text.Common
{
	public class Search
	{
		/// <summary>
		/// Anchored at both ends with no open spaces, because it goes through the one-argument
		/// string overload.
		/// </summary>
		public static Regex WildcardToRegex(string strExpression)
		{
			return new Regex(WildCardToRegexString(strExpression), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		}

		public static Regex WildcardToRegex(string strExpression, bool bOpenEnds, bool bOpenSpaces)
		{
			return new Regex(WildCardToRegexString(strExpression, bOpenEnds, bOpenSpaces), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		}

		public static string WildCardToRegexString(string strWildcard)
		{
			return WildCardToRegexString(strWildcard, false, false);
		}

		/// <summary>
		/// Example with bOpenSpaces true and bOpenEnds false: "a b" becomes "^a.*\s+b$". An empty
		/// argument gives ".*" whatever the flags, and a null one throws on the Length read.
		/// </summary>
		public static string WildCardToRegexString(string strWildcard, bool bOpenEnds, bool bOpenSpaces)
		{
			if (strWildcard.Length == 0)
				return ".*";

			StringBuilder sb = new StringBuilder(strWildcard.Length * 2);
			char c;
			int i = 0;

			// Open ends let any text come before and after the pattern; otherwise the pattern must
			// span the whole input.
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
					case '(':
					case ')':
					case ']':
					case '[':
					case '^':
					case '.':
						sb.Append('\\');
						sb.Append(c);
						break;
					// Either slash in the pattern matches either slash in the text, so paths
					// written in both styles compare equal.
					case '/':
					case '\\':
						sb.Append(@"[/\\]");
						break;
                    // A run of spaces becomes one ".*\s+", so words may be separated by any text
                    // ending in whitespace, and a leading space is dropped; in "big  hairy" the
                    // second space adds nothing.
                    case ' ':
                        if (bOpenSpaces)
                        {
                            if (i > 1) // Not first position
                            {
                                if (strWildcard[i-2] != ' ') // Previous character not space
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
		/// Builds a LIKE pattern with quotes doubled but no enclosing quotes. Example: "50%_?" with
		/// no flags becomes "50[%][_]_", and an empty input gives "%".
		/// </summary>
		public static string WildCardToSQLString(string strWildcard, bool bOpenEnds, bool bOpenSpaces)
		{
			if (strWildcard.Length == 0)
				return "%";

			StringBuilder sb = new StringBuilder(strWildcard.Length * 2);
			char c;
			int i = 0;

			if (bOpenEnds)
				sb.Append("%");

			while (i < strWildcard.Length)
			{
				c = strWildcard[i++];

				switch (c)
				{
					case '*':
						sb.Append("%");
						break;
					case '?':
						sb.Append('_');
						break;
					// LIKE treats these characters as wildcards or set brackets, so each is put in
					// brackets to match itself.
					case '[':
					case ']':
					case '%':
					case '_':
						sb.Append('[');
						sb.Append(c);
						sb.Append(']');
						break;
                    case '\'':
                        sb.Append("''");
                        break;
					// Open spaces turn a run of spaces into "% ", so "big  hairy" becomes "big%
					// hairy"; a leading space is dropped.
					case ' ':
						if (bOpenSpaces)
						{
							if (i > 1) // Not first position
							{
								if (strWildcard[i - 2] != ' ') // Previous character not space
									sb.Append("% ");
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
				sb.Append("%");
			
			return sb.ToString();
		}

        /// <summary>
        /// Example: "50%" with bOpenEnd gives "'50[%]*'"; quotes are doubled and '*', '%', '[' and
        /// ']' are bracketed, so only the added ends act as wildcards.
        /// </summary>
        public static string EscapeViewFilter(string strSource, bool bOpenStart, bool bOpenEnd)
        {
            StringBuilder sb = new StringBuilder(strSource.Length + 4);
            char c;
            int i = 0;

            sb.Append('\'');

            if (bOpenStart)
                sb.Append("*");

            while (i < strSource.Length)
            {
                c = strSource[i++];

                switch (c)
                {
                    case '\'':
                        sb.Append("''");
                        break;
                    case '*':
                    case '%':
                        sb.Append('[');
                        sb.Append(c);
                        sb.Append(']');
                        break;
                    case '[':
                    case ']':
                        sb.Append('[');
                        sb.Append(c);
                        sb.Append(']');
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }

            if (bOpenEnd)
                sb.Append("*");

            sb.Append('\'');

            return sb.ToString();
        }

        /// <summary>
        /// Puts a backslash before each listed character and copies the rest, so "a.b" becomes
        /// "a\.b".
        /// </summary>
        public static string EscapeRegex(string strSource)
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
	}
}
