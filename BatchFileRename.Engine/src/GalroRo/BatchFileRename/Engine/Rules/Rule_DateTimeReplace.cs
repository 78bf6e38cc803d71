/*
 * Finds date-like text, optionally followed by a time, with a regex that is built lazily. Each hit
 * is parsed in the match culture. The rule then chooses which hits to act on: one given date, the
 * nth from the front or end, or all. It optionally replaces, adds to or subtracts from each chosen
 * value and writes it in the output format and culture. Setters that affect the regex or the
 * format string call ResetState, so CheckReady rebuilds both on the next ProcessString; every
 * setter raises FireRuleChanged. Text that doesn't match, doesn't parse or isn't chosen is copied
 * unchanged.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

using GalroRo.Interior.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	public class Rule_DateTimeReplace : Rule_Base
	{
		private ReplaceMatch					m_rmMatch						= ReplaceMatch.All;
		private DateTime						m_dtMatchDateTime				= DateTime.Now;
		private bool							m_bMatchIncludeTime				= false;
		private	bool							m_bMatchWholeDateTime			= true;
		private string							m_strMatchRegion				= CultureInfo.CurrentCulture.Name;
		private CultureInfo						m_ciMatchRegion					= CultureInfo.CurrentCulture;
		private int								m_intMatchOffset				= 0;
		private OffsetPosition					m_opMatchOffsetAnchor			= OffsetPosition.Front;

		private ReplaceOperation				m_roAction						= ReplaceOperation.Keep_Match;
		private DateTime						m_dtActionDateTime				= DateTime.Now;
		private bool							m_bActionIncludeTime			= false;
		private TimeSpan						m_tsActionTimeSpan				= TimeSpan.Zero;

		private Format							m_fmtOutput						= Format.General_long_time;
		private string							m_strFormatCustom				= "yyyy-MM-dd HH.mm.ss";
		private string							m_strFormatRegion				= CultureInfo.CurrentCulture.Name;
		private	CultureInfo						m_ciFormatRegion				= CultureInfo.CurrentCulture;

		/// <summary>
		/// A cached composite format such as "{0:G}", built by CheckReady; null means rebuild.
		/// </summary>
		private string							m_strFormat						= null;

		/// <summary>
		/// Shared by CheckReady to build the pattern and format, and by ProcessString to build
		/// output.
		/// </summary>
		private StringBuilder					m_sbBuffer						= new StringBuilder();
		/// <summary>
		/// Null means CheckReady must rebuild it.
		/// </summary>
		private Regex							m_reDateTime					= null;
		/// <summary>
		/// Matches runs of non-digits; used to normalise the separators inside a matched date or
		/// time.
		/// </summary>
		private Regex							m_reNotNumbers					= new Regex("[^0-9]+", RegexOptions.Compiled);	

		public Rule_DateTimeReplace()
		{
			AppliesTo = FileNamePart.File_Name;
		}

		public override string TypeName
		{ 
			get
			{
				return "Replace Date/Time";
			}
		}

		#region Match Properties

		public ReplaceMatch Match
		{
			get
			{
				return m_rmMatch;
			}
			set
			{
				if(!object.Equals(m_rmMatch, value))
				{
					m_rmMatch = value;
					ResetState();
					FireRuleChanged();
				}
			}
		}
		public DateTime MatchDateTime
		{
			get
			{
				return m_dtMatchDateTime;
			}
			set
			{
				if(!object.Equals(m_dtMatchDateTime, value))
				{
					m_dtMatchDateTime = value;
					FireRuleChanged();
				}
			}
		}
		public bool MatchIncludeTime
		{
			get
			{
				return m_bMatchIncludeTime;
			}
			set
			{
				if(!object.Equals(m_bMatchIncludeTime, value))
				{
					m_bMatchIncludeTime = value;
					ResetState();
					FireRuleChanged();
				}
			}
		}
		public bool MatchWholeDateTime
		{
			get
			{
				return m_bMatchWholeDateTime;
			}
			set
			{
				if(!object.Equals(m_bMatchWholeDateTime, value))
				{
					m_bMatchWholeDateTime = value;
					ResetState();
					FireRuleChanged();
				}
			}
		}
		public string MatchRegion
		{
			get
			{
				return m_strMatchRegion;
			}
			set
			{
				if(!object.Equals(m_strMatchRegion, value))
				{
					try
					{
						// An unknown culture name falls back to the current culture, and the
						// stored name is the resolved culture's name. The regex doesn't depend on
						// culture, so no ResetState is needed.
						m_ciMatchRegion = CultureInfo.GetCultureInfo(value);
					}
					catch(Exception)
					{
						m_ciMatchRegion = CultureInfo.CurrentCulture;
					}
					m_strMatchRegion = m_ciMatchRegion.Name;
					FireRuleChanged();
				}
			}
		}
		public int MatchOffset
		{
			get
			{
				return m_intMatchOffset;
			}
			set
			{
				// The offset and anchor are read directly in ProcessString, so changing them needs
				// no cache reset.
				if(!object.Equals(m_intMatchOffset, value))
				{
					m_intMatchOffset = value;
					FireRuleChanged();
				}
			}
		}
		public OffsetPosition MatchOffsetAnchor
		{
			get
			{
				return m_opMatchOffsetAnchor;
			}
			set
			{
				if(!object.Equals(m_opMatchOffsetAnchor, value))
				{
					m_opMatchOffsetAnchor = value;
					FireRuleChanged();
				}
			}
		}

		#endregion Match Properties

		#region Action Properties

		public ReplaceOperation Action
		{
			get
			{
				return m_roAction;
			}
			set
			{
				if(!object.Equals(m_roAction, value))
				{
					m_roAction = value;
					FireRuleChanged();
				}
			}
		}
		public DateTime ActionDateTime
		{
			get
			{
				return m_dtActionDateTime;
			}
			set
			{
				if(!object.Equals(m_dtActionDateTime, value))
				{
					m_dtActionDateTime = value;
					FireRuleChanged();
				}
			}
		}
		public bool ActionIncludeTime
		{
			get
			{
				return m_bActionIncludeTime;
			}
			set
			{
				if(!object.Equals(m_bActionIncludeTime, value))
				{
					m_bActionIncludeTime = value;
					ResetState();
					FireRuleChanged();
				}
			}
		}
		[XmlIgnore]
		public TimeSpan ActionTimeSpan
		{
			get
			{
				return m_tsActionTimeSpan;
			}
			set
			{
				if(!object.Equals(m_tsActionTimeSpan, value))
				{
					m_tsActionTimeSpan = value;
					FireRuleChanged();
				}
			}
		}
		[XmlElement("ActionTimeSpanTicks")]
		public long ActionTimeSpanTicks
		{
			get
			{
				return m_tsActionTimeSpan.Ticks;
			}
			set
			{
				m_tsActionTimeSpan = new TimeSpan(value);
			}
		}

		#endregion Action Properties

		#region Ouput Properties

		public Format OutputFormat
		{
			get
			{
				return m_fmtOutput;
			}
			set
			{
				if(!object.Equals(m_fmtOutput, value))
				{
					m_fmtOutput = value;
					ResetState();
					FireRuleChanged();
				}
			}
		}
		public string FormatCustom
		{
			get
			{
				return m_strFormatCustom;
			}
			set
			{
				if(!object.Equals(m_strFormatCustom, value))
				{
					m_strFormatCustom = value;
					ResetState();
					FireRuleChanged();
				}
			}
		}
		public string FormatRegion
		{
			get
			{
				return m_strFormatRegion;
			}
			set
			{
				if(!object.Equals(m_strFormatRegion, value))
				{
					try
					{
						m_ciFormatRegion = CultureInfo.GetCultureInfo(value);
					}
					catch(Exception)
					{
						m_ciFormatRegion = CultureInfo.CurrentCulture;
					}
					m_strFormatRegion = m_ciFormatRegion.Name;
					ResetState();
					FireRuleChanged();
				}
			}
		}

		#endregion

		/// <summary>
		/// Traced example: Add, Offset 2 from End, span one day gives "Add date/time 2 from End to
		/// '1.00:00:00'". Replace and Subtract are written by their enum names.
		/// </summary>
		protected override void CompileDescription(StringBuilder sbTarget)
		{
			switch(m_roAction)
			{
				case ReplaceOperation.Keep_Match:
					sbTarget.Append("Format ");
					break;
				case ReplaceOperation.Replace:
				case ReplaceOperation.Add:
				case ReplaceOperation.Subtract:
					sbTarget.Append(m_roAction);
					break;
			}
			switch(m_rmMatch)
			{
				case ReplaceMatch.DateTime:
					sbTarget.Append(" '");
					sbTarget.Append(m_dtMatchDateTime);
					sbTarget.Append("'");
					break;
				case ReplaceMatch.Offset:
					sbTarget.Append(" date/time ");
					sbTarget.Append(m_intMatchOffset);
					sbTarget.Append(" from ");
					sbTarget.Append(m_opMatchOffsetAnchor);
					break;
				case ReplaceMatch.All:
					sbTarget.Append(" all date/times");
					break;
			}
			switch(m_roAction)
			{
				case ReplaceOperation.Keep_Match:
					break;
				case ReplaceOperation.Replace:
					sbTarget.Append(" with ");
					break;
				case ReplaceOperation.Add:
					sbTarget.Append(" to ");
					break;
				case ReplaceOperation.Subtract:
					sbTarget.Append(" ");
					break;
			}
			switch(m_roAction)
			{
				case ReplaceOperation.Keep_Match:
					break;
				case ReplaceOperation.Replace:
					sbTarget.Append("'");
					sbTarget.Append(m_dtActionDateTime);
					sbTarget.Append("'");
					break;
				case ReplaceOperation.Add:
				case ReplaceOperation.Subtract:
					sbTarget.Append("'");
					sbTarget.Append(m_tsActionTimeSpan);
					sbTarget.Append("'");
					break;
			}
		}
		protected override string ProcessString(ExecutionContext fiFile, string strSource)
		{
			// A MinValue target date means there is nothing to look for, so the source is returned
			// as is.
			if(m_rmMatch == ReplaceMatch.DateTime && m_dtMatchDateTime == DateTime.MinValue)
				return strSource;

			// CheckReady must run before the buffer is cleared for output, because it uses the
			// same buffer to build the pattern.
			CheckReady();
			m_sbBuffer.Length = 0;
			MatchCollection mcMatches = m_reDateTime.Matches(strSource);
			int intTargetMatch = -1;

			if(m_rmMatch == ReplaceMatch.Offset)
			{
				switch(m_opMatchOffsetAnchor)
				{
					case OffsetPosition.Front:
						intTargetMatch = m_intMatchOffset;
						break;
					case OffsetPosition.End:
						// With 3 hits, End offset 0 selects hit 2, the last one. An offset outside
						// the range never equals any i, so nothing is chosen. The index counts
						// every regex hit, including ones that later fail to parse.
						intTargetMatch = mcMatches.Count - m_intMatchOffset - 1;
						break;
				}
			}

			int intLastIndex = 0;
			for(int i=0; i<mcMatches.Count; i++)
			{
				Match mMatch = mcMatches[i];
				Group gDateTime = mMatch.Groups[0];
				DateTime dtMatch;

				// Copies the text between the previous hit and this one.
				m_sbBuffer.Append(strSource.Substring(intLastIndex, gDateTime.Index - intLastIndex));

				// For example, the date "2021_03_05" becomes "2021/03/05" when the match culture's
				// separator is "/". Time text such as "10-30" is rebuilt the same way with the
				// time separator. The "time" group exists only when MatchIncludeTime is set, and
				// that setter resets the regex, so the two stay in step.
				string strDateTime = m_reNotNumbers.Replace(mMatch.Groups["date"].Value, m_ciMatchRegion.DateTimeFormat.DateSeparator);
				if(m_bMatchIncludeTime)
				{
					strDateTime += " ";
					strDateTime += m_reNotNumbers.Replace(mMatch.Groups["time"].Value, m_ciMatchRegion.DateTimeFormat.TimeSeparator);
				}

				bool bMatched = false;
				if( DateTime.TryParse(strDateTime, 
					m_ciMatchRegion, 
					DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal, 
					out dtMatch) )
				{
					switch(m_rmMatch)
					{
						case ReplaceMatch.DateTime:
							if(m_bMatchIncludeTime)
							{
								// With the time included, the whole value must equal the target.
								// Otherwise only the calendar dates are compared.
								bMatched = (dtMatch == m_dtMatchDateTime);
							}
							else
							{
								bMatched = (dtMatch.Date == m_dtMatchDateTime.Date);
							}
							break;
						case ReplaceMatch.Offset:
							bMatched = (i == intTargetMatch);
							break;
						case ReplaceMatch.All:
							bMatched = true;
							break;
					}
				}

				if(bMatched)
				{
					switch(m_roAction)
					{
						case ReplaceOperation.Keep_Match:
							break;
						case ReplaceOperation.Replace:
							if(m_bActionIncludeTime)
							{
								dtMatch = m_dtActionDateTime;
							}
							else
							{
								// Without the time, the date comes from ActionDateTime and the
								// matched time of day is kept.
								dtMatch = m_dtActionDateTime.Date + dtMatch.TimeOfDay;
							}
							break;
						case ReplaceOperation.Add:
							dtMatch += m_tsActionTimeSpan;
							break;
						case ReplaceOperation.Subtract:
							dtMatch -= m_tsActionTimeSpan;
							break;
					}
					// Written with the cached format in the format culture; for example,
					// "{0:yyyy-MM-dd HH.mm.ss}" gives "2021-03-05 00.00.00" for a date without a
					// time.
					m_sbBuffer.AppendFormat(m_ciFormatRegion, m_strFormat, dtMatch);
				}
				else
				{
					m_sbBuffer.Append(gDateTime.Value);
				}

				intLastIndex = gDateTime.Index + gDateTime.Length;
			}
			// Copies the tail after the last hit; with no hits this copies the whole source.
			m_sbBuffer.Append(strSource.Substring(intLastIndex, strSource.Length - intLastIndex));

			return m_sbBuffer.ToString();
		}
		private void CheckReady()
		{
			// Build the Regex if not already built
			if(m_reDateTime == null)
			{
				m_sbBuffer.Length = 0;
				if(m_bMatchWholeDateTime)
				{
					// Word boundaries at both ends mean "IMG2021-03-05" has no match, because the
					// digits touch a letter. Without them, "2021-03-05" is found.
					m_sbBuffer.Append(@"\b");
				}
				// Three digit runs of 1–4, 1–2 and 1–4 digits, each pair split by exactly one
				// non-digit with optional whitespace around it; for example "2021.3.5" or "05 / 03
				// / 2021".
				m_sbBuffer.Append(@"((?<date>[0-9]{1,4}\s*[^0-9]{1}\s*[0-9]{1,2}\s*[^0-9]{1}\s*[0-9]{1,4})");
				if(m_bMatchIncludeTime)
				{
					// Hours and minutes with optional seconds, set off from the date by at least
					// one whitespace.
					m_sbBuffer.Append(@"\s+(?<time>[0-9]{1,2}\s*[^0-9]{1}\s*[0-9]{1,2}(\s*[^0-9]{1}\s*[0-9]{1,2})?)");
				}
				m_sbBuffer.Append(")");
				if(m_bMatchWholeDateTime)
				{
					m_sbBuffer.Append(@"\b");
				}
				m_reDateTime = new Regex(
					m_sbBuffer.ToString(),
					RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase
					);
			}

			// Build the format string if not already built
			if(m_strFormat == null)
			{
				m_sbBuffer.Length = 0;
				m_sbBuffer.Append("{0:");
				// Single letters are .NET standard date/time format specifiers. Sortable uses a
				// custom pattern with dots between the time parts.
				switch(m_fmtOutput)
				{
					case Format.Short_date:
						m_sbBuffer.Append("d");
						break;
					case Format.Long_date:
						m_sbBuffer.Append("D");
						break;
					case Format.Short_time:
						m_sbBuffer.Append("t");
						break;
					case Format.Long_time:
						m_sbBuffer.Append("T");
						break;
					case Format.General_short_time:
						m_sbBuffer.Append("g");
						break;
					case Format.General_long_time:
						m_sbBuffer.Append("G");
						break;
					case Format.Full_short_time:
						m_sbBuffer.Append("f");
						break;
					case Format.Full_long_time:
						m_sbBuffer.Append("F");
						break;
					case Format.Month_day:
						m_sbBuffer.Append("M");
						break;
					case Format.Year_month:
						m_sbBuffer.Append("Y");
						break;
					case Format.Internet:
						m_sbBuffer.Append("R");
						break;
					case Format.Sortable:
						m_sbBuffer.Append("yyyy-MM-dd HH.mm.ss");
						break;
					case Format.Custom:
						// The custom text goes between the braces as given. For example, the
						// default "yyyy-MM-dd HH.mm.ss" gives "{0:yyyy-MM-dd HH.mm.ss}".
						m_sbBuffer.Append(m_strFormatCustom);
						break;
				}
				m_sbBuffer.Append("}");
				m_strFormat = m_sbBuffer.ToString();				
			}
		}
		/// <summary>
		/// Clearing both caches makes the next ProcessString rebuild the pattern and the format
		/// from the current settings.
		/// </summary>
		private void ResetState()
		{
			m_reDateTime   = null;
			m_strFormat = null;
		}



		/// <summary>
		/// The XmlType names give these nested enums distinct type names in serialized rule sets.
		/// </summary>
		[XmlType(TypeName = "DTR_ReplaceMatch")]
		public enum ReplaceMatch
		{
			DateTime	= 0,
			Offset		= 1,
			All			= 2,
		}
		[XmlType(TypeName = "DTR_OffsetPosition")]
		public enum OffsetPosition
		{
			Front	= 0,
			End		= 1,
		}
		[XmlType(TypeName = "DTR_Format")]
		public enum Format
		{
			Short_date			= 0,
			Long_date			= 1,
			Short_time			= 2,
			Long_time			= 3,
			General_short_time	= 4,
			General_long_time	= 5,
			Full_short_time		= 6,
			Full_long_time		= 7,
			Month_day			= 8,
			Year_month			= 9,
			Internet			= 10,
			Sortable			= 11,
			Custom				= 12,
		}

		[XmlType(TypeName = "DTR_ReplaceOperation")]
		public enum ReplaceOperation
		{
			Keep_Match,
			Replace,
			Add,
			Subtract,
		}
	}
}
