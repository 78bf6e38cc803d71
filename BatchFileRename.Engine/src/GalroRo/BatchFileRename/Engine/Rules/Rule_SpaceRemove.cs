/*
 * Strips a chosen set of characters from a file name part. Leading and trailing characters are
 * trimmed with TrimStart and TrimEnd, and runs in the middle are removed, collapsed to a
 * replacement string, or left alone. Each setter raises FireRuleChanged only when the value really
 * differs. Changing the character set also clears the cached char array and regex, so CheckReady
 * rebuilds them on the next ProcessString call. CompileDescription builds the readable summary
 * from the same settings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using GalroRo.Interior.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
    public class Rule_SpaceRemove : Rule_Base
    {
        #region TrimCentre Enumerator
        /// <summary>
        /// Chooses what happens to runs of trim characters inside the string: Remove deletes each
        /// run, Collapse replaces each run with CentreCollapseTo, and Leave keeps them.
        /// </summary>
        public enum TrimCentre
        {
            Remove,
            Collapse,
            Leave,
        }
        #endregion

        #region Member Declarations
        /// <summary>
        /// The set of characters to trim. Each character is treated on its own, not as a sequence,
        /// so by default spaces, underscores, periods and square brackets are all trimmed.
        /// </summary>
        private string m_strTrim = " _.[]";
        private bool m_bTrimFront = true;
        private bool m_bTrimEnd = true;
        private TrimCentre m_teAction = TrimCentre.Collapse;
        private string m_strCollapseTo = " ";

        /// <summary>
        /// Caches built from m_strTrim by CheckReady. A null value means the cache must be rebuilt
        /// before use.
        /// </summary>
        private char[] m_acTrim = null;
        private Regex m_reCentre = null; 
        #endregion

        #region Constructors
        public Rule_SpaceRemove()
        {
            //Set Default Properties
            this.AppliesTo = FileNamePart.File_Name; 
        }
        #endregion

        public override string TypeName
        {
            get { return "Remove Space"; }
        }

        #region External Control Accessors

        /// <summary>
        /// Gets/Sets the characters to remove
        /// </summary>
        public string TrimCharacters
        {
            get { return m_strTrim; }
            set
            {
                if (!object.Equals(m_strTrim, value))
                {
                    m_strTrim = value;
                    // Both caches must be cleared here, or CheckReady would keep trimming with the
                    // previous characters.
                    m_acTrim = null;
                    m_reCentre = null;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the option to trim the characters off the front
        /// </summary>
        public bool TrimFront
        {
            get { return m_bTrimFront; }
            set
            {
                if (!object.Equals(m_bTrimFront, value))
                {
                    m_bTrimFront = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the option to trim the characters off the end
        /// </summary>
        public bool TrimEnd
        {
            get { return m_bTrimEnd; }
            set
            {
                if (!object.Equals(m_bTrimEnd, value))
                {
                    m_bTrimEnd = value;
                    FireRuleChanged();
                }
            }
        }


        /// <summary>
        /// Gets/Sets the action to take for character sequences in the center of the string
        /// </summary>
        public TrimCentre CentreAction
        {
            get { return m_teAction; }
            set
            {
                if (!object.Equals(m_teAction, value))
                {
                    m_teAction = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the text that character sequences in the center of the string collapse to
        /// </summary>
        public string CentreCollapseTo
        {
            get { return m_strCollapseTo; }
            set
            {
                if (!object.Equals(m_strCollapseTo, value))
                {
                    m_strCollapseTo = value;
                    FireRuleChanged();
                }
            }
        }

        #endregion

        #region Rule Operation
        #region Compilation
        protected override void CompileDescription(StringBuilder sbTarget)
        {
            // Only Remove counts as trimming the centre in the "Remove ... from" clause. Collapse
            // is described in its own clause below.
            bool bTrimCentre = (m_teAction == TrimCentre.Remove);
            int iCount = 0; 

            if (m_bTrimFront || m_bTrimEnd || bTrimCentre)
            {
                sbTarget.Append("Remove the letters '"); 
                sbTarget.Append(m_strTrim);
                sbTarget.Append("' "); 
                sbTarget.Append("from the ");

                if (m_bTrimFront) 
                {
                    sbTarget.Append("front"); 
                    iCount++; 
                }

                if (bTrimCentre)
                {
                    // The ", " goes in only after an earlier part was written. For example, front
                    // and end on with centre off gives "from the front, end".
                    sbTarget.Append(iCount > 0 ? ", " : String.Empty); 
                    sbTarget.Append("center");
                    iCount++;  
                }

                if (m_bTrimEnd)
                {
                    sbTarget.Append(iCount > 0 ? ", " : String.Empty);
                    sbTarget.Append("end");
                    iCount++;  
                }
            }

            // A non-zero iCount means the removal clause was written, so " and " joins the two.
            // With the defaults the result is "Remove the letters ' _.[]' from the front, end and
            // colapse the letters ' _.[]' to ' '".
            if (m_teAction == TrimCentre.Collapse)
            {
                if (iCount > 0)
                {
                    sbTarget.Append(" and ");
                }

                sbTarget.Append("colapse the letters '");
                sbTarget.Append(m_strTrim);
                sbTarget.Append("' ");
                sbTarget.Append("to ");

                if (String.IsNullOrEmpty(m_strCollapseTo))
                {
                    sbTarget.Append("nothing");
                }
                else
                {
                    sbTarget.Append("'");
                    sbTarget.Append(m_strCollapseTo);
                    sbTarget.Append("'");
                }
            }
        }
        #endregion

        #region Processing
        protected override string ProcessString(ExecutionContext fiFile, string strSource)
        {
            string strProcess = strSource;

            // With no trim characters there is nothing to do, so the source comes back unchanged
            // and CheckReady is never called.
            if (!String.IsNullOrEmpty(m_strTrim))
            {
                CheckReady(); 
                
                //Trim the Front
                if (m_bTrimFront)
                {
                    strProcess = strProcess.TrimStart(m_acTrim);
                }
                
                //Trim the End
                if (m_bTrimEnd)
                {
                    strProcess = strProcess.TrimEnd(m_acTrim);
                }

                // The ends are trimmed before the centre pass. With the defaults, "__My..File__"
                // becomes "My..File" after trimming, and then the ".." run collapses to a space,
                // giving "My File".
                switch (m_teAction)
                {
                    case TrimCentre.Collapse:
                        strProcess = m_reCentre.Replace(strProcess, m_strCollapseTo);
                        break;
                    case TrimCentre.Remove:
                        strProcess = m_reCentre.Replace(strProcess, String.Empty);
                        break;
                    case TrimCentre.Leave:
                        break; 
                }
            }

            return strProcess; 
        }
        #endregion 
        #endregion 

        #region Private Functions
        
        /// <summary>
        /// Ensure that the data that the trim function needs has been generated
        /// </summary>
        private void CheckReady()
        {
            if (m_acTrim == null)
            {
                m_acTrim = m_strTrim.ToCharArray();
            }

            if (m_reCentre == null)
            {
                // The pattern is a character class of the escaped trim characters repeated one or
                // more times. The lookbehind keeps a match from starting at the very start of the
                // string, and the lookahead keeps it from ending at the very end.
                m_reCentre = new Regex(
                    "(?<!^)[" + m_strTrim.EscapeRegex() + "]+(?!$)",
                    RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline); 
            }
        }
        #endregion
    }
}
