using System;
using System.Linq;
using System.Text;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.Engine.Rules
{	
	/// <summary>
	/// Determines how to add text to a file name.
	/// </summary>
	public class Rule_TextAdd : Rule_Base
    {
        #region Member Variables
        string m_strText = "Text to Insert";
        AddTextAction m_ataAdd = null;
        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        public Rule_TextAdd()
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
            get { return "Add Text"; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the string to add to the file name.
        /// </summary>
        public string Text
        {
            get { return m_strText; }
            set
            {
                if (!object.Equals(m_strText, value))
                {
                    m_strText = value;
                    FireRuleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets which action to add the text to the file name.
        /// </summary>
        public AddTextAction Position
        {
            // Lazily creates a default action so the getter never returns null.
            get
            {
                EnsureTextAction();
                return m_ataAdd;
            }
            set
            {
                // The setter does not check for null and does not raise a rule-changed event; it
                // only claims ownership of the new action.
                m_ataAdd = value;
                m_ataAdd.Owner = this;
            }
        }
        #endregion

        /// <summary>
        /// see <see cref="Rule_Base"/>
        /// </summary>
        protected override void CompileDescription(StringBuilder sbTarget)
        {
            EnsureTextAction();
            m_ataAdd.CompileDescriptionPrefix(sbTarget);
            if (string.IsNullOrEmpty(m_strText)) { sbTarget.Append("nothing"); }
            else
            {
                sbTarget.Append("'");
                sbTarget.Append(m_strText);
                sbTarget.Append("'");
            }
            m_ataAdd.CompileDescriptionSufix(sbTarget);
        }

        /// <summary>
        /// see <see cref="Rule_Base"/>
        /// </summary>
        protected override string ProcessString(ExecutionContext fiFile, string strSource)
        {
            // Placement and insertion are delegated entirely to the action object.
            EnsureTextAction();
            return m_ataAdd.Process(strSource, m_strText);
        }

        void EnsureTextAction()
        {
            if (null == m_ataAdd)
            {
                m_ataAdd = new AddTextAction() { Owner = this };
            }
        }
    }
}
