using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.Engine.Rules
{
    /// <summary>
    /// Rule for replacing numbers.
    /// </summary>
    public class Rule_NumbersReplace : Rule_Base
    {
        #region Member Variables
        /// <summary>
        /// Changing the match mode resets the cached regex and format string, so they are rebuilt
        /// on the next run.
        /// </summary>
        ReplaceMatch m_rmMatch = ReplaceMatch.All;
        string m_strNumberFind = string.Empty;
        bool m_bMatchWholeNumber = false;
        bool m_bMatchDecimalNumber = false;
        /// <summary>
        /// The name is always normalised to the resolved culture's name, so an unknown region name
        /// falls back to the current culture.
        /// </summary>
        string m_strParseRegion = CultureInfo.CurrentCulture.Name;
        CultureInfo m_ciParseRegion = CultureInfo.CurrentCulture;
        int m_intOffset = 0;
        OffsetPosition m_opOffsetAnchor = OffsetPosition.Front;

        ReplaceOperation m_roAction = ReplaceOperation.Keep_Match;
        string m_strNumberReplace = string.Empty;
        int m_nDigits = 1;
        int m_nDecimalPlaces = 0;

        string m_strFormatRegion = CultureInfo.CurrentCulture.Name;
        CultureInfo m_ciFormatRegion = CultureInfo.CurrentCulture;

        StringBuilder m_sbBuffer = new StringBuilder();
        Regex m_reNumber = null;
        decimal m_decFind = 0;
        decimal m_decReplace = 0;
        string m_strFormat = null;
        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        public Rule_NumbersReplace()
        {
            //always only applies to the file name
            AppliesTo = FileNamePart.File_Name;
        }

        #region Overrides
        /// <summary>
        /// see <see cref="IFileNameRule"/>
        /// </summary>
        public override string TypeName
        {
            get { return "Replace Numbers"; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets how to look for matches in the string.
        /// </summary>
        public ReplaceMatch Match
        {
            get { return m_rmMatch; }
            set
            {
                if (!object.Equals(m_rmMatch, value))
                {
                    m_rmMatch = value;

                    ResetState();
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the number to find when selecting appropriate matches.
        /// </summary>
        public string NumberFind
        {
            get { return m_strNumberFind; }
            set
            {
                if (!object.Equals(m_strNumberFind, value))
                {
                    m_strNumberFind = value;

                    // The parsed value is read with the format culture, while file names are
                    // parsed with the parse culture; a failed parse leaves the find value at zero.
                    decimal.TryParse(m_strNumberFind, NumberStyles.Number, FormatRegionCulture, out m_decFind); 
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not to select only whole numbers.
        /// </summary>
        public bool MatchWholeNumber
        {
            get { return m_bMatchWholeNumber; }
            set
            {
                if (!object.Equals(m_bMatchWholeNumber, value))
                {
                    m_bMatchWholeNumber = value;

                    ResetState();
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not to select whole numbers with decimal parts.
        /// </summary>
        public bool MatchDecimalNumber
        {
            get { return m_bMatchDecimalNumber; }
            set
            {
                if (!object.Equals(m_bMatchDecimalNumber, value))
                {
                    m_bMatchDecimalNumber = value;

                    ResetState();
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the format of a number being read.
        /// </summary>
        public string ParseRegion
        {
            get { return m_strParseRegion; }
            set
            {
                if (!object.Equals(m_strParseRegion, value))
                {
                    // GetCultureInfo throws for unknown names; the finally block then stores the
                    // name of whichever culture was actually chosen.
                    try { m_ciParseRegion = CultureInfo.GetCultureInfo(value); }
                    catch (Exception) { m_ciParseRegion = CultureInfo.CurrentCulture; }
                    finally { m_strParseRegion = m_ciParseRegion.Name; }

                    ResetState();

                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets the culture of the currently selected parse region.
        /// </summary>
        public CultureInfo ParseRegionCulture
        {
            get { return m_ciParseRegion; }
        }

        /// <summary>
        /// Gets or sets the offset to select numbers.
        /// </summary>
        public int Offset
        {
            get { return m_intOffset; }
            set
            {
                if (!object.Equals(m_intOffset, value))
                {
                    m_intOffset = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets which end of of the string to count number offsets from.
        /// </summary>
        public OffsetPosition OffsetAnchor
        {
            get { return m_opOffsetAnchor; }
            set
            {
                if (!object.Equals(m_opOffsetAnchor, value))
                {
                    m_opOffsetAnchor = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the operation to perform on matches.
        /// </summary>
        public ReplaceOperation Action
        {
            get { return m_roAction; }
            set
            {
                if (!object.Equals(m_roAction, value))
                {
                    m_roAction = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the number to application.
        /// </summary>
        public string NumberReplace
        {
            get { return m_strNumberReplace; }
            set
            {
                if (!object.Equals(m_strNumberReplace, value))
                {
                    m_strNumberReplace = value;

                    // A replace value that fails to parse becomes zero, so Add and Subtract leave
                    // numbers unchanged and Multiply turns them into zero.
                    decimal.TryParse(m_strNumberReplace, NumberStyles.Number, FormatRegionCulture, out m_decReplace); 
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of digits to group together when formatting numbers.
        /// </summary>
        public int Digits
        {
            get { return m_nDigits; }
            set
            {
                if (!object.Equals(m_nDigits, value))
                {
                    m_nDigits = value;

                    // Digits and decimal places feed the cached format string, so it must be
                    // rebuilt when they change.
                    ResetState();
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of decimal places to display last modified numbers with.
        /// </summary>
        public int DecimalPlaces
        {
            get { return m_nDecimalPlaces; }
            set
            {
                if (!object.Equals(m_nDecimalPlaces, value))
                {
                    m_nDecimalPlaces = value;

                    ResetState();
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the format to write modified numbers with.
        /// </summary>
        public string FormatRegion
        {
            get { return m_strFormatRegion; }
            set
            {
                if (!object.Equals(m_strFormatRegion, value))
                {
                    try { m_ciFormatRegion = CultureInfo.GetCultureInfo(value); }
                    catch (Exception) { m_ciFormatRegion = CultureInfo.CurrentCulture; }
                    finally { m_strFormatRegion = m_ciFormatRegion.Name; }

                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets the culture of the currently selected format region.
        /// </summary>
        public CultureInfo FormatRegionCulture
        {
            get { return m_ciFormatRegion; }
        }
        #endregion


        protected override void CompileDescription(StringBuilder sbTarget)
        {
            switch (m_roAction)
            {
                case ReplaceOperation.Keep_Match: sbTarget.Append("Format "); break;
                case ReplaceOperation.Replace:
                case ReplaceOperation.Add:
                case ReplaceOperation.Subtract:
                case ReplaceOperation.Multiply:
                case ReplaceOperation.Divide: sbTarget.Append(m_roAction); break;
            }

            switch (m_rmMatch)
            {
                case ReplaceMatch.Number:
                    sbTarget.Append(" '");
                    sbTarget.Append(m_strNumberFind);
                    sbTarget.Append("'");
                    break;
                case ReplaceMatch.Offset:
                    sbTarget.Append(" number ");
                    sbTarget.Append(m_intOffset);
                    sbTarget.Append(" from ");
                    sbTarget.Append(m_opOffsetAnchor);
                    break;
                case ReplaceMatch.All: sbTarget.Append(" all numbers"); break;
            }

            switch (m_roAction)
            {
                case ReplaceOperation.Keep_Match: break;
                case ReplaceOperation.Replace: sbTarget.Append(" with "); break;
                case ReplaceOperation.Add: sbTarget.Append(" to "); break;
                case ReplaceOperation.Subtract: sbTarget.Append(" "); break;
                case ReplaceOperation.Multiply:
                case ReplaceOperation.Divide: sbTarget.Append(" by "); break;
            }

            switch (m_roAction)
            {
                case ReplaceOperation.Keep_Match: break;
                case ReplaceOperation.Replace:
                case ReplaceOperation.Add:
                case ReplaceOperation.Subtract:
                case ReplaceOperation.Multiply:
                case ReplaceOperation.Divide:
                    sbTarget.Append("'");
                    sbTarget.Append(m_strNumberReplace);
                    sbTarget.Append("'");
                    break;
            }
        }

        protected override string ProcessString(ExecutionContext fiFile, string strSource)
        {
            // If matching specific number and have empty string, nothing can match.
            if (ReplaceMatch.Number == m_rmMatch && string.IsNullOrEmpty(m_strNumberFind))
                return strSource;

            // Stays -1 unless matching by offset, so no counter value can equal it in other modes.
            int intTargetMatch = -1;
            int intEndLastMatch = 0;
            int intCounter = 0;

            string strNumber;
            decimal decNumber;

            CheckReady();
            // The buffer is shared with CheckReady, so it is cleared only after CheckReady has
            // finished using it to build the pattern and format.
            m_sbBuffer.Length = 0;

            MatchCollection col = m_reNumber.Matches(strSource);
            Group grpNumber;

            if (m_rmMatch == ReplaceMatch.Offset)
            {
                //what match # do we need to work with?
                switch (m_opOffsetAnchor)
                {
                    case OffsetPosition.Front: intTargetMatch = m_intOffset; break;
                    // Counting from the end, offset 0 is the last match; with 3 matches and offset
                    // 1 the target is match index 1. An offset past either end matches nothing.
                    case OffsetPosition.End: intTargetMatch = col.Count - m_intOffset - 1; break;
                }
            }

            while (intCounter < col.Count)
            {
                grpNumber = col[intCounter].Groups["num"];
                // Copies the text between the previous number and this one unchanged.
                m_sbBuffer.Append(strSource.Substring(intEndLastMatch, grpNumber.Index - intEndLastMatch));
                strNumber = grpNumber.Value;

                // decode & decide if should edit this match
                decimal.TryParse(strNumber, NumberStyles.Number, ParseRegionCulture, out decNumber);
                bool bEdit = false;
                switch (m_rmMatch)
                {
                    case ReplaceMatch.Number: bEdit = decNumber == m_decFind; break;
                    case ReplaceMatch.Offset: bEdit = intCounter == intTargetMatch; break;
                    case ReplaceMatch.All: bEdit = true; break;
                }

                if (bEdit)
                {
                    switch (m_roAction)
                    {
                        case ReplaceOperation.Keep_Match: break;
                        case ReplaceOperation.Replace: decNumber = m_decReplace; break;
                        case ReplaceOperation.Add: decNumber += m_decReplace; break;
                        case ReplaceOperation.Subtract: decNumber -= m_decReplace; break;
                        case ReplaceOperation.Multiply: decNumber *= m_decReplace; break;
                        // Dividing by zero is skipped and the number is only reformatted.
                        case ReplaceOperation.Divide: if (m_decReplace != 0) { decNumber /= m_decReplace; } break;
                    }

                    // With Digits 3 and DecimalPlaces 2 the format is "{0:000.00}", so 7.5 becomes
                    // "007.50".
                    m_sbBuffer.AppendFormat(FormatRegionCulture, m_strFormat, decNumber);
                }
                else
                { m_sbBuffer.Append(strNumber); }

                intEndLastMatch = grpNumber.Index + grpNumber.Length;
                intCounter++;
            }

            // Appends whatever follows the last number, or the whole string when nothing matched.
            m_sbBuffer.Append(strSource.Substring(intEndLastMatch, strSource.Length - intEndLastMatch));
            return m_sbBuffer.ToString();
        }

        /// <summary>
        /// Builds the regex and format string lazily; each is null after ResetState until the next
        /// call.
        /// </summary>
        void CheckReady()
        {
            if (null == m_reNumber)
            {
                m_sbBuffer.Length = 0;
                // Word boundaries keep digits that touch letters, such as "a12", from matching.
                if (m_bMatchWholeNumber) { m_sbBuffer.Append(@"\b"); }
                m_sbBuffer.Append(@"(?<num>[0-9]+");
                if (m_bMatchDecimalNumber)
                {
                    m_sbBuffer.Append(@"(");
                    // The decimal separator comes from the parse culture, so changing ParseRegion
                    // resets the cached pattern and it is rebuilt here.
                    m_sbBuffer.Append(Regex.Escape(ParseRegionCulture.NumberFormat.NumberDecimalSeparator));
                    m_sbBuffer.Append(@"[0-9]+");
                    m_sbBuffer.Append(@")?");
                }
                m_sbBuffer.Append(@")");
                if (m_bMatchWholeNumber) { m_sbBuffer.Append(@"\b"); }

                m_reNumber = new Regex(m_sbBuffer.ToString(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
            }

            if (null == m_strFormat)
            {
                m_sbBuffer.Length = 0;
                m_sbBuffer.Append("{0");
                // With no digits and no decimal places the format is plain "{0}".
                if (m_nDigits > 0 || m_nDecimalPlaces > 0) { m_sbBuffer.Append(":"); }
                if (m_nDigits > 0) { m_sbBuffer.Append('0', m_nDigits); }
                if (m_nDecimalPlaces > 0)
                {
                    m_sbBuffer.Append(".");
                    m_sbBuffer.Append('0', m_nDecimalPlaces);
                }
                m_sbBuffer.Append("}");
                m_strFormat = m_sbBuffer.ToString();
            }
        }

        void ResetState()
        {
            m_reNumber = null;
            m_strFormat = null;
        }

        #region Nested Classes
        /// <summary>
        /// Enum describing origination offset position.
        /// </summary>
        public enum OffsetPosition
        {
            /// <summary>Start at the front of the string.</summary>
            Front,
            /// <summary>Start at the end of the string.</summary>
            End
        }

        /// <summary>
        /// Enum describing number matching strategy.
        /// </summary>
        public enum ReplaceMatch
        {
            /// <summary>Match a specific number.</summary>
            Number,
            /// <summary>Match number at offset.</summary>
            Offset,
            /// <summary>Match all numbers.</summary>
            All
        }

        /// <summary>
        /// Enum describing what to do with a match.
        /// </summary>
        public enum ReplaceOperation
        {
            /// <summary>Keep the matches value.</summary>
            Keep_Match,
            /// <summary>Replace with new value.</summary>
            Replace,
            /// <summary>Add to existing value.</summary>
            Add,
            /// <summary>Subtract from existing value.</summary>
            Subtract,
            /// <summary>Multiply existing value.</summary>
            Multiply,
            /// <summary>Divide from existing value.</summary>
            Divide
        }
        #endregion
    }
}
