/*
 * Owns one RuleCollection and serialises the whole set to and from XML. It keeps the path it was
 * loaded from or saved to, so Save can rewrite that path and Name can display it. To rename a
 * file, ApplyRules turns back ticks and acute accents in the physical name into apostrophes, then
 * lets the collection run its enabled rules and replace invalid characters. When the set belongs
 * to a FileSet, UpdateUsedTags collects the tags referenced by file-tag rules and syncs them into
 * the FileSet's selected tags, raising TagsLoad when tags are added; the Tag* methods route that
 * recompute through a HoldState.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using GalroRo.Interior.Events;
using GalroRo.Interior.IO.FileTags;
using GalroRo.BatchFileRename.Engine.Rules;

namespace GalroRo.BatchFileRename.Engine
{

	/// <summary>
	/// A set of Rules used by this application
	/// </summary>
	[XmlRoot("Rule_Set")]
	public class RuleSet
	{

		#region Events
		public event EventHandler TagsLoad { add { m_evntTagsLoad += value; } remove { m_evntTagsLoad -= value; } }
		event EventHandler m_evntTagsLoad = null;

		#endregion

		#region Data Members

		private FileSet m_fsOwner = null;
		private string m_strFileName = String.Empty;
		private RuleCollection m_rcRules = null;

		/// <summary>
		/// Consulted by TagUpdateUsed and TagUpdateRelease to decide whether UpdateUsedTags runs
		/// now.
		/// </summary>
		private HoldState _hsTagUpdate = new HoldState();
		private Regex m_rePreProcess = null;

		#endregion

		#region Constructor

		public RuleSet()
		{
			m_rcRules = new RuleCollection(this);
			MakePreRegex();
		} // constructor

		#endregion

		#region Properties

		[XmlIgnore()]
		public FileSet FileSet { get { return m_fsOwner; } internal set { m_fsOwner = value; } }
		public string Name { get { 
			// With no file name the set is called "New Rule Set"; otherwise the name is the file
			// name without folder or extension, so "rules\Photos.xml" gives "Photos".
			return (String.IsNullOrEmpty(m_strFileName) ? "New Rule Set" : Path.GetFileNameWithoutExtension(m_strFileName)); 
		} }
		public string FileName { get { return m_strFileName; } }
		public RuleCollection Rules { get { return m_rcRules; } }

		#endregion

		#region Methods

		public bool HasChanged() { return m_rcRules.ChangeCount > 0; }
		/// <summary>
		/// False for a set that has never been saved or loaded, because the empty path names no
		/// existing file.
		/// </summary>
		public bool CanAutoSave() { return File.Exists(m_strFileName); }
		/// <summary>
		/// Rewrites the current path and clears the change count.
		/// </summary>
		public void Save() { RuleSet.ToFile(m_strFileName, this); m_rcRules.ResetChangeCount(); }
		/// <summary>
		/// Also adopts strFileName as the set's path, so later Save calls and Name use it.
		/// </summary>
		public void Save(string strFileName) { RuleSet.ToFile(strFileName, this); m_strFileName = strFileName; m_rcRules.ResetChangeCount(); }
		/// <summary>
		/// Writes a copy only; the path and the change count stay as they were, so HasChanged is
		/// unaffected.
		/// </summary>
		public void SaveAs(string strFileName) { RuleSet.ToFile(strFileName, this); }

		public static RuleSet FromFile(string strFileName)
		{
			RuleSet rcLoad = null;
			XmlSerializer xsLoad = null;
			System.Xml.XmlTextReader xrLoad = null;

			try
			{
				// set up serializer
				xsLoad = new XmlSerializer(typeof(RuleSet));
				xrLoad = new System.Xml.XmlTextReader(strFileName);
				// A null resolver means external resources referenced by the document are not
				// fetched while it is read.
				xrLoad.XmlResolver = null;
				// The handlers for unknown attributes, elements, nodes and unreferenced objects
				// are empty, so unrecognised content is skipped without error.
				xsLoad.UnknownAttribute += new XmlAttributeEventHandler(xsLoad_UnknownAttribute);
				xsLoad.UnknownElement += new XmlElementEventHandler(xsLoad_UnknownElement);
				xsLoad.UnknownNode += new XmlNodeEventHandler(xsLoad_UnknownNode);
				xsLoad.UnreferencedObject += new UnreferencedObjectEventHandler(xsLoad_UnreferencedObject);
				rcLoad = (RuleSet)xsLoad.Deserialize(xrLoad);
				// The path and a zero change count are set after deserialising, so the loaded set
				// reports its file and no unsaved changes.
				rcLoad.m_strFileName = strFileName;
				rcLoad.m_rcRules.ResetChangeCount();
			}
			finally
			{
				// close reader
				if (xrLoad != null)
				{
					// The reader is closed even when deserialising throws; the exception still
					// propagates to the caller.
					xrLoad.Close();
					xrLoad = null;
				}
			} // try

			// return
			return rcLoad;
		}

		public static RuleSet FromXML(string strXML)
		{
			RuleSet rcLoad = null;
			XmlSerializer xsLoad = null;

			using (System.IO.StringReader srXML = new System.IO.StringReader(strXML))
			using (System.Xml.XmlTextReader xrSource = new System.Xml.XmlTextReader(srXML))
			{
				xrSource.XmlResolver = null;
				xsLoad = new XmlSerializer(typeof(RuleSet));
				xsLoad.UnknownAttribute += new XmlAttributeEventHandler(xsLoad_UnknownAttribute);
				xsLoad.UnknownElement += new XmlElementEventHandler(xsLoad_UnknownElement);
				xsLoad.UnknownNode += new XmlNodeEventHandler(xsLoad_UnknownNode);
				xsLoad.UnreferencedObject += new UnreferencedObjectEventHandler(xsLoad_UnreferencedObject);
				rcLoad = (RuleSet)xsLoad.Deserialize(xrSource);
				// A set parsed from a string has no path, so Name shows the default and
				// CanAutoSave is false.
				rcLoad.m_strFileName = String.Empty;
				rcLoad.m_rcRules.ResetChangeCount();
			} // using

			// return
			return rcLoad;
		}

		public static void ToFile(string strFileName, RuleSet rcSave)
		{
			XmlSerializer xsSave = null;
			System.Xml.XmlTextWriter xrSave = null;

			try
			{
				// set up serializer
				xsSave = new XmlSerializer(typeof(RuleSet));
				// The file is written in the system default encoding with indented elements, and
				// the finally block closes it even when Serialize fails.
				xrSave = new System.Xml.XmlTextWriter(strFileName, Encoding.Default);
				xrSave.Formatting = System.Xml.Formatting.Indented;
				xsSave.Serialize(xrSave, rcSave);
			}
			finally
			{
				if (xrSave != null)
				{
					xrSave.Close();
					xrSave = null;
				}
			}
		}

		#endregion

		#region Events

		protected void OnTagsLoad() { if (m_evntTagsLoad != null) m_evntTagsLoad(this, EventArgs.Empty); }

		#endregion

		#region Internal Methods

		internal string ApplyRules(ExecutionContext fiFile)
		{
			string strName = fiFile.CurrentFile.Physical.FileName;
			// Runs before the rules, so "Rock`n Roll.mp3" reaches the first rule as "Rock'n
			// Roll.mp3".
			strName = m_rePreProcess.Replace(strName, "'");
			strName = m_rcRules.Execute(fiFile, strName);
			return strName; 
		} // method

		internal void ResetRulesState() 
		{ 
			m_rcRules.ResetFileDependantState(); 
		} // method

		internal void TagUpdateHold() { _hsTagUpdate.Hold(); }
		/// <summary>
		/// Recomputes only when the HoldState's EventTest returns true, and without the silent
		/// flag, so TagsLoad may fire.
		/// </summary>
		internal void TagUpdateUsed() { if (_hsTagUpdate.EventTest()) { UpdateUsedTags(false); } }
		/// <summary>
		/// Recomputes when Release reports true.
		/// </summary>
		internal void TagUpdateRelease() { if (_hsTagUpdate.Release()) { UpdateUsedTags(false); } }

		internal void UpdateUsedTags(bool bSilent)
		{
			// exit condition
			if (m_fsOwner == null) return;

			// vars
			TagDescriptorCollection tdcUsed = new TagDescriptorCollection();
			int i;

			// if we have an owning file set, let's 
			// update what tags are used
			for (i = 0; i < m_rcRules.Count; i++)
			{
				Rule_FileTagAdd ft = m_rcRules[i] as Rule_FileTagAdd;
				if (ft != null)
				{
					if (ft.Tag != null)
					{
						// The descriptor is looked up in the FileSet's available tags by the
						// rule's tag, and rules with no tag are skipped.
						tdcUsed.Add(m_fsOwner.TagsAvailable[ft.Tag]);
					}
				}
			}

			// sync the collections, raising an event if rules
			// have been added to the set to be synced from
			int intRemoved, intAdded;
			// TagsLoad fires only when SyncFrom reports a change and at least one tag was added
			// and bSilent is false; a sync that only removes tags raises nothing.
			if (m_fsOwner.TagsSelected.SyncFrom(tdcUsed, out intAdded, out intRemoved))
			{
				if (intAdded > 0 && !bSilent) OnTagsLoad();
			} // if

		} // method
		#endregion

		#region Private Methods

		private void MakePreRegex()
		{
			// set up a regex to replace any back tick or grave (` or ´ desired) with a simple, legitimate quote - apostrophe (')
			m_rePreProcess = new Regex(@"[`´]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		} // method

		/// <summary>
		/// File Load Event Handlers
		/// </summary>
		private static void xsLoad_UnreferencedObject(object sender, UnreferencedObjectEventArgs e) { }
		/// <summary>
		/// Each handler is empty, so the event is acknowledged and loading carries on.
		/// </summary>
		private static void xsLoad_UnknownNode(object sender, XmlNodeEventArgs e) { }
		private static void xsLoad_UnknownElement(object sender, XmlElementEventArgs e) { }
		private static void xsLoad_UnknownAttribute(object sender, XmlAttributeEventArgs e) { }


		#endregion
	} // class

} // namespace
