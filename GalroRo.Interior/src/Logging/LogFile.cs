using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace GalroRo.Interior.Logging
{
	/// <summary>
	/// The day's log file "yyyy-MM-dd.log" in a directory, opened for appending (other
	/// processes may write the same file).
	/// </summary>
	public class LogFile
	{
		private const string DATE_FORMAT = "yyyy-MM-dd";
		private const string EXTENSION = ".log";

		private readonly object m_objLock = new object();
		private readonly string m_strDirectory;
		private StreamWriter m_swOut;

		/// <summary>Opens (or creates) today's log file in the directory.</summary>
		public LogFile(string strDirectory)
		{
			m_strDirectory = strDirectory;

			FileStream fsOut = new FileStream(Path.Combine(m_strDirectory, DateTime.Now.ToString(DATE_FORMAT, CultureInfo.InvariantCulture) + EXTENSION),
				FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);

			m_swOut = new StreamWriter(fsOut, Encoding.UTF8);
		}

		/// <summary>Appends text to the file; nothing once closed.</summary>
		public void Write(string strText)
		{
			lock (m_objLock)
			{
				if (m_swOut == null)
					return;

				m_swOut.Write(strText);
				// Written through, so the file holds every line while the program runs
				m_swOut.Flush();
			}
		}

		/// <summary>Flushes the file.</summary>
		public void Flush()
		{
			lock (m_objLock)
			{
				if (m_swOut != null)
					m_swOut.Flush();
			}
		}

		/// <summary>Closes the file.</summary>
		public void Close()
		{
			lock (m_objLock)
			{
				if (m_swOut != null)
					m_swOut.Close();
				m_swOut = null;
			}
		}

		/// <summary>
		/// Deletes the log files of the directory whose name date is more than intDays days
		/// before today; returns how many were deleted. Files that cannot be deleted are skipped.
		/// </summary>
		public int RemoveOldLogFiles(int intDays)
		{
			int intRemoved = 0;
			DateTime dtOldest = DateTime.Today.AddDays(-intDays);

			foreach (string strFile in Directory.GetFiles(m_strDirectory, "*" + EXTENSION))
			{
				DateTime dtFile;

				if (!DateTime.TryParseExact(Path.GetFileNameWithoutExtension(strFile), DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtFile))
					continue;

				if (dtFile < dtOldest)
				{
					try
					{
						File.Delete(strFile);
						intRemoved++;
					}
					catch (IOException) { }
					catch (UnauthorizedAccessException) { }
				}
			}
			return intRemoved;
		}
	}
}
