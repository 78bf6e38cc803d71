/*
 * A renaming rule that inserts folder names from the file's directory path into the name, joined
 * by hyphens. Offset and Length pick the folders, counted from the front or the end of the path
 * according to ApplyTo. AddTextAction decides where the text goes, and TextPadding may surround
 * it. Each setter shown here, except Position, fires the rule-changed notification, and only when
 * its value changes.
 */
#region Imports
using System;
using System.Text;

using GalroRo.BatchFileRename.Engine.Rules;
#endregion
/////////////////////////////////////////////////
namespace GalroRo.BatchFileRename.Engine.Rules {
	public class Rule_PathNameAdd : Rule_Base {
		#region Fields
		private Int32 m_nOffset						= 0;
		private Int32 m_nLength						= 1;
		private String m_strTextPadding				= " - ";
		private TextAnchor m_ancPathAnchor			= TextAnchor.End;

		private AddTextAction m_ataAdd				= null;
		/// <summary>
		/// The buffer is reused across calls and emptied at the start of each ProcessString.
		/// </summary>
		private StringBuilder m_sbBuffer			= new StringBuilder();
		/// <summary>
		/// Splits on both the primary and the alternate separator.
		/// </summary>
		private Char[] m_acPathSplit				= new Char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
		#endregion
		#region Constructor
		public Rule_PathNameAdd() {
			this.AppliesTo							= FileNamePart.File_Name;
		}
		#endregion
		#region Properties
		public override String TypeName {
			get { return "Add Path Name"; }
		}
		
		public TextAnchor ApplyTo {
			get { return m_ancPathAnchor; }
			set {
				if(!Object.Equals(m_ancPathAnchor, value)) {
					m_ancPathAnchor				= value;
					this.FireRuleChanged();
				}
			}
		}
		
		public Int32 Offset {
			get { return m_nOffset; }
			set {
				if(!Object.Equals(m_nOffset, value)) {
					m_nOffset					= value;
					this.FireRuleChanged();
				}
			}
		}
		
		public Int32 Length {
			get { return m_nLength; }
			set {
				if(!Object.Equals(m_nLength, value)) {
					m_nLength					= value;
					this.FireRuleChanged();
				}
			}
		}
		
		public String TextPadding {
			get { return m_strTextPadding; }
			set {
				if(!Object.Equals(m_strTextPadding, value)) {
					m_strTextPadding			= value;
					this.FireRuleChanged();
				}
			}
		}
		
		public AddTextAction Position {
			get {
				this.EnsureTextAction();
				return m_ataAdd;
			}
			set {
				m_ataAdd						= value;
				// Assigning an action makes this rule its owner.
				m_ataAdd.Owner					= this;
			}
		}
		#endregion
		#region Methods
		protected override void CompileDescription(StringBuilder sbTarget) {
			EnsureTextAction();
			m_ataAdd.CompileDescriptionPrefix(sbTarget);
			sbTarget.Append(m_nLength);
			sbTarget.Append(" folder name");
			// Gives "folder names" when Length is above 1, and otherwise "folder name".
			sbTarget.Append(m_nLength > 1 ? "s" : String.Empty);
			if(m_nOffset > 0) {
				sbTarget.Append(" at ");
				sbTarget.Append(m_nOffset);
			}
			
			sbTarget.Append(" from the ");
			sbTarget.Append(m_ancPathAnchor);
			sbTarget.Append(" of the path");
			m_ataAdd.CompileDescriptionSufix(sbTarget);
		}
		#endregion
		#region Base Overrides
		/// <summary>
		/// Perform's the actual modification on the file
		/// </summary>
		/// <param name="strSource">Character(s) Sequence to manipulate</param>
		/// <param name="fiFile">Actual File Being Modified</param>
		/// <returns>Modified String</returns>
		protected override String ProcessString(ExecutionContext fiFile, String strSource) {
			// Empty entries are dropped, so "C:\Root\Sub\" splits into "C:", "Root" and "Sub".
			String[] strPath				= fiFile.CurrentFile.Physical.DirectoryName.Split(m_acPathSplit, StringSplitOptions.RemoveEmptyEntries);
			Int32 nDex						= 0;
			Int32 nCount					= m_nLength;
			
			EnsureTextAction();

			m_sbBuffer.Length				= 0;
			switch (m_ancPathAnchor) {
				case TextAnchor.Front:
					nDex					= m_nOffset;
					break;
					
				case TextAnchor.End:
					// Counts back from the end. With 3 folders, Offset 0 and Length 1, the index
					// is 2, which selects "Sub".
					nDex					= (strPath.Length - m_nOffset - m_nLength);
					break;
			}
			// Clamps the start to a valid index, so an offset past the end still takes the last
			// folder. With no folders at all, the index becomes 0 and the loop adds nothing.
			nDex							= Math.Min(nDex, strPath.Length - 1);
			nDex							= Math.Max(nDex, 0);
			
			// From the Front with Offset 1 and Length 2 on "C:", "Root", "Sub", this builds
			// "Root-Sub". Copying stops early if the path runs out.
			while(nDex < strPath.Length && nCount > 0) {
				if(m_sbBuffer.Length > 0) {
					m_sbBuffer.Append("-");
				}
				m_sbBuffer.Append(strPath[nDex]);
				
				nDex++;
				nCount--;
			}

			// Padding applies only to AddFront and AddEnd. It is added before the text unless
			// IsAtStart reports that the text lands at the start of strSource, and after the text
			// unless IsAtEnd reports that it lands at the end.
			switch(m_ataAdd.TextAction) {
				case AddTextAction.Action.AddFront:
				case AddTextAction.Action.AddEnd:
					if(!m_ataAdd.IsAtStart(strSource, m_sbBuffer.Length)) {
						m_sbBuffer.Insert(0, m_strTextPadding);
					}
					
					if(!m_ataAdd.IsAtEnd(strSource, m_sbBuffer.Length)) {
						m_sbBuffer.Append(m_strTextPadding);
					}
					break;
			}
			return m_ataAdd.Process(strSource, m_sbBuffer.ToString());
		}
		#endregion
		#region Support Methods
		private void EnsureTextAction() {
			if(m_ataAdd == null) {
				m_ataAdd		= new AddTextAction() {
					Owner		= this
				};
			}
		}
		#endregion
	}
}
