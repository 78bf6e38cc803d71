using System;
using System.Text;

using GalroRo.Interior.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	/// <summary>
	/// Summary description for DateTimeAdd.
	/// </summary>
	public class Rule_DateTimeAdd : Rule_Base
	{
		/// <summary>Where to get source information from.</summary>
		[System.Xml.Serialization.XmlType(TypeName="DTA_Source")]
		public enum Source
		{
			/// <summary>System time.</summary>
			System_Time,
			/// <summary>Created date attribute.</summary>
			File_Created,
			/// <summary>Last modified date attribute.</summary>
			File_Modified,
			/// <summary>Last accessed date attribute.</summary>
			File_Last_Accessed
		}

		/// <summary>What format to display the date/time string.</summary>
		[System.Xml.Serialization.XmlType(TypeName="DTA_Format")]
		public enum Format
		{
			/// <summary>Short data pattern.</summary>
			Short_date,
			/// <summary>Long date pattern.</summary>
			Long_date,
			/// <summary>Short time pattern.</summary>
			Short_time,
			/// <summary>Long time pattern.</summary>
			Long_time,
			/// <summary>General data/time pattern (short time).</summary>
			General_short_time,
			/// <summary>General data/time pattern (long time).</summary>
			General_long_time,
			/// <summary>Full pattern (short time).</summary>
			Full_short_time,
			/// <summary>Full pattern (long time).</summary>
			Full_long_time,
			/// <summary>Month/day pattern.</summary>
			Month_day,
			/// <summary>YearMonth pattern.</summary>
			Year_month,
			/// <summary>RFC1123 pattern.</summary>
			Internet,
			/// <summary>Sortable data/time pattern.</summary>
			Sortable,
			/// <summary>Custom format.</summary>
			Custom
		}
		/// <summary>
		/// The defaults take the last-modified date and the general long-time pattern. m_strDisplay
		/// is only used when Display is Custom.
		/// </summary>
		private Source m_srcFrom = Source.File_Modified;
		private Format m_fmtDisplay = Format.General_long_time;
		private string m_strDisplay = "yyyy-MM-dd HH.mm.ss";
		/// <summary>
		/// The Region setter keeps m_strRegion and m_ciRegion in step. The stored name always comes
		/// from the resolved culture.
		/// </summary>
		private string m_strRegion = System.Globalization.CultureInfo.CurrentCulture.Name;
		private System.Globalization.CultureInfo m_ciRegion = System.Globalization.CultureInfo.CurrentCulture;
		private string m_strTextPadding = " - ";

		private AddTextAction m_ataAdd = null;
		
		/// <summary>
		/// This buffer is shared by CheckReady, which builds the pattern, and ProcessString, which
		/// builds the output. CheckReady must finish before the output is written into it.
		/// </summary>
		private StringBuilder m_sbBuffer = new StringBuilder();
		/// <summary>
		/// This caches the composite format, such as "{0:G}". Null means CheckReady must rebuild
		/// it, so the Display and DisplayManual setters clear it.
		/// </summary>
		private string m_strFormat = null;

		/// <summary>Initialises the rule.</summary>
		public Rule_DateTimeAdd()
		{
			this.AppliesTo = BatchFileRename.Engine.Rules.Rule_Base.FileNamePart.File_Name;
		}

		/// <summary>Gets the display name of the rule.</summary>
		public override string TypeName
		{
			get
			{
				return "Add Date/Time";
			}
		}

		/// <summary>Where to get source information from.</summary>
		public Source From
		{
			get
			{
				return this.m_srcFrom;
			}
			set
			{
				if(!Equals(this.m_srcFrom, value))
				{
					this.m_srcFrom = value;
					this.FireRuleChanged();
				}
			}
		}
		
		/// <summary>What format to display the date/time string.</summary>
		public Format Display
		{
			get
			{
				return this.m_fmtDisplay;
			}
			set
			{
				if(!Equals(this.m_fmtDisplay, value))
				{
					this.m_fmtDisplay = value;
					this.m_strFormat = null;
					this.FireRuleChanged();
				}
			}
		}
		
		/// <summary>What format to display the date/time string.</summary>
		public string DisplayManual
		{
			get
			{
				return this.m_strDisplay;
			}
			set
			{
				if(!Equals(this.m_strDisplay, value))
				{
					this.m_strDisplay = value;
					m_strFormat = null;
					this.FireRuleChanged();
				}
			}
		}

		/// <summary>Get/sets the regionalisation to use.</summary>
		public string Region
		{
			get
			{
				return this.m_strRegion;
			}
			set
			{
				if(!Equals(this.m_strRegion, value))
				{
					try
					{
						// An unknown or null name throws here and falls back to the current
						// culture. Reading Region back can then differ from the value that was
						// set.
						this.m_ciRegion = System.Globalization.CultureInfo.GetCultureInfo(value);
					}
					catch(Exception)
					{
						this.m_ciRegion = System.Globalization.CultureInfo.CurrentCulture;
					}
					this.m_strRegion = this.m_ciRegion.Name;
					this.FireRuleChanged();
				}
			}
		}

		/// <summary>Text padding character(s).</summary>
		public string TextPadding
		{
			get
			{
				return this.m_strTextPadding;
			}
			set
			{
				if(!Equals(this.m_strTextPadding, value))
				{
					this.m_strTextPadding = value;
					this.FireRuleChanged();
				}
			}
		}

		/// <summary>Where to add the date/time to to the file name.</summary>
		public AddTextAction Position
		{
			get
			{
				EnsureTextAction();
				return this.m_ataAdd;
			}
			set
			{
				// The value must not be null. Owner ties the action back to this rule. No
				// RuleChanged is fired here.
				this.m_ataAdd = value;
				this.m_ataAdd.Owner = this;
			}
		}

		/// <summary>Compiles the default description of the rule.</summary>
		protected override void CompileDescription(System.Text.StringBuilder sbTarget)
		{
			EnsureTextAction();
			this.m_ataAdd.CompileDescriptionPrefix(sbTarget);

			sbTarget.Append(this.m_srcFrom);
			sbTarget.Append(" date, format '");

			if(this.m_fmtDisplay == Format.Custom)
			{
				sbTarget.Append(this.m_strDisplay);
			}
			else
			{
				sbTarget.Append(this.m_fmtDisplay.ToString().AddSpaces());
			}

			sbTarget.Append("'");

			if(this.m_ciRegion != null)
			{
				// The region is only named in the description when it differs from the current
				// culture.
				if(this.m_ciRegion.Name != System.Globalization.CultureInfo.CurrentCulture.Name)
				{
					sbTarget.Append(" [");
					sbTarget.Append(this.m_ciRegion.EnglishName);
					sbTarget.Append("]");
				}
			}

			this.m_ataAdd.CompileDescriptionSufix(sbTarget);
		}

		/// <summary>Processes the value according to the set options in the instance.</summary>
		/// <param name="fiFile">The origional CurrentFile(not modified) we are currently processing.</param>
		/// <param name="strSource">The string to process.</param>
		/// <returns>Modified value according to the settings on this instance.</returns>
		protected override string ProcessString(ExecutionContext fiFile, string strSource)
		{
			EnsureTextAction();
			// CheckReady must run before the buffer is cleared below, because it builds the
			// pattern in that same buffer.
			CheckReady();
			
			// work out what date to use
			DateTime dtRecorded;
			switch(this.m_srcFrom)
			{
				case Source.System_Time:
					dtRecorded = DateTime.Now;
					break;
				case Source.File_Created:
					dtRecorded = fiFile.CurrentFile.Physical.Created;
					break;
				case Source.File_Modified:
					dtRecorded = fiFile.CurrentFile.Physical.LastModified;
					break;
				case Source.File_Last_Accessed:
					dtRecorded = fiFile.CurrentFile.Physical.LastAccessed;
					break;
				// A source outside the enum falls back to the system time.
				default:
					dtRecorded = DateTime.Now;
					break;
			}

			// execute action on recorded date/time;
			string strDateTime;
			try
			{
				m_sbBuffer.Length = 0;
				m_sbBuffer.AppendFormat(this.m_ciRegion, m_strFormat, dtRecorded);
				// '/' and ':' cannot appear in Windows file names. For example, "12/31 23:59"
				// becomes "12-31 23.59".
				m_sbBuffer.Replace('/','-');
				m_sbBuffer.Replace(':','.');

				switch(m_ataAdd.TextAction)
				{
					case BatchFileRename.Engine.Rules.AddTextAction.Action.AddFront:
					case BatchFileRename.Engine.Rules.AddTextAction.Action.AddEnd:
						// Padding is only added for front or end insertion, and only on a side
						// where the date will not sit at the edge of the name. Other actions get
						// the bare date.
						if(!m_ataAdd.IsAtStart(strSource, m_sbBuffer.Length))
						{
							m_sbBuffer.Insert(0, this.m_strTextPadding);
						}
						if(!m_ataAdd.IsAtEnd(strSource, m_sbBuffer.Length))
						{
							m_sbBuffer.Append(this.m_strTextPadding);
						}
						break;
				}

				strDateTime = m_sbBuffer.ToString();
			}
			catch(FormatException)
			{
				// A pattern that fails to format yields "???" in the name rather than stopping the
				// rename.
				strDateTime = "???";
			}

			// call the action
			return m_ataAdd.Process(strSource, strDateTime);
		}

		/// <summary>Ensures everything is ready to run.</summary>
		private void CheckReady()
		{
			// The pattern is rebuilt only after Display or DisplayManual changes.
			if(m_strFormat == null)
			{
				m_sbBuffer.Length = 0;
				m_sbBuffer.Append("{0:");
				switch(m_fmtDisplay)
				{
					case Format.Short_date					: m_sbBuffer.Append("d"); break;
					case Format.Long_date					: m_sbBuffer.Append("D"); break;
					case Format.Short_time					: m_sbBuffer.Append("t"); break;
					case Format.Long_time					: m_sbBuffer.Append("T"); break;
					case Format.General_short_time			: m_sbBuffer.Append("g"); break;
					case Format.General_long_time			: m_sbBuffer.Append("G"); break;
					case Format.Full_short_time				: m_sbBuffer.Append("f"); break;
					case Format.Full_long_time				: m_sbBuffer.Append("F"); break;
					case Format.Month_day					: m_sbBuffer.Append("M"); break;
					case Format.Year_month					: m_sbBuffer.Append("Y"); break;
					case Format.Internet					: m_sbBuffer.Append("R"); break;
					// This fixed pattern already avoids '/' and ':', so the replacements in
					// ProcessString leave it unchanged.
					case Format.Sortable					: m_sbBuffer.Append("yyyy-MM-dd HH.mm.ss"); break;
					// The custom text is placed inside the braces verbatim. If it breaks the
					// composite format, the failure surfaces as the FormatException caught in
					// ProcessString.
					case Format.Custom						: m_sbBuffer.Append(this.m_strDisplay); break;
				}
				m_sbBuffer.Append("}");
				m_strFormat = m_sbBuffer.ToString();
			}
		}

		/// <summary>Ensures the text action is instantiated.</summary>
		private void EnsureTextAction()
		{
			if(this.m_ataAdd == null)
			{
				// The action is created on first use. The Position getter, the description and
				// processing all call this before touching m_ataAdd.
				this.m_ataAdd = new AddTextAction();
				this.m_ataAdd.Owner = this;
			}
		}
	}
}
