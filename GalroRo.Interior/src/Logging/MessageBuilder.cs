using System;
using System.Text;

namespace GalroRo.Interior.Logging
{
	/// <summary>
	/// The lines of one log message and its category.
	/// </summary>
	public class MessageBuilder
	{
		private readonly string m_strCategory;
		private readonly StringBuilder m_sbText = new StringBuilder();

		public MessageBuilder() : this(string.Empty)
		{
		}

		public MessageBuilder(string strCategory)
		{
			m_strCategory = strCategory ?? string.Empty;
		}

		/// <summary>The category of the message.</summary>
		internal string Category
		{
			get { return m_strCategory; }
		}

		/// <summary>The lines written so far, without the last line break.</summary>
		internal string Text
		{
			get { return m_sbText.ToString().TrimEnd('\r', '\n'); }
		}

		/// <summary>Adds a line.</summary>
		public void WriteLine(string strLine)
		{
			m_sbText.AppendLine(strLine);
		}

		/// <summary>Adds an exception: type, message and stack trace, with its inner exceptions.</summary>
		public void WriteException(Exception expError)
		{
			WriteLine(expError.ToString());
		}
	}
}
