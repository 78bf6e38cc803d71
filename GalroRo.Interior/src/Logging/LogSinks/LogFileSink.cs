namespace GalroRo.Interior.Logging.LogSinks
{
	/// <summary>
	/// A sink that writes its messages to a log file.
	/// </summary>
	public class LogFileSink : LogSink
	{
		private readonly LogFile m_lfOut;

		public LogFileSink(MessageType mtFilter, AdditionalInfo aiInfo, LogFile lfOut) : base(mtFilter, aiInfo)
		{
			m_lfOut = lfOut;
		}

		protected override void WriteText(string strText)
		{
			m_lfOut.Write(strText);
		}

		protected internal override void Flush()
		{
			m_lfOut.Flush();
		}
	}
}
