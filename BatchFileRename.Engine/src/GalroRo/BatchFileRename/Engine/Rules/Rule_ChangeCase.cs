using System;
using System.Text;

using GalroRo.Interior.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	/// <summary>
	/// Summary description for ChangeCase.
	/// </summary>
	public class Rule_ChangeCase : Rule_Base
	{
		/// <summary>What case to change the text to.</summary>
		public enum CaseChange
		{
			/// <summary>Change entire filename to upper case.</summary>
			Upper,
			/// <summary>Change entire filename to lower case.</summary>
			Lower,
			/// <summary>Make filename upper case as first letter, all others lower case.</summary>
			Sentence,
			/// <summary>Make the beginning of ALL worlds in the name upper case, all others in lower case.</summary>
			Title,
			/// <summary>Make the beginning of ALL worlds in the name upper case, all others stay the same.</summary>
			Capitalise
		}
		/// <summary>
		/// New rules default to Title case.
		/// </summary>
		private CaseChange m_ccNewCase = CaseChange.Title;

		/// <summary>Initialises the rule.</summary>
		public Rule_ChangeCase()
		{
			this.AppliesTo = BatchFileRename.Engine.Rules.Rule_Base.FileNamePart.File_Name;
		}

		/// <summary>Gets the display name of the rule.</summary>
		public override string TypeName
		{
			get
			{
				return "Change Case";
			}
		}
		
		/// <summary>What case to change the text to.</summary>
		public CaseChange NewCase
		{
			get
			{
				return this.m_ccNewCase;
			}
			set
			{
				if(!Equals(this.m_ccNewCase, value))
				{
					this.m_ccNewCase = value;
					this.FireRuleChanged();
				}
			}
		}

		/// <summary>Compiles the default description of the rule.</summary>
		protected override void CompileDescription(System.Text.StringBuilder sbTarget)
		{
			// Capitalise gets neither the prefix nor the suffix. It reads "Capitalise", while the
			// others read like "Change to Upper case".
			switch(this.m_ccNewCase)
			{
				case CaseChange.Upper		: sbTarget.Append("Change to "); break;
				case CaseChange.Lower		: sbTarget.Append("Change to "); break;
				case CaseChange.Sentence	: sbTarget.Append("Change to "); break;
				case CaseChange.Title		: sbTarget.Append("Change to "); break;
				case CaseChange.Capitalise	: break;
			}
			
			// The enum name is appended as it stands.
			sbTarget.Append(this.m_ccNewCase);

			switch(this.m_ccNewCase)
			{
				case CaseChange.Upper		: sbTarget.Append(" case"); break;
				case CaseChange.Lower		: sbTarget.Append(" case"); break;
				case CaseChange.Sentence	: sbTarget.Append(" case"); break;
				case CaseChange.Title		: sbTarget.Append(" case"); break;
				case CaseChange.Capitalise	: break;
			}
		}

		/// <summary>Processes the value according to the set options in the instance.</summary>
		/// <param name="fiFile">The origional CurrentFile(not modified) we are currently processing.</param>
		/// <param name="strSource">The string to process.</param>
		/// <returns>Modified value according to the settings on this instance.</returns>
		protected override string ProcessString(ExecutionContext fiFile, string strSource)
		{
			switch(this.m_ccNewCase)
			{
				// ToUpper and ToLower use the current culture's casing rules.
				case CaseChange.Upper		: return strSource.ToUpper();
				case CaseChange.Lower		: return strSource.ToLower();
				case CaseChange.Sentence	: return strSource.CaseSentence();
				case CaseChange.Title		: return strSource.CaseTitle();
				case CaseChange.Capitalise	: return strSource.CaseCapitalise();
				// A value outside the enum turns the whole name part into an empty string.
				default						: return String.Empty;
			}
		}
	}
}
