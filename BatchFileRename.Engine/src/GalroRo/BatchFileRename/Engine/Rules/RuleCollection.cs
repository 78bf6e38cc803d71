/*
 * Defines the serializable rule base class and three types built on it: a text-replace rule, a
 * numbering rule, and a multi-key comparer that orders files for numbering. ApplyRule splits a
 * name into base and extension, then sends the parts chosen by AppliesTo through the subclass's
 * ProcessString. Most setters notify the owning RuleCollection only when the value actually
 * differs. Caches that depend on a setting are dropped in that setter and rebuilt lazily on the
 * next ProcessString call. The numbering rule sorts the whole file list with MemberComparer, whose
 * properties must be resolved before comparing, and rebuilds its index map whenever the comparer's
 * Version moves.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	/// <summary>
	/// The XmlInclude list lets XmlSerializer read and write these derived rule types wherever a
	/// Rule_Base is declared.
	/// </summary>
	[XmlInclude(typeof(Rule_SplitName))]
	[XmlInclude(typeof(Rule_SpaceRemove))]
	[XmlInclude(typeof(Rule_NumbersAdd))]
	[XmlInclude(typeof(Rule_ChangeCase))]
	[XmlInclude(typeof(Rule_NumbersRemove))]
	[XmlInclude(typeof(Rule_PathNameAdd))]
	[XmlInclude(typeof(Rule_TextReplace))]
	[XmlInclude(typeof(Rule_NumbersReplace))]
	[XmlInclude(typeof(Rule_DateTimeReplace))]
	[XmlInclude(typeof(Rule_TextAdd))]
	[XmlInclude(typeof(Rule_TextRemove))]
	[XmlInclude(typeof(Rule_DateTimeAdd))]
	[XmlInclude(typeof(Rule_FileTagAdd))]
	[XmlInclude(typeof(Rule_SpaceAdd))]
	public class Rule_Base
	{
		#region Private variables

		/// <summary>
		/// Back reference to the owning collection. It is not serialized, so it stays null until
		/// SetOwner runs, and change notifications are silently dropped while it is null.
		/// </summary>
		private RuleCollection _rcOwner = null;
		private string _strName = string.Empty;
		private bool _bEnabled = true;
		private FileNamePart _apApplies = FileNamePart.Combined;

		/// <summary>
		/// Shared scratch buffer for MakeDescription and ApplyRule. Each of them clears it before
		/// appending.
		/// </summary>
		private StringBuilder _sbBuffer = new StringBuilder();

		#endregion

		#region Constructor(s)

		public Rule_Base() { }

		#endregion

		#region Properties

		[XmlIgnore]
		public RuleCollection Owner
		{
			get
			{
				return _rcOwner;
			}
		}
		public virtual string TypeName
		{
			get { return "Undefined"; }
		}

		public string Name
		{
			get
			{
				// An empty name is lazily replaced by a default built from TypeName, for example
				// "New Replace Text Rule" for the text-replace rule. That default is stored
				// without firing a change.
				if (string.IsNullOrEmpty(_strName))
				{
					_strName = @"New " + TypeName + @" Rule";
				}

				return _strName;
			}

			set
			{
				// Comparing first means that assigning the current value raises no change event.
				// The other setters follow the same pattern.
				if (!object.Equals(_strName, value))
				{
					_strName = value;
					FireRuleChanged();
				}
			}
		}
		public bool Enabled
		{
			get
			{
				return _bEnabled;
			}
			set
			{
				if (!object.Equals(_bEnabled, value))
				{
					_bEnabled = value;
					FireRuleChanged();
				}
			}
		}
		public FileNamePart AppliesTo
		{
			get
			{
				return _apApplies;
			}
			set
			{
				if (!object.Equals(_apApplies, value))
				{
					_apApplies = value;
					FireRuleChanged();
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Each processes name and extension separately in ApplyRule, while Combined hands the
		/// whole string to ProcessString at once.
		/// </summary>
		public enum FileNamePart { File_Name, Extension, Combined, Each }
		public enum TextAnchor { Front, End }

		public string MakeDescription()
		{
			_sbBuffer.Length = 0;
			CompileDescription(_sbBuffer);

			return _sbBuffer.ToString();
		}

		#endregion

		#region Overridable methods
		
		/// <summary>
		/// Creates a rule textual description
		/// </summary>
		/// <param name="sbTarget">
		/// String builde to append description to
		/// </param>
		protected virtual void CompileDescription(StringBuilder sbTarget) { }

		/// <summary>
		/// Invokes the rule
		/// </summary>
		/// <param name="strSource">
		/// Text to process
		/// </param>
		/// <returns>
		/// Text with the rule applied
		/// </returns>
		protected virtual string ProcessString(ExecutionContext fiFile, string strSource) { return string.Empty; }

		/// <summary>
		/// Forces a rule to 'reset' when a new file is passed to ProcessString
		/// </summary>
		protected internal virtual void ResetFileDependantState() { }

		#endregion
		#region Internal methods

		/// <summary>
		/// For Combined, or when the current item is not a file, the whole string goes to
		/// ProcessString. Otherwise the name is split at its last dot. For "photo.tar.gz",
		/// File_Name processes "photo.tar" and keeps "gz", Extension keeps "photo.tar" and
		/// processes "gz", and Each processes both parts separately.
		/// </summary>
		internal string ApplyRule(ExecutionContext fiFile, string strFileName)
		{
			if (_apApplies == FileNamePart.Combined || !fiFile.CurrentFile.Physical.IsFile())
			{
				return ProcessString(fiFile, strFileName);
			}

			_sbBuffer.Length = 0;

			string strName, strExt;

			BreakFileName(strFileName, out strName, out strExt);

			switch (_apApplies)
			{
				case FileNamePart.Extension:
					_sbBuffer.Append(strName);
					break;
				case FileNamePart.File_Name:
				case FileNamePart.Each:
					_sbBuffer.Append(ProcessString(fiFile, strName));
					break;
			}
			
			// The dot is only put back when a non-empty extension was found. So a name without a
			// dot, or one ending in a dot such as "a.", is rebuilt with no trailing dot.
			if (!string.IsNullOrEmpty(strExt))
			{
				_sbBuffer.Append('.');

				switch (_apApplies)
				{
					case FileNamePart.File_Name:
						_sbBuffer.Append(strExt);
						break;
					case FileNamePart.Extension:
					case FileNamePart.Each:
						_sbBuffer.Append(ProcessString(fiFile, strExt));
						break;
				}
			}

			return _sbBuffer.ToString();
		}

		#endregion

		#region Protected methods

		internal void SetOwner(RuleCollection rcOwner)
		{
			_rcOwner = rcOwner;
		}

		/// <summary>
		/// Notifies the parent collection that a rules has changed
		/// </summary>
		protected internal void FireRuleChanged()
		{
			if (_rcOwner != null)
			{
				_rcOwner.FireRuleChanged(this);
			}
		}

		/// <summary>
		/// Notifies the parent of the change
		/// </summary>
		protected internal void TagUpdateUsed()
		{
			// Forwards only when both the owner and its Rules object are set; otherwise the call
			// does nothing.
			if (_rcOwner != null)
			{
				if (_rcOwner.Rules != null)
				{
					_rcOwner.Rules.TagUpdateUsed();
				}
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Parses a file name and seperate the actual file name and the extension
		/// </summary>
		/// <param name="strFileName">
		/// File name to seperate
		/// </param>
		/// <param name="strName">
		/// The name part of the passed filename
		/// </param>
		/// <param name="strExt">
		/// The extension part of the passed filename
		/// </param>
		private void BreakFileName(string strFileName, out string strName, out string strExt)
		{
			// Splits at the last dot. So ".bashrc" gives an empty name and extension "bashrc", and
			// "a.b.c" gives "a.b" and "c".
			int nSplit = strFileName.LastIndexOf('.');

			if (nSplit == -1)
			{
				strName = strFileName;
				strExt = string.Empty;
			}
			else
			{
				strName = strFileName.Substring(0, nSplit);
				strExt = strFileName.Substring(nSplit + 1, strFileName.Length - nSplit - 1);
			}
		}

		#endregion
	}

	/// <summary>
	/// Replaces matches of SearchFor with ReplaceWith, using a regex built lazily from the search
	/// mode, case and whole-word settings. It defaults to the name part only.
	/// </summary>
	public class Rule_TextReplace : Rule_Base
	{
		#region Private variables

		private string _strSearchFor = string.Empty;
		private string _strReplaceWith = @"[#--#]";
		private bool _bMatchCase = false;
		private bool _bWholeWord = false;
		private SearchOptions _soOptions = SearchOptions.Normal;

		/// <summary>
		/// Cached pattern. Each search-related setter nulls it so that CheckReady rebuilds it on
		/// the next use.
		/// </summary>
		private System.Text.RegularExpressions.Regex _reExpand = null;
		/// <summary>
		/// Set when the built pattern fails to construct. While it is set, CheckReady does not
		/// retry and ProcessString returns its input unchanged; only the SearchFor setter clears
		/// it.
		/// </summary>
		private bool _bBadExpression = false;

		#endregion

		#region Constructor(s)

		public Rule_TextReplace()
			: base()
		{
			AppliesTo = FileNamePart.File_Name;
		}

		#endregion

		#region Overrides/Imeplementation

		public override string TypeName
		{
			get { return "Replace Text"; }
		}

		#endregion

		#region Properties

		public string SearchFor
		{
			get
			{
				return _strSearchFor;
			}
			set
			{
				if (!object.Equals(_strSearchFor, value))
				{
					_strSearchFor = value;
					_reExpand = null;
					_bBadExpression = false;
					FireRuleChanged();
				}
			}
		}
		public string ReplaceWith
		{
			get
			{
				return _strReplaceWith;
			}
			set
			{
				if (!object.Equals(_strReplaceWith, value))
				{
					_strReplaceWith = value;
					_reExpand = null;
					FireRuleChanged();
				}
			}
		}
		public bool MatchCase
		{
			get
			{
				return _bMatchCase;
			}
			set
			{
				if (!object.Equals(_bMatchCase, value))
				{
					_bMatchCase = value;
					_reExpand = null;
					FireRuleChanged();
				}
			}
		}
		public bool WholeWord
		{
			get
			{
				return _bWholeWord;
			}
			set
			{
				if (!object.Equals(_bWholeWord, value))
				{
					_bWholeWord = value;
					_reExpand = null;
					FireRuleChanged();
				}
			}
		}
		public SearchOptions SearchType
		{
			get
			{
				return _soOptions;
			}
			set
			{
				if (!object.Equals(_soOptions, value))
				{
					_soOptions = value;
					_reExpand = null;
					FireRuleChanged();
				}
			}
		}
		public enum SearchOptions { Normal, Wildcard, Regular_Expression }

		#endregion

		#region Remove_Base overrides

		protected override void CompileDescription(StringBuilder sbTarget)
		{
			sbTarget.Append(@"Replace ");
			
			if (_soOptions != SearchOptions.Normal)
			{
				sbTarget.Append(@" the ");
			}

			if (_soOptions != SearchOptions.Normal)
			{
				sbTarget.Append(_soOptions);
				sbTarget.Append(@" ");
			}

			sbTarget.Append("'");
			sbTarget.Append(_strSearchFor);
			sbTarget.Append(@"' ");

			sbTarget.Append(@" with '");
			sbTarget.Append(_strReplaceWith);
			sbTarget.Append("'");
		}
		protected override string ProcessString(ExecutionContext fiFile, string strSource)
		{
			string strResult = strSource;

			// An empty search string leaves the text unchanged and never builds a regex.
			if (_strSearchFor.Length > 0)
			{
				CheckReady();

				if (_reExpand != null)
				{
					// ReplaceWith is passed to Regex.Replace as a substitution pattern, so $ group
					// references in it are expanded from each match.
					strResult = _reExpand.Replace(strSource, _strReplaceWith);
				}
			}

			return strResult;
		}

		#endregion

		#region Private methods

		private void CheckReady()
		{
			if (!_bBadExpression && _reExpand == null)
			{
				StringBuilder sbExpress = new StringBuilder();
				// Compiled and culture-invariant. IgnoreCase is added just below unless MatchCase
				// is set.
				System.Text.RegularExpressions.RegexOptions ropOptions = System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline;

				if (!_bMatchCase)
				{
					ropOptions |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
				}

				// WholeWord wraps the whole pattern in a non-capturing group between word
				// boundaries, so every alternative in a regular-expression search stays inside the
				// boundaries.
				if (_bWholeWord)
				{
					sbExpress.Append(@"\b(?:");
				}

				// Normal text is escaped so it matches literally, Wildcard text is converted by
				// the shared helper, and Regular_Expression text is used as written.
				switch (_soOptions)
				{
					case SearchOptions.Normal:
						sbExpress.Append(GalroRo.Interior.Text.StringExtensions.EscapeRegex(_strSearchFor));
						break;
					case SearchOptions.Regular_Expression:
						sbExpress.Append(_strSearchFor);
						break;
					case SearchOptions.Wildcard:
						sbExpress.Append(GalroRo.Interior.Text.StringExtensions.WildCardToRegexString(_strSearchFor));
						break;
				}
				
				if (_bWholeWord)
				{
					sbExpress.Append(@")\b");
				}

				try
				{
					_reExpand = new System.Text.RegularExpressions.Regex(sbExpress.ToString(), ropOptions);
				}
				catch
				{
					// Any construction failure, such as a malformed user expression, is
					// remembered, and the rule then passes text through unchanged.
					_bBadExpression = true;
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Inserts a sequence number into each name. Files are numbered by their position in the whole
	/// list after sorting with Sorter, not by their list order.
	/// </summary>
	public class Rule_NumbersAdd : Rule_Base
	{
		#region Private variables

		private MemberComparer<RenameFile> _prpSorter = null;
		private int _intStart = 1;
		private int _intStep = 1;
		private int _intPadding = 1;
		private string _strTextPadding = " - ";
		private AddTextAction _apPosition = null;

		/// <summary>
		/// Maps a file's Index to its position in the sorted list. It is rebuilt when null or when
		/// _intSorterVersion no longer matches the comparer's Version.
		/// </summary>
		private int[] _aintIndexMap = null;
		private int _intSorterVersion = -1;
		private StringBuilder _sbBuffer = new StringBuilder();
		private string _strFormat = null;

		#endregion

		#region Constructor(s)

		public Rule_NumbersAdd()
			: base()
		{
			AppliesTo = FileNamePart.File_Name;
		}

		#endregion

		#region Super overrides

		public override string TypeName
		{
			get { return "Add Numbers"; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reading this creates the default comparer if needed and resolves its property names
		/// against the file sort members, so callers receive a comparer ready to use.
		/// </summary>
		public MemberComparer<RenameFile> Sorter
		{
			get
			{
				EnsureSorter();

				_prpSorter.Resolve(FileSet.RenameFileSortMembers);

				return _prpSorter;
			}
			set
			{
				_prpSorter = value;
			}
		}
		public int Start
		{
			get
			{
				return _intStart;
			}
			set
			{
				if (!object.Equals(_intStart, value))
				{
					_intStart = value;
					FireRuleChanged();
				}
			}
		}
		public int Step
		{
			get
			{
				return _intStep;
			}
			set
			{
				if (!object.Equals(_intStep, value))
				{
					_intStep = value;
					FireRuleChanged();
				}
			}
		}
		public int ZeroPadding
		{
			get
			{
				return _intPadding;
			}
			set
			{
				if (!object.Equals(_intPadding, value))
				{
					_intPadding = value;

					_strFormat = null;

					FireRuleChanged();
				}
			}
		}
		public string TextPadding
		{
			get
			{
				return _strTextPadding;
			}
			set
			{
				if (!object.Equals(_strTextPadding, value))
				{
					_strTextPadding = value;
					FireRuleChanged();
				}
			}
		}
		public AddTextAction Position
		{
			get
			{
				EnsureTextAction();

				return _apPosition;
			}
			set
			{
				_apPosition = value;
				_apPosition.Owner = this;
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Fires a rule change when the comparer has been edited since the index map was last
		/// built, which lets callers refresh names after a reorder.
		/// </summary>
		public void CheckSortChanged()
		{
			if (_intSorterVersion != _prpSorter.Version)
			{
				FireRuleChanged();
			}
		}

		#endregion

		#region Overrides/implementations of base

		protected override void CompileDescription(StringBuilder sbTarget)
		{
			EnsureSorter();
			_prpSorter.Resolve(FileSet.RenameFileSortMembers);

			EnsureTextAction();
			
			_apPosition.CompileDescriptionPrefix(sbTarget);

			sbTarget.Append(@"number starting ");
			sbTarget.Append(_intStart);
			sbTarget.Append(@" stepping ");
			sbTarget.Append(_intStep);
			sbTarget.Append(@" sorted by ");
			sbTarget.Append(_prpSorter.ToString());
			_apPosition.CompileDescriptionSufix(sbTarget);
		}
		protected override string ProcessString(ExecutionContext fiFile, string strSource)
		{
			EnsureSorter();
			EnsureTextAction();

			CheckReady(fiFile);

			// Example: Start 10, Step 5 and a file sorted third (map value 2) gives 10 + 5 * 2 =
			// 20.
			int nNumber = _intStart + _intStep * _aintIndexMap[fiFile.Index];

			_sbBuffer.Length = 0;
			_sbBuffer.AppendFormat(_strFormat, nNumber);

			// Only the add-front and add-end actions get TextPadding. It goes before the number
			// unless the action reports the insertion is at the start of the text, and after it
			// unless the action reports it is at the end.
			switch (_apPosition.TextAction)
			{
				case AddTextAction.Action.AddFront:
				case AddTextAction.Action.AddEnd:
					if (!_apPosition.IsAtStart(strSource, _sbBuffer.Length))
					{
						_sbBuffer.Insert(0, _strTextPadding);
					}
					if (!_apPosition.IsAtEnd(strSource, _sbBuffer.Length))
					{
						_sbBuffer.Append(_strTextPadding);
					}
					break;
			}

			return _apPosition.Process(strSource, _sbBuffer.ToString());
		}
		/// <summary>
		/// Dropping the map forces CheckReady to re-sort the file list when the next file is
		/// processed.
		/// </summary>
		protected internal override void ResetFileDependantState()
		{
			_aintIndexMap = null;
			_intSorterVersion = -1;
		}

		#endregion

		#region Private methods

		private void CheckReady(ExecutionContext fiFile)
		{
			// The format string is built once and cached until a ZeroPadding change nulls it.
			if (_strFormat == null)
			{
				_sbBuffer.Length = 0;
				_sbBuffer.Append(@"{0");

				// The format gets ZeroPadding + 1 zeros. A value of 1 yields "{0:00}" and turns 5
				// into "05"; a value of 0 or less gives plain "{0}".
				if (_intPadding > 0)
				{
					_sbBuffer.Append(":");
					_sbBuffer.Append('0', _intPadding + 1);
				}

				_sbBuffer.Append(@"}");

				_strFormat = _sbBuffer.ToString();
			}

			// The whole list is copied and sorted once per comparer version, and each file's Index
			// then looks up its sorted position. If the sorted order is file 2, file 0, file 1,
			// the map becomes [1, 2, 0].
			if (_aintIndexMap == null || _intSorterVersion != _prpSorter.Version)
			{
				RenameFile[] rfFiles = fiFile.FileList.GetFileArray();
				int i = 0;

				// Properties must be resolved before Array.Sort runs, because Compare reads each
				// resolved Property directly.
				_prpSorter.Resolve(FileSet.RenameFileSortMembers);

				Array.Sort(rfFiles, _prpSorter);

				_aintIndexMap = new int[rfFiles.Length];

				while (i < rfFiles.Length)
				{
					_aintIndexMap[rfFiles[i].Index] = i;
					i++;
				}

				_intSorterVersion = _prpSorter.Version;
			}
		}
		private void EnsureSorter()
		{
			// The default order is by current name, with ties broken by last-modified time, both
			// ascending.
			if (_prpSorter == null)
			{
				_prpSorter = new MemberComparer<RenameFile>();
				_prpSorter.Add(@"CurrentName", MemberComparer<RenameFile>.Direction.Ascending);
				_prpSorter.Add(@"Physical.LastModified", MemberComparer<RenameFile>.Direction.Ascending);
			}
		}
		private void EnsureTextAction()
		{
			if (_apPosition == null)
			{
				_apPosition = new AddTextAction { Owner = this };
			}
		}

		#endregion
	}

	/// <summary>
	/// Defines an ordered set MemberList properties that a comparer should use to sort objects
	/// </summary>
	/// <typeparam name="T">Base object that the comparer will evaluate</typeparam>
	public class MemberComparer<T> : IComparer<T>, IXmlSerializable
	{
		#region Private variables

		/// <summary>
		/// Ordered tie-break keys. The first key decides, and later keys only break ties.
		/// </summary>
		private List<PropertyCompare> _lstProperties = new List<PropertyCompare>();
		/// <summary>
		/// At most this many keys are kept. Trim removes extras from the end of the list.
		/// </summary>
		private int _intSizeLimit = 3;
		/// <summary>
		/// Every edit bumps this, so dependants such as the numbering rule's index map can tell
		/// that the order has changed.
		/// </summary>
		private int _intVersion = 0;

		#endregion

		#region Properties

		public int Count
		{
			get
			{
				return _lstProperties.Count;
			}
		}
		public int Version
		{
			get
			{
				return _intVersion;
			}
		}
		public PropertyCompare this[int intIndex]
		{
			get
			{
				return _lstProperties[intIndex];
			}
		}

		#endregion

		#region Public stuff

		/// <summary>
		/// Moves a property to the front as the primary key and toggles its direction. A new
		/// property, or one that was Descending, becomes Ascending; one that was Ascending becomes
		/// Descending.
		/// </summary>
		public void PushTop(string propName)
		{
			Direction dirExisting = RemoveExisting(propName);
			Direction dirUse = dirExisting == Direction.Descending ? Direction.Ascending : Direction.Descending;

			_lstProperties.Insert(0, new PropertyCompare(propName, dirUse));

			Trim();

			_intVersion++;
		}
		/// <summary>
		/// Any entry with the same name is removed first, so each property appears at most once.
		/// The new entry then goes last, and Trim drops from the end, so adding a fourth distinct
		/// key to three leaves the original three.
		/// </summary>
		public void Add(string propName, Direction dirDirection)
		{
			RemoveExisting(propName);

			_lstProperties.Add(new PropertyCompare(propName, dirDirection));

			Trim();

			_intVersion++;
		}
		public void Insert(int intIndex, string propName, Direction dirDirection)
		{
			RemoveExisting(propName);

			_lstProperties.Insert(intIndex, new PropertyCompare(propName, dirDirection));

			Trim();

			_intVersion++;
		}
		/// <summary>
		/// Version moves even when the name was not present.
		/// </summary>
		public void Remove(string propName)
		{
			RemoveExisting(propName);

			_intVersion++;
		}
		public void Clear()
		{
			_lstProperties.Clear();

			_intVersion++;
		}
		/// <summary>
		/// Looks up each key's Property by name in the member list. This must run before Compare or
		/// ToString, which use Property directly.
		/// </summary>
		public void Resolve(MemberList<T> mlSource)
		{
			for (int i = 0; i < _lstProperties.Count; i++)
			{
				PropertyCompare pc = _lstProperties[i];

				pc._Resolve(mlSource);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Returns the removed entry's direction, or Descending when the name is absent, which
		/// PushTop turns into Ascending for a new key.
		/// </summary>
		private Direction RemoveExisting(string propName)
		{
			Direction dirResult = Direction.Descending;
			int nPos = _lstProperties.FindIndex(
				delegate(PropertyCompare ent)
				{
					return ent.Name.CompareTo(propName) == 0;
				});

			if (nPos != -1)
			{
				dirResult = _lstProperties[nPos].Direction;
				_lstProperties.RemoveAt(nPos);
			}

			return dirResult;
		}
		private void Trim()
		{
			if (_intSizeLimit > 0)
			{
				while (_lstProperties.Count > _intSizeLimit)
				{
					_lstProperties.RemoveAt(_lstProperties.Count - 1);
				}
			}
		}

		#endregion

		#region IComparer members

		/// <summary>
		/// Walks the keys in order and stops at the first non-zero comparison, negating it for
		/// Descending keys. With no keys, every pair compares equal.
		/// </summary>
		public int Compare(T x, T y)
		{
			int nResult = 0;
			int nIndex = 0;

			while(nResult == 0 && nIndex < _lstProperties.Count)
			{
				PropertyCompare pc = _lstProperties[nIndex];
				IComparable ioX = pc.Property.GetValue(x);
				IComparable ioY = pc.Property.GetValue(y);

				nResult = ioX.CompareTo(ioY);

				if (pc.Direction == Direction.Descending)
				{
					nResult *= -1;
				}

				nIndex++;
			}

			return nResult;
		}

		#endregion

		#region Super overrides

		public override string ToString()
		{
			StringBuilder sbBuild = new StringBuilder();
			int i = 0;

			while (i < _lstProperties.Count)
			{
				PropertyCompare pc = _lstProperties[i];

				if (i > 0)
				{
					sbBuild.Append(@", ");
				}

				// Lists each key's description separated by commas, without showing its direction.
				sbBuild.Append(pc.Property.Description);
				i++;
			}

			return sbBuild.ToString();
		}

		#endregion

		#region Public classes

		public enum Direction { Ascending, Descending }

		/// <summary>
		/// Instance of a 'tie-breaking' comparison, as defined by a MemberList property and a direction
		/// </summary>
		public class PropertyCompare
		{
			private string _strName;
			private Direction _dirDirection;
			private MemberList<T>.Property _propProperty = null;

			internal PropertyCompare(string propName, Direction dirDirection)
			{
				_strName = propName;
				_dirDirection = dirDirection;
			}

			/// <summary>
			/// Name of the property
			/// </summary>
			public string Name
			{
				get
				{
					return _strName;
				}
			}
			/// <summary>
			/// gets the MemberList property object
			/// </summary>
			public MemberList<T>.Property Property
			{
				get
				{
					return _propProperty;
				}
			}
			/// <summary>
			/// Sorted direction
			/// </summary>
			public Direction Direction
			{
				get
				{
					return _dirDirection;
				}
			}

			/// <summary>
			/// The lookup happens only the first time. An unknown name throws
			/// IndexOutOfRangeException, so a bad name read from XML surfaces on the first Resolve.
			/// </summary>
			internal void _Resolve(MemberList<T> mlSource)
			{
				if (_propProperty == null)
				{
					_propProperty = mlSource[_strName];
				}

				if (_propProperty == null)
				{
					throw new IndexOutOfRangeException(string.Concat(@"Property '", _strName, @"' cannot be resolved."));
				}
			}
		}

		#endregion

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Skips forward to the Comparers element and appends one unresolved entry per Comparer
		/// element, taken from its Name and Direction attributes. It then reads past the closing
		/// tag. Entries are added after any already in the list.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			while (reader.LocalName != "Comparers" && !reader.EOF) reader.Read();

			if (reader.LocalName == "Comparers")
			{
				reader.Read();

				while (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "Comparer")
				{
					string strName = reader["Name"];
					// Enum.Parse throws if the Direction attribute is missing or is not a known
					// name.
					MemberComparer<T>.Direction dirDirection = (MemberComparer<T>.Direction)Enum.Parse(typeof(MemberComparer<T>.Direction), reader["Direction"]);
					PropertyCompare pc = new PropertyCompare(strName, dirDirection);

					_lstProperties.Add(pc);

					reader.Read();
				}

				while ((reader.LocalName == "Comparers" || reader.NodeType != XmlNodeType.EndElement) && !reader.EOF) reader.Read();
				// Steps past the closing Comparers tag so the outer serializer continues at the
				// following node.
				reader.Read();
				reader.MoveToContent();
			}
		}
		/// <summary>
		/// Writes a Comparers element with one empty Comparer element per key carrying Name and
		/// Direction attributes, the shape ReadXml expects.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Comparers");

			foreach (PropertyCompare pc in _lstProperties)
			{
				writer.WriteStartElement("Comparer");
				writer.WriteAttributeString("Name", pc.Name);
				writer.WriteAttributeString("Direction", Enum.GetName(typeof(Direction), pc.Direction));
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		#endregion
	}
}
