using System.IO;
using System.Text;

namespace GalroRo.Interior.Logging.TraceListeners
{
	/// <summary>
	/// Collects trace output for a text writer (e.g. the console) and writes it out indented by
	/// the trace indent level, every line of a message alike.
	/// </summary>
	public class OutputFormater
	{
		private const int INDENT_SIZE = 4;

		private readonly StringBuilder m_sbBuffer = new StringBuilder();
		private int m_intIndentLevel = 0;

		/// <summary>The indent level applied when the buffer is written out.</summary>
		public int IndentLevel
		{
			set { m_intIndentLevel = value; }
		}

		/// <summary>Adds text to the buffer.</summary>
		public void Write(string strMessage)
		{
			lock (m_sbBuffer)
			{
				m_sbBuffer.Append(strMessage);
			}
		}

		/// <summary>Adds text with its category ("category: text") to the buffer.</summary>
		public void Write(string strMessage, string strCategory)
		{
			Write(strCategory + ": " + strMessage);
		}

		/// <summary>Adds the last text of a line to the buffer.</summary>
		public void WriteLine(string strMessage)
		{
			Write(strMessage);
		}

		/// <summary>
		/// Writes the buffer to twOut, each line indented, without a line break after the last
		/// line, and empties the buffer.
		/// </summary>
		public void OutputBuffer(TextWriter twOut)
		{
			string strIndent = new string(' ', m_intIndentLevel * INDENT_SIZE);
			string[] astrLines;

			lock (m_sbBuffer)
			{
				astrLines = m_sbBuffer.ToString().Split('\n');
				m_sbBuffer.Length = 0;
			}

			for (int intLine = 0; intLine < astrLines.Length; intLine++)
			{
				if (intLine > 0)
					twOut.WriteLine();
				twOut.Write(strIndent + astrLines[intLine].TrimEnd('\r'));
			}
		}
	}
}
