using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GalroRo.Interior.Text;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.Engine.Rules
{
    /// <summary>
    /// Determines how to expand certain parts of a string.
    /// </summary>
    /// <remarks>
    /// Useful when renaming syntax like "BirthdayParty.mpg" to "Birthday Party.mpg"
    /// </remarks>
    public class Rule_SpaceAdd : Rule_Base
    {
        #region Member Variables
        string m_strSpecificChars = "-";
        CharacterClass m_ccExpSource = CharacterClass.Capital_Letters;
        Placement m_pExpWhere = Placement.Before;

        Regex m_reExpandBefore = null;
        Regex m_reExpandAfter = null;
        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        public Rule_SpaceAdd()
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
            get { return "Add Space"; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the source type of characters to add spaces to.
        /// </summary>
        public CharacterClass ExpandSource
        {
            get { return m_ccExpSource; }
            set
            {
                if (!object.Equals(m_ccExpSource, value))
                {
                    m_ccExpSource = value;

                    // Both regexes are cleared together because CheckReady rebuilds only when both
                    // are null.
                    m_reExpandBefore = null;
                    m_reExpandAfter = null;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the characters that will cause a space to be added.
        /// </summary>
        /// <remarks>
        /// This property is only used in concert with <see cref="ExpandSource"/> when set to
        /// <see cref="CharacterClass.Specific_Characters"/>.
        /// </remarks>
        public string SpecificCharacters
        {
            get { return m_strSpecificChars; }
            set
            {
                if (!object.Equals(m_strSpecificChars, value))
                {
                    m_strSpecificChars = value;

                    m_reExpandBefore = null;
                    m_reExpandAfter = null;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Determines if spaces should be added before, after or around the specific characters.
        /// </summary>
        public Placement ExpandWhere
        {
            get { return m_pExpWhere; }
            set
            {
                if (!object.Equals(m_pExpWhere, value))
                {
                    m_pExpWhere = value;
                    
                    m_reExpandBefore = null;
                    m_reExpandAfter = null;
                    FireRuleChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// see <see cref="Rule_Base"/>
        /// </summary>
        protected override void CompileDescription(StringBuilder sbTarget)
        {
            sbTarget.Append("Add space ");
            sbTarget.Append(m_pExpWhere);
            sbTarget.Append(" ");
            switch (m_ccExpSource)
            {
                case CharacterClass.Numbers:
                case CharacterClass.Capital_Letters:
                case CharacterClass.Lower_Letters:
                case CharacterClass.Letters:
                case CharacterClass.Punctuation:
                    sbTarget.Append(m_ccExpSource.ToString().AddSpaces());
                    break;
                case CharacterClass.Specific_Characters:
                    sbTarget.Append("'");
                    sbTarget.Append(m_strSpecificChars);
                    sbTarget.Append("'");
                    break;
            }
        }

        /// <summary>
        /// see <see cref="Rule_Base"/>
        /// </summary>
        protected override string ProcessString(ExecutionContext fiFile, string strSource)
        {
            // If matching specific with and empty string, nothing can match.
            if (CharacterClass.Specific_Characters == m_ccExpSource && string.IsNullOrEmpty(m_strSpecificChars))
                return strSource;

            string strResults = strSource;

            CheckReady();
            // The Before regex consumes the preceding character, so "BirthdayParty" becomes
            // "Birthday Party"; a run at the very start gets no space because nothing precedes it.
            if (null != m_reExpandBefore) { strResults = m_reExpandBefore.Replace(strResults, @"${pre} ${char}"); }
            if (null != m_reExpandAfter) { strResults = m_reExpandAfter.Replace(strResults, @"${char} ${pst}"); }
            
            // Trim removes any space added at either end of the name.
            return strResults.Trim();
        }

        void CheckReady()
        {
            // Placement Before leaves the After regex null and the reverse, so the null check must
            // cover both.
            if (null == m_reExpandBefore && null == m_reExpandAfter)
            {
                StringBuilder sbBuffer = new StringBuilder();
                string strChar = string.Empty;
                string strNonChar = string.Empty;
                
                
                switch (m_ccExpSource)
                {
                    case CharacterClass.Capital_Letters:
                        strChar = "[A-Z]";
                        // Only lowercase letters or digits before a capital trigger a space, so
                        // runs of capitals stay together and each run counts as one unit through
                        // the trailing plus.
                        strNonChar = "[a-z0-9]";
                        break;
                    case CharacterClass.Letters:
                        strChar = "[A-Za-z]";
                        strNonChar = "[0-9]";
                        break;
                    case CharacterClass.Lower_Letters:
                        strChar = "[a-z]";
                        strNonChar = "[A-Z0-9]";
                        break;
                    case CharacterClass.Numbers:
                        strChar = "[0-9]";
                        strNonChar = "[A-Za-z]";
                        break;
                    case CharacterClass.Punctuation:
                        // Punctuation means anything that is not an ASCII letter, digit or
                        // whitespace.
                        strChar = @"[^A-Za-z0-9\s]";
                        strNonChar = @"[A-Za-z0-9\s]";
                        break;
                    case CharacterClass.Specific_Characters:
                        // The characters are escaped so they are matched literally inside the
                        // character class.
                        strChar = "[" + m_strSpecificChars.EscapeRegex() + "]";
                        strNonChar = "[^" + m_strSpecificChars.EscapeRegex() + "]";
                        break;
                }

                // Around builds both regexes, one for each side.
                if (!(Placement.After == m_pExpWhere))
                {
                    sbBuffer.Length = 0;
                    sbBuffer.Append("(?<pre>");
                    sbBuffer.Append(strNonChar);
                    sbBuffer.Append(")");
                    sbBuffer.Append("(?<char>");
                    sbBuffer.Append(strChar);
                    sbBuffer.Append("+)");

                    m_reExpandBefore = new Regex(sbBuffer.ToString(), RegexOptions.Compiled | RegexOptions.Singleline);
                }

                if (!(Placement.Before == m_pExpWhere))
                {
                    sbBuffer.Length = 0;
                    sbBuffer.Append("(?<char>");
                    sbBuffer.Append(strChar);
                    sbBuffer.Append("+)");
                    sbBuffer.Append("(?<pst>");
                    sbBuffer.Append(strNonChar);
                    sbBuffer.Append(")");

                    m_reExpandAfter = new Regex(sbBuffer.ToString(), RegexOptions.Compiled | RegexOptions.Singleline);
                }
            }
        }

        #region Nested Classes
        /// <summary>
        /// Enums describing the various character classes that can be expanded.
        /// </summary>
        public enum CharacterClass
        {
            /// <summary>Expand the numbers.</summary>
            Numbers,
            /// <summary>Expand the capital letters.</summary>
            Capital_Letters,
            /// <summary>Expand the lower case letters.</summary>
            Lower_Letters,
            /// <summary>Expand the letters.</summary>
            Letters,
            /// <summary>Expand the punctuation.</summary>
            Punctuation,
            /// <summary>Expand only specified characters.</summary>
            Specific_Characters
        }

        /// <summary>
        /// Enums describing where characters should be expanded.
        /// </summary>
        public enum Placement
        {
            /// <summary>Add spaces before specified characters.</summary>
            Before,
            /// <summary>Add spaces after specified characters.</summary>
            After,
            /// <summary>Add spaces before and after specified characters.</summary>
            Around
        }
        #endregion
    }
}
