/*
 * Removes a run of characters from a name part, counted from the front or the end with an offset.
 * Offset and length are clamped so any values give a valid removal.
 */
using System;
using System.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	public class Rule_TextRemove : Rule_Base
	{
		private TextAnchor				m_taApplyTo					= TextAnchor.Front;
		private	int						m_nOffset					= 0;
		private	int						m_nLength					= 0;

		public Rule_TextRemove()
		{
			AppliesTo = FileNamePart.File_Name;
		}

		public override string TypeName
		{ 
			get
			{
				return "Remove Text";
			}
		}
		public TextAnchor ApplyTo
		{
			get
			{
				return m_taApplyTo;
			}
			set
			{
				if(!object.Equals(m_taApplyTo, value))
				{
					m_taApplyTo = value;
					FireRuleChanged();
				}
			}
		}
		public int Offset
		{
			get
			{
				return m_nOffset;
			}
			set
			{
				if(!object.Equals(m_nOffset, value))
				{
					m_nOffset = value;
					FireRuleChanged();
				}
			}
		}
		public int Length
		{
			get
			{
				return m_nLength;
			}
			set
			{
				if(!object.Equals(m_nLength, value))
				{
					m_nLength = value;
					FireRuleChanged();
				}
			}
		}

		/// <summary>
		/// Traced example: length 2, offset 1, End gives "Remove 2 letters 1 letter from the End".
		/// A length of zero or less gives "Remove nothing".
		/// </summary>
		protected override void CompileDescription(StringBuilder sbTarget)
		{
			sbTarget.Append("Remove ");
			if(m_nLength > 0)
			{
				sbTarget.Append(m_nLength);
				sbTarget.Append(" letter");
				sbTarget.Append(m_nLength > 1 ? "s " : " ");
				if(m_nOffset > 0)
				{
					sbTarget.Append(m_nOffset);
					sbTarget.Append(" letter");
					sbTarget.Append(m_nOffset > 1 ? "s " : " ");
				}
				sbTarget.Append("from the ");
				sbTarget.Append(m_taApplyTo);
			}
			else
			{
				sbTarget.Append("nothing");
			}
		}
		protected override string ProcessString(ExecutionContext fiFile, string strSource)
		{
			string strResult = string.Empty;
			int nOffset				= m_nOffset;
			int nLength				= m_nLength;
			// The offset is clamped to [0, length], then the length to what remains. For example,
			// on "abcdef" with offset 1 and length 2, Front gives "adef". End removes from 6-1-2 =
			// 3 and gives "abcf". Offset 10 on "abc" clamps the length to 0, so the name is
			// unchanged.
			nOffset	= Math.Min(nOffset, strSource.Length);
			nOffset	= Math.Max(nOffset, 0);
			nLength	= Math.Min(nLength, strSource.Length - nOffset);
			nLength	= Math.Max(nLength, 0);

			switch(m_taApplyTo)
			{
				case TextAnchor.Front:
					strResult	= strSource.Remove(nOffset, nLength);
					break;
				case TextAnchor.End:
					strResult	= strSource.Remove(strSource.Length - nOffset - nLength, nLength);
					break;
			}
			
			return strResult;
		}
	}
}
