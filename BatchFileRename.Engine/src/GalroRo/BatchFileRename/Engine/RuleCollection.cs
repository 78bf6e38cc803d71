/*
 * Holds an ordered list of rename rules and runs them in sequence over a file name, with each
 * enabled rule receiving the previous rule's output, and then replaces characters that are invalid
 * in file names with '-'. Adding, inserting, removing or clearing rules attaches or detaches each
 * rule's owner and raises the matching notification with the affected index, or -1 for clears.
 * Most of these notifications also bump a change counter, which the owning RuleSet reads to report
 * unsaved changes and resets after saving or loading. Removing file-tag rules asks the owning
 * RuleSet to recompute which tags are in use.
 */
using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.Engine
{

	/// <summary>
	/// A collection of Rules that are maintained in order
	/// </summary>
	public class RuleCollection : IEnumerable<Rule_Base>
	{

		#region Events

		/// <summary>
		/// The int argument is the index of the affected rule; RulesClearing and RulesCleared pass
		/// -1.
		/// </summary>
		public delegate void ChangeEventHandler(object sender, int e);

		public event ChangeEventHandler RuleAdded { add { m_evntRuleAdded += value; } remove { m_evntRuleAdded -= value; } }
		public event ChangeEventHandler RuleRemoving { add { m_evntRuleRemoving += value; } remove { m_evntRuleRemoving -= value; } }
		public event ChangeEventHandler RuleRemoved { add { m_evntRuleRemoved += value; } remove { m_evntRuleRemoved -= value; } }
		public event ChangeEventHandler RuleChanged { add { m_evntRuleChanged += value; } remove { m_evntRuleChanged -= value; } }

		public event ChangeEventHandler RulesClearing { add { m_evntRulesClearing += value; } remove { m_evntRulesClearing -= value; } }
		public event ChangeEventHandler RulesCleared { add { m_evntRulesCleared += value; } remove { m_evntRulesCleared -= value; } }

		event ChangeEventHandler m_evntRuleAdded = null;
		event ChangeEventHandler m_evntRuleRemoving = null;
		event ChangeEventHandler m_evntRuleRemoved = null;
		event ChangeEventHandler m_evntRuleChanged = null;
		event ChangeEventHandler m_evntRulesClearing = null;
		event ChangeEventHandler m_evntRulesCleared = null;

		#endregion

		#region Data Members

		private List<Rule_Base> m_lstrbRules = new List<Rule_Base>();
		private RuleSet m_rsOwner = null;
		/// <summary>
		/// Incremented once per add, removal, rule change or clear; the "Removed" and "Cleared"
		/// notifications do not add to it, so a removal counts once.
		/// </summary>
		private int m_intChangeCount = 0;
		/// <summary>
		/// Built once in the constructor from the platform's invalid file name characters.
		/// </summary>
		private Regex m_rePostProcess = null;

		#endregion

		#region Constructor

		internal RuleCollection(RuleSet rsOwner)
		{
			m_rsOwner = rsOwner;
			MakePostRegex();
		} // constructor

		#endregion

		#region Properties

		public RuleSet Rules { get { return m_rsOwner; } set { m_rsOwner = value; } }
		public int Count { get { return m_lstrbRules.Count; } }
		public int ChangeCount { get { return m_intChangeCount; } }
		#endregion

		#region Methods

		public void Add(Rule_Base rbNew)
		{
			// The rule is attached to this collection before it enters the list, and RuleAdded
			// reports its index, which is the last one.
			rbNew.SetOwner(this);
			m_lstrbRules.Add(rbNew);
			OnRuleAdded(m_lstrbRules.Count - 1);
		} // method

		/// <summary>
		/// intPosition must lie between 0 and Count inclusive; List.Insert throws
		/// ArgumentOutOfRangeException otherwise.
		/// </summary>
		public void Insert(int intPosition, Rule_Base rbNew)
		{
			rbNew.SetOwner(this);
			m_lstrbRules.Insert(intPosition, rbNew);
			OnRuleAdded(intPosition);
		} // method

		/// <summary>
		/// RuleRemoving fires while the rule is still at intPosition, and RuleRemoved fires
		/// afterwards with the same index.
		/// </summary>
		public void RemoveAt(int intPosition)
		{
			// vars
			Rule_Base rbRemoved = m_lstrbRules[intPosition];

			// notification
			OnRuleRemoving(intPosition);

			// do the work
			rbRemoved.SetOwner(null);
			m_lstrbRules.RemoveAt(intPosition);

			// if we have an owning file set, let's 
			// update what tags are used
			if (rbRemoved is Rule_FileTagAdd)
			{
				// Runs after the rule is gone from the list, so the recomputed set of used tags no
				// longer includes it.
				m_rsOwner.TagUpdateUsed();
			};

			// notification
			OnRuleRemoved(intPosition);
		} // method

		public void Clear()
		{
			// vars
			Rule_Base rbRemoved;
			// j counts the file-tag rules so the used-tag recompute runs once, and only if at
			// least one such rule was present.
			int i, j = 0;

			// notification
			OnRulesClearing();

			// detach each rule, counting the file tag rules
			for (i = 0; i < m_lstrbRules.Count; i++)
			{
				rbRemoved = m_lstrbRules[i];
				rbRemoved.SetOwner(null);
				if (rbRemoved is Rule_FileTagAdd)
				{
					j++;
				}
			} // for

			// do the work
			m_lstrbRules.Clear();

			// if we have an owning file set, let's 
			// update what tags are used
			if (j > 0)
			{
				m_rsOwner.TagUpdateUsed();
			}

			// notification
			OnRulesCleared();
		} // method


		public Rule_Base this[int intIndex]
		{
			get { return m_lstrbRules[intIndex]; }
		} // indexer

		#endregion

		#region IEnumerator and IEnumerable Implementations
		public IEnumerator<Rule_Base> GetEnumerator() { return m_lstrbRules.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return m_lstrbRules.GetEnumerator(); }

		#endregion

		#region Events

		/// <summary>
		/// Handlers are only invoked when at least one is subscribed.
		/// </summary>
		protected void OnRuleAdded(int intPosition) { m_intChangeCount++; if (m_evntRuleAdded != null) m_evntRuleAdded(this, intPosition); }
		protected void OnRuleRemoving(int intPosition) { m_intChangeCount++; if (m_evntRuleRemoving != null) m_evntRuleRemoving(this, intPosition); }
		protected void OnRuleRemoved(int intPosition) { if (m_evntRuleRemoved != null) m_evntRuleRemoved(this, intPosition); }
		protected void OnRuleChanged(int intPosition) { m_intChangeCount++; if (m_evntRuleChanged != null) m_evntRuleChanged(this, intPosition); }
		protected void OnRulesClearing() { m_intChangeCount++; if (m_evntRulesClearing != null) m_evntRulesClearing(this, -1); }
		protected void OnRulesCleared() { if (m_evntRulesCleared != null) m_evntRulesCleared(this, -1); }
		

		#endregion

		#region Internal Methods

		/// <summary>
		/// Rules run in list order, and a disabled rule leaves the name unchanged. With no enabled
		/// rules, "a:b.txt" comes back as "a-b.txt" on a platform where ':' is invalid.
		/// </summary>
		internal string Execute(ExecutionContext fiFile, string strFileName)
		{
			// set up
			string strName = strFileName;

			// loop to array length
			for (int i = 0; i < m_lstrbRules.Count; i++)
			{
				// get the rule
				Rule_Base rbApply = m_lstrbRules[i];

				// if the rule is not enabled, skip it
				if (!rbApply.Enabled) { continue; }

				// run the rule
				strName = rbApply.ApplyRule(fiFile, strName);

			} // for

			// remove restricted characters
			strName = m_rePostProcess.Replace(strName, "-");

			// return
			return strName;
		} // method

		/// <summary>
		/// IndexOf yields -1 for a rule not in this list, and handlers then receive -1.
		/// </summary>
		internal void FireRuleChanged(Rule_Base rbRule) { OnRuleChanged(m_lstrbRules.IndexOf(rbRule)); }
		/// <summary>
		/// Resets every rule, whether enabled or not, and always returns false.
		/// </summary>
		internal bool ResetFileDependantState()
		{
			// loop to array length
			for (int i = 0; i < m_lstrbRules.Count; i++)
			{
				// get the rule
				m_lstrbRules[i].ResetFileDependantState();
			} // for

			return false;
		} // method

		internal void ResetChangeCount() { m_intChangeCount = 0; }

		#endregion
		
		#region Private Methods

		/// <summary>
		/// NUL is removed from the invalid set before the class is built. Each remaining character
		/// is escaped into one character class, so every single occurrence is replaced on its own:
		/// "x?y*" becomes "x-y-" where '?' and '*' are invalid.
		/// </summary>
		private void MakePostRegex()
		{
			// set up post process - remove invalid characters
			string strInvalid = new string(Path.GetInvalidFileNameChars()).Replace("\0", string.Empty);
			m_rePostProcess = new Regex("[" + Regex.Escape(strInvalid) + "]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		} // method
		#endregion
	} // class

} // namespace
