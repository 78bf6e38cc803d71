using System;
using System.IO;
using System.Xml;

namespace GalroRo.Interior.Settings
{
	/// <summary>
	/// The root of a settings tree kept in a .settings file (XML: nested &lt;Setting Name=""
	/// Value=""/&gt; elements under &lt;Settings&gt;). Import files use the same format.
	/// </summary>
	public class SettingStore : Setting
	{
		private const string ROOT = "Settings";
		private const string NODE = "Setting";
		private const string NAME = "Name";
		private const string VALUE = "Value";

		private readonly string m_strFile;

		/// <summary>
		/// Opens the store of the given file, loading it when it exists.
		/// </summary>
		public SettingStore(string strFile)
		{
			m_strFile = strFile;

			if (File.Exists(m_strFile))
				Load(m_strFile, true);
		}

		/// <summary>
		/// Reads every file in strDirectory matching strPattern into the store. With bOverwrite
		/// imported values replace the values held, otherwise they only fill values that are
		/// missing. bTopDirectoryOnly leaves sub-directories out of the search.
		/// </summary>
		public void Import(string strDirectory, string strPattern, bool bOverwrite, bool bTopDirectoryOnly)
		{
			string[] astrFiles = Directory.GetFiles(strDirectory, strPattern, bTopDirectoryOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories);

			// Sorted so that the result does not depend on the file system's order
			Array.Sort(astrFiles, StringComparer.OrdinalIgnoreCase);
			foreach (string strFile in astrFiles)
				Load(strFile, bOverwrite);
		}

		/// <summary>
		/// Writes the whole tree to the store's file.
		/// </summary>
		public void Save()
		{
			XmlWriterSettings xwsFormat = new XmlWriterSettings();

			xwsFormat.Indent = true;
			xwsFormat.IndentChars = "\t";
			using (XmlWriter xwOut = XmlWriter.Create(m_strFile, xwsFormat))
			{
				xwOut.WriteStartElement(ROOT);
				WriteChildren(xwOut, this);
				xwOut.WriteEndElement();
			}
		}

		private void Load(string strFile, bool bOverwrite)
		{
			XmlDocument xdSource = new XmlDocument();

			xdSource.Load(strFile);
			ReadChildren(xdSource.DocumentElement, this, bOverwrite);
		}

		private static void ReadChildren(XmlElement xeParent, Setting setParent, bool bOverwrite)
		{
			foreach (XmlNode xnChild in xeParent.ChildNodes)
			{
				XmlElement xeChild = xnChild as XmlElement;

				if (xeChild == null || xeChild.Name != NODE)
					continue;

				Setting setChild = setParent.Children[xeChild.GetAttribute(NAME)];
				XmlAttribute xaValue = xeChild.GetAttributeNode(VALUE);

				if (xaValue != null && (bOverwrite || setChild.Value == null))
					setChild.Value = xaValue.Value;

				ReadChildren(xeChild, setChild, bOverwrite);
			}
		}

		private static void WriteChildren(XmlWriter xwOut, Setting setParent)
		{
			foreach (var kvpChild in setParent.Children)
			{
				xwOut.WriteStartElement(NODE);
				xwOut.WriteAttributeString(NAME, kvpChild.Key);
				if (kvpChild.Value.Value != null)
					xwOut.WriteAttributeString(VALUE, ValueToText(kvpChild.Value.Value));
				WriteChildren(xwOut, kvpChild.Value);
				xwOut.WriteEndElement();
			}
		}
	}
}
