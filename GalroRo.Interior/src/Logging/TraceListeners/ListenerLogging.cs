using System.Diagnostics;
using System.Text;

namespace GalroRo.Interior.Logging.TraceListeners
{
	/// <summary>
	/// A trace listener that sends each trace line to the log as an information message of
	/// category "Trace".
	/// </summary>
	public class ListenerLogging : TraceListener
	{
		private readonly StringBuilder m_sbLine = new StringBuilder();

		/// <summary>Adds to the current line; it is logged at the next WriteLine.</summary>
		public override void Write(string strMessage)
		{
			lock (m_sbLine)
			{
				m_sbLine.Append(strMessage);
			}
		}

		/// <summary>Ends the current line and logs it.</summary>
		public override void WriteLine(string strMessage)
		{
			MessageBuilder mbLine = new MessageBuilder("Trace");

			lock (m_sbLine)
			{
				m_sbLine.Append(strMessage);
				mbLine.WriteLine(m_sbLine.ToString());
				m_sbLine.Length = 0;
			}
			Logging.Write(mbLine, MessageType.INFORMATION);
		}

		/// <summary>Creates a listener and adds it to the trace listeners.</summary>
		public static ListenerLogging AddListener()
		{
			ListenerLogging tllNew = new ListenerLogging();

			Trace.Listeners.Add(tllNew);
			return tllNew;
		}

		/// <summary>Removes the listener from the trace listeners.</summary>
		public static void RemoveListener(ListenerLogging tllRemove)
		{
			Trace.Listeners.Remove(tllRemove);
		}
	}
}
