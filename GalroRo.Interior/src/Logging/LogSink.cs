using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace GalroRo.Interior.Logging
{
	/// <summary>
	/// A destination of log messages: takes the message kinds of its filter and writes each
	/// message's lines after the additional information asked for.
	/// </summary>
	public abstract class LogSink
	{
		private readonly MessageType m_mtFilter;
		private readonly AdditionalInfo m_aiInfo;

		protected LogSink(MessageType mtFilter, AdditionalInfo aiInfo)
		{
			m_mtFilter = mtFilter;
			m_aiInfo = aiInfo;
		}

		/// <summary>Writes the formatted message to the destination.</summary>
		protected abstract void WriteText(string strText);

		/// <summary>Flushes the destination.</summary>
		protected internal abstract void Flush();

		internal void Write(MessageType mtType, MessageBuilder mbMessage)
		{
			if ((mtType & m_mtFilter) == 0)
				return;

			List<string> lstHead = new List<string>();
			StringBuilder sbOut = new StringBuilder();

			if ((m_aiInfo & AdditionalInfo.TypeDateTime) != 0)
				lstHead.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
			if ((m_aiInfo & AdditionalInfo.TypeThread) != 0)
				lstHead.Add("[" + Thread.CurrentThread.ManagedThreadId + "]");
			if ((m_aiInfo & AdditionalInfo.TypeMessageType) != 0)
				lstHead.Add(mtType.ToString());
			if ((m_aiInfo & AdditionalInfo.TypeCategory) != 0 && mbMessage.Category.Length > 0)
				lstHead.Add(mbMessage.Category + ":");

			// The first line follows the head, the others are indented below it
			string[] astrLines = mbMessage.Text.Split('\n');

			sbOut.Append(string.Join(" ", lstHead.ToArray()));
			for (int intLine = 0; intLine < astrLines.Length; intLine++)
			{
				if (intLine > 0)
					sbOut.Append('\t');
				else if (lstHead.Count > 0)
					sbOut.Append(' ');
				sbOut.Append(astrLines[intLine].TrimEnd('\r')).Append(Environment.NewLine);
			}

			WriteText(sbOut.ToString());
		}
	}

	/// <summary>
	/// The registered sinks; safe to use from any thread.
	/// </summary>
	public class LogSinkCollection
	{
		private readonly List<LogSink> m_lstSinks = new List<LogSink>();

		/// <summary>Registers a sink.</summary>
		public void Add(LogSink lsAdd)
		{
			lock (m_lstSinks)
			{
				m_lstSinks.Add(lsAdd);
			}
		}

		/// <summary>Removes all the sinks, flushing each first when bFlush is set.</summary>
		public void Clear(bool bFlush)
		{
			lock (m_lstSinks)
			{
				if (bFlush)
				{
					foreach (LogSink lsSink in m_lstSinks)
						lsSink.Flush();
				}
				m_lstSinks.Clear();
			}
		}

		internal void Write(MessageType mtType, MessageBuilder mbMessage)
		{
			lock (m_lstSinks)
			{
				foreach (LogSink lsSink in m_lstSinks)
					lsSink.Write(mtType, mbMessage);
			}
		}
	}
}
