/*
 * Describes where inserted text goes in a source string: at the front, at the end, or replacing
 * everything. Offset counts characters inward from the chosen side. Changes to TextAction or
 * Offset notify the owning rule through FireRuleChanged. The description methods produce wording
 * placed before and after the inserted text. IsAtStart and IsAtEnd report whether the insertion
 * touches either end, and Process performs it.
 */
using System;
using System.Xml.Serialization;
using System.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	public class AddTextAction
	{
		private Rule_Base			m_rcOwner				= null;
		private Action				m_actTextAction			= Action.AddFront;
		private int						m_nOffset					= 0;

		public AddTextAction()
		{
		}

		[XmlIgnore]
		public Rule_Base Owner
		{
			get
			{
				return m_rcOwner;
			}
			internal set
			{
				m_rcOwner = value;
			}
		}
		public Action TextAction
		{
			get
			{
				return m_actTextAction;
			}
			set
			{
				if(!object.Equals(m_actTextAction, value))
				{
					m_actTextAction = value;
					NotifyOwner();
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
					NotifyOwner();
				}
			}
		}
		public void CompileDescriptionPrefix(StringBuilder sbTarget)
		{
			switch(m_actTextAction)
			{
				case Action.Replace:
					sbTarget.Append("Relace all text with ");
					break;
				case Action.AddFront:
				case Action.AddEnd:
					// A positive offset reads as "Insert", and zero or negative as "Add". Replace
					// ignores the offset.
					if(m_nOffset > 0)
					{
						sbTarget.Append("Insert ");
					}
					else
					{
						sbTarget.Append("Add ");
					}
					break;
			}
		}
		public void CompileDescriptionSufix(StringBuilder sbTarget)
		{
			if(m_actTextAction == Action.Replace)
				return;

			sbTarget.Append(", ");
			// For example, AddEnd with offset 3 gives ", 3 letters from End", offset 1 gives ", 1
			// letter from End", and offset 0 gives ", to End".
			if(m_nOffset > 0)
			{
				sbTarget.Append(m_nOffset);
				sbTarget.Append(" letter");
				sbTarget.Append(m_nOffset > 1 ? "s" : string.Empty);
				sbTarget.Append(" from ");
			}
			else
			{
				sbTarget.Append("to ");
			}
			switch(m_actTextAction)
			{
				case Action.AddFront:
					sbTarget.Append("Front");
					break;
				case Action.AddEnd:
					sbTarget.Append("End");
					break;
			}
		}
		public bool IsAtStart(string strSource, int nInsLength)
		{
			// For Replace, no case sets the index, so MinValue stays and the result is true. For
			// AddEnd with offset 5 on "abc", 3-5 = -2 ≤ 0, which is also true, matching Process
			// clamping the insert to the front.
			int nIndex = int.MinValue;
			switch(m_actTextAction)
			{
				case Action.AddFront:
					nIndex = m_nOffset;
					break;
				case Action.AddEnd:
					nIndex = strSource.Length - m_nOffset;
					break;
			}
			return ( nIndex <= 0 );
		}
		public bool IsAtEnd(string strSource, int nInsLength)
		{
			// For Replace, MaxValue stays and the result is true. For AddFront with offset 2 and
			// an insert of 3 on "abcd", 5 ≥ 7 is false; offset 4 gives 7 ≥ 7, which is true.
			int nIndex = int.MaxValue;
			switch(m_actTextAction)
			{
				case Action.AddFront:
					nIndex = m_nOffset + nInsLength;
					break;
				case Action.AddEnd:
					nIndex = strSource.Length + nInsLength - m_nOffset;
					break;
			}
			return ( nIndex >= strSource.Length + nInsLength );
		}
		public string Process(string strSource, string strInsert)
		{
			string strResult = string.Empty;
			int nOffset				= m_nOffset;
			// The offset is clamped to [0, length]. For example, "abc" with "X" gives "aXbc" for
			// AddFront offset 1 and "abXc" for AddEnd offset 1. AddEnd offset 5 clamps to 3 and
			// gives "Xabc".
			nOffset	= Math.Min(nOffset, strSource.Length);
			nOffset	= Math.Max(nOffset, 0);

			switch(m_actTextAction)
			{
				case Action.AddFront:
					strResult	= strSource.Substring(0, nOffset) + strInsert + strSource.Substring(nOffset, strSource.Length - nOffset);
					break;
				case Action.AddEnd:
					strResult	= strSource.Substring(0, strSource.Length - nOffset) + strInsert + strSource.Substring(strSource.Length - nOffset, nOffset);
					break;
				case Action.Replace:
					strResult	= strInsert;
					break;
			}

			return strResult;
		}
		private void NotifyOwner()
		{
			if(m_rcOwner != null)
			{
				m_rcOwner.FireRuleChanged();
			}
		}

		public enum Action : int
		{
			AddFront		= 0,
			AddEnd			= 1,
			Replace			= 2,
		}
	}
}
