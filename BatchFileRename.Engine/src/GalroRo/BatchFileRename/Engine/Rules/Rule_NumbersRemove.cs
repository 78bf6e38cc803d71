/*
 * Removes digit runs from a name: a leading run, a trailing run and, as chosen, the runs in
 * between, which are either deleted or collapsed to a replacement string. Three regexes are built
 * together on first use and discarded together when IncludeNonChars changes. That flag decides
 * whether non-word characters around the digits are removed with them. ProcessString applies
 * front, then end, then centre, so the centre pattern sees text already trimmed at both ends.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	public class Rule_NumbersRemove : Rule_Base
	{
		#region Private variables

		private bool _bFront = true;
		private bool _bEnd = true;
		private RemoveCentre _rmCentre = RemoveCentre.Leave;
		/// <summary>
		/// Replacement for each centre run in Collapse mode. An empty value drops centre runs just
		/// as Remove does.
		/// </summary>
		private string _strCollapse = @" ";
		private bool _bNonChar = true;

		private Regex _feFront = null;
		private Regex _feCentre = null;
		private Regex _feEnd = null;

		#endregion

		#region Constructor

		public Rule_NumbersRemove()
			: base()
		{
			AppliesTo = FileNamePart.File_Name;
		}

		#endregion

		#region Overrides/Implementations of Base

		public override string TypeName
		{
			get { return "Remove Numbers"; }
		}

		#endregion

		#region Properties

		public bool RemoveFront
		{
			get
			{
				return _bFront;
			}
			set
			{
				if (!object.Equals(_bFront, value))
				{
					_bFront = value;
					FireRuleChanged();
				}
			}
		}
		public bool RemoveEnd
		{
			get
			{
				return _bEnd;
			}
			set
			{
				if (!object.Equals(_bEnd, value))
				{
					_bEnd = value;
					FireRuleChanged();
				}
			}
		}
		public RemoveCentre CentreAction
		{
			get
			{
				return _rmCentre;
			}
			set
			{
				if (!object.Equals(_rmCentre, value))
				{
					_rmCentre = value;
					FireRuleChanged();
				}
			}
		}
		public string CentreCollapseTo
		{
			get
			{
				return _strCollapse;
			}
			set
			{
				if (!object.Equals(_strCollapse, value))
				{
					_strCollapse = value;
					FireRuleChanged();
				}
			}
		}
		public bool IncludeNonChars
		{
			get
			{
				return _bNonChar;
			}
			set
			{
				if (!object.Equals(_bNonChar, value))
				{
					_bNonChar = value;
					// The regexes depend on this flag, so they are discarded and rebuilt on the
					// next call.
					ResetState();
					FireRuleChanged();
				}
			}
		}
		
		public enum RemoveCentre { Remove, Collapse, Leave }

		#endregion

		#region Overrides/Implementations of base

		/// <summary>
		/// Names the parts in front, center, end order joined by commas, then appends the collapse
		/// clause after " and " when any part was named.
		/// </summary>
		protected override void CompileDescription(StringBuilder sbTarget)
		{
			bool bApplyCentre = _rmCentre == RemoveCentre.Remove;
			int nParts = 0;

			if (_bFront || _bEnd || bApplyCentre)
			{
				sbTarget.Append(@"Remove numbers from the ");

				if (_bFront)
				{
					sbTarget.Append(@"front");
					nParts++;
				}

				if (bApplyCentre)
				{
					sbTarget.Append(nParts > 0 ? @", " : string.Empty);
					sbTarget.Append(@"center");
					nParts++;
				}

				if (_bEnd)
				{
					sbTarget.Append(nParts > 0 ? @", " : string.Empty);
					sbTarget.Append(@"end");
					nParts++;
				}
			}

			if (_rmCentre == RemoveCentre.Collapse)
			{
				if (nParts > 0)
				{
					sbTarget.Append(@" and ");
				}

				sbTarget.Append(@"colapse numbers to ");

				if (string.IsNullOrEmpty(_strCollapse))
				{
					sbTarget.Append(@"nothing");
				}
				else
				{
					sbTarget.Append(@"'");
					sbTarget.Append(_strCollapse);
					sbTarget.Append(@"'");
				}
			}
		}
		protected override string ProcessString(ExecutionContext fiFile, string strSource)
		{
			string strResult = strSource;

			CheckReady();

			if (_bFront)
			{
				// Example with IncludeNonChars on: "01 - Song (2)" loses "01 - " at the front and
				// " (2)" at the end, leaving "Song". With it off, only the leading "01" goes,
				// because the name ends in a bracket.
				strResult = _feFront.Replace(strResult, string.Empty);
			}

			if (_bEnd)
			{
				strResult = _feEnd.Replace(strResult, string.Empty);
			}

			switch (_rmCentre)
			{
				case RemoveCentre.Collapse:
					// With IncludeNonChars on, "Song 12 Live" collapses " 12 " to the default
					// single space, giving "Song Live".
					strResult = _feCentre.Replace(strResult, _strCollapse);
					break;
				case RemoveCentre.Remove:
					strResult = _feCentre.Replace(strResult, string.Empty);
					break;
				case RemoveCentre.Leave:
					break;
			}

			return strResult;
		}

		#endregion

		#region Private methods

		private void CheckReady()
		{
			// All three patterns are created together, so testing one of them is enough;
			// ResetState clears all three.
			if (_feCentre == null)
			{
				// With the flag on, the surrounding non-word characters, such as spaces, dashes
				// and brackets, become part of each match.
				string strInclude = _bNonChar ? @"\W*\d+\W*" : @"\d+";

				_feFront = new Regex(@"^" + strInclude, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
				// The lookarounds and the atomic group stop a centre match touching any part of a run
				// at the very start or very end of the text, so those runs are left to the front and end options.
				_feCentre = new Regex(@"(?<!^" + (_bNonChar ? @"\W*\d*" : @"\d*") + @")(?>" + strInclude + @")(?!$)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
				_feEnd = new Regex(strInclude + @"$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
			}
		}

		private void ResetState()
		{
			_feFront = null;
			_feCentre = null;
			_feEnd = null;
		}
		#endregion
	}
}
