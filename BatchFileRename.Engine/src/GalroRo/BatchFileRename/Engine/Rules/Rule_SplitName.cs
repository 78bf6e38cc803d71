using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GalroRo.Interior.Text;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	/// <summary>
	/// Determines how to split up the file name and manipulate it's pieces.
	/// </summary>
	/// <example>
    /// hello-world-test.mpg would become world-test-hello.mpg after specifying a rule to split on '-' and then move position 0 to position 2.
	/// </example>
	public class Rule_SplitName : Rule_Base
    {
        #region Member Variables
        string m_strSplitOn = "-";

        SplitAction m_saAction = SplitAction.Swap;
        int m_nPosition1 = 0;
        int m_nPosition2 = 1;

        StringBuilder m_sbBuffer = new StringBuilder();
        List<int> m_lstIndices = new List<int>();
        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        public Rule_SplitName()
        {
            //always only applies to the file name for now
            AppliesTo = FileNamePart.File_Name;
        }

        #region Overrides
        /// <summary>
        /// see <see cref="IFileNameRule"/>
        /// </summary>
        public override string TypeName
        {
            get { return "Split Name"; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the string to determine where to split the file name.
        /// </summary>
        public string SplitOn
        {
            get { return m_strSplitOn; }
            set
            {
                if (!object.Equals(m_strSplitOn, value))
                {
                    m_strSplitOn = value;

                    m_reSplit = null;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the action to perform with the pieces the split makes.
        /// </summary>
        public SplitAction Action
        {
            get { return m_saAction; }
            set
            {
                if (!object.Equals(m_saAction, value))
                {
                    m_saAction = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the first position to use with <see cref="Action"/>.
        /// </summary>
        public int Position1
        {
            get { return m_nPosition1; }
            set
            {
                if (!object.Equals(m_nPosition1, value))
                {
                    m_nPosition1 = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the second position to use with <see cref="Action"/>.
        /// </summary>
        public int Position2
        {
            get { return m_nPosition2; }
            set
            {
                if (!object.Equals(m_nPosition2, value))
                {
                    m_nPosition2 = value;
                    FireRuleChanged();
                }
            }
        }
        #endregion


        protected override void CompileDescription(StringBuilder sbTarget)
        {
            sbTarget.Append("Breaking on ");
            if (string.IsNullOrEmpty(m_strSplitOn)) { sbTarget.Append("nothing "); }
            else
            {
                sbTarget.Append("'");
                sbTarget.Append(m_strSplitOn);
                sbTarget.Append("' ");
            }
            sbTarget.Append(m_saAction);
            sbTarget.Append(" position ");
            sbTarget.Append(m_nPosition1);

            switch (m_saAction)
            {
                case SplitAction.Swap: sbTarget.Append(" with"); break;
                case SplitAction.Move:
                case SplitAction.Copy: sbTarget.Append(" to"); break;
                case SplitAction.Delete: break;
            }

            switch (m_saAction)
            {
                case SplitAction.Swap:
                case SplitAction.Move:
                case SplitAction.Copy:
                    if (m_nPosition1 == m_nPosition2) { sbTarget.Append(" SAME POSITION"); }
                    else
                    {
                        sbTarget.Append(" position ");
                        sbTarget.Append(m_nPosition2);
                    }
                    break;
                case SplitAction.Delete: break;
            }

        }

        protected override string ProcessString(ExecutionContext fiFile, string strSource)
        {
            // Swap, Move and Copy with equal positions would change nothing, so the name is
            // returned as is.
            if (m_nPosition1 == m_nPosition2 && m_saAction != SplitAction.Delete) { return strSource; }

            CheckReady();
            string[] aryTokens = m_reSplit.Split(strSource);

            // With no separator in the name there is nothing to rearrange.
            if (aryTokens.Length <= 1) { return strSource; }

            m_sbBuffer.Length = 0;
            m_lstIndices.Clear();
            int intCounter = 0;

            // Start with the identity order 0..n-1; actions then rearrange token indices rather
            // than the tokens themselves.
            for (; intCounter < aryTokens.Length; intCounter++) { m_lstIndices.Add(intCounter); }

            switch (m_saAction)
            {
                case SplitAction.Swap:
                    if (InRange(m_nPosition1, m_lstIndices.Count) && InRange(m_nPosition2, m_lstIndices.Count))
                    {
                        m_lstIndices[m_nPosition2] = m_nPosition1;
                        m_lstIndices[m_nPosition1] = m_nPosition2;
                    }
                    break;
                case SplitAction.Move:
                    // Remove finds the value, not the position; while the list is still the
                    // identity order both are the same.
                    m_lstIndices.Remove(m_nPosition1);
                    // Count + 1 allows inserting at the very end.
                    if (InRange(m_nPosition2, m_lstIndices.Count + 1))
                    {
                        m_lstIndices.Insert(m_nPosition2, m_nPosition1);
                    }
                    break;
                case SplitAction.Copy:
                    if (InRange(m_nPosition2, m_lstIndices.Count + 1))
                    {
                        m_lstIndices.Insert(m_nPosition2, m_nPosition1);
                    }
                    break;
                case SplitAction.Delete:
                    m_lstIndices.Remove(m_nPosition1);
                    break;
            }

            for (intCounter = 0; intCounter < m_lstIndices.Count; intCounter++)
            {
                int intIndex = m_lstIndices[intCounter];
                // Indices outside the token array are skipped, so an out-of-range position
                // produces no empty piece.
                if (InRange(intIndex, aryTokens.Length))
                {
                    // Pieces are rejoined with the original split text, for example
                    // "hello-world-test" with Move 0 to 2 gives "world-test-hello".
                    if (m_sbBuffer.Length > 0) { m_sbBuffer.Append(m_strSplitOn); }
                    m_sbBuffer.Append(aryTokens[intIndex]);
                }
            }

            return m_sbBuffer.ToString();
        }
        
        bool InRange(int intTest, int intCount) { return intTest >= 0 && intTest < intCount; }

        #region Nested Classes
        /// <summary>
        /// Possible actions to take with the pieces of a file name.
        /// </summary>
        public enum SplitAction
        {
            /// <summary>Swap the position of the pieces.</summary>
            Swap,
            /// <summary>Remove piece from current position and put it at a new one.</summary>
            Move,
            /// <summary>Insert an additional copy of the piece at a new position.</summary>
            Copy,
            /// <summary>Remove the piece from the file name.</summary>
            Delete
        }
        #endregion
        Regex m_reSplit = null;
        
        void CheckReady()
        {
            if (null == m_reSplit)
            {
                // The split text is escaped so it is matched literally, ignoring case.
                m_reSplit = new Regex(m_strSplitOn.EscapeRegex(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }
    }
}
