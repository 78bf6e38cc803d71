using System;

namespace GalroRo.Interior.Logging
{
	/// <summary>
	/// The kinds of message; a sink writes the kinds it is given.
	/// </summary>
	[Flags]
	public enum MessageType
	{
		ERROR = 1,
		WARNING = 2,
		ACTIVITY = 4,
		INFORMATION = 8,
		All = ERROR | WARNING | ACTIVITY | INFORMATION
	}

	/// <summary>
	/// What a sink writes before each message besides the text.
	/// </summary>
	[Flags]
	public enum AdditionalInfo
	{
		None = 0,
		TypeDateTime = 1,
		TypeThread = 2,
		TypeMessageType = 4,
		TypeCategory = 8,
		TypeAll = TypeDateTime | TypeThread | TypeMessageType | TypeCategory
	}

	/// <summary>
	/// The process-wide log: messages go to every registered sink.
	/// </summary>
	public static class Logging
	{
		private static readonly LogSinkCollection s_lscSinks = new LogSinkCollection();

		/// <summary>The registered sinks.</summary>
		public static LogSinkCollection Sinks
		{
			get { return s_lscSinks; }
		}

		/// <summary>Writes an information message.</summary>
		public static void Write(MessageBuilder mbMessage)
		{
			Write(mbMessage, MessageType.INFORMATION);
		}

		/// <summary>Writes a message of the given kind.</summary>
		public static void Write(MessageBuilder mbMessage, MessageType mtType)
		{
			s_lscSinks.Write(mtType, mbMessage);
		}

		/// <summary>Writes an error with its exception.</summary>
		public static void WriteError(string strMessage, Exception expError)
		{
			WriteError(strMessage, string.Empty, expError);
		}

		/// <summary>Writes an error with its category and exception.</summary>
		public static void WriteError(string strMessage, string strCategory, Exception expError)
		{
			MessageBuilder mbMessage = new MessageBuilder(strCategory);

			mbMessage.WriteLine(strMessage);
			mbMessage.WriteException(expError);
			Write(mbMessage, MessageType.ERROR);
		}

		/// <summary>Writes a warning.</summary>
		public static void WriteWarning(string strMessage, string strCategory)
		{
			WriteText(strMessage, strCategory, MessageType.WARNING);
		}

		/// <summary>Writes an activity (what the program is doing).</summary>
		public static void WriteActivity(string strMessage, string strCategory)
		{
			WriteText(strMessage, strCategory, MessageType.ACTIVITY);
		}

		private static void WriteText(string strMessage, string strCategory, MessageType mtType)
		{
			MessageBuilder mbMessage = new MessageBuilder(strCategory);

			mbMessage.WriteLine(strMessage);
			Write(mbMessage, mtType);
		}
	}
}
