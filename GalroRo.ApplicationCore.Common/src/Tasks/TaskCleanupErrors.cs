/*
 * Deletes files in one folder whose names begin with a year-month-day date older than thirty days.
 * Execute logs the start and the removed count, and reports success or the caught exception
 * through UpdateComplete. RemoveOldErrorFiles lists the files and passes each name to
 * ParseFileNameDate, which reads the leading date with the regex and turns each group into a
 * number through GetGroupValue.
 */
using GalroRo.ApplicationCore.Common.Maintenance;
using GalroRo.Interior.Logging;
using GalroRo.Interior.Threading;
using GalroRo.Interior.Threading.Executor;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace GalroRo.ApplicationCore.Common.Tasks
{
	public class TaskCleanupErrors : MaintenanceTask
	{
		private string m_strRootPath = string.Empty;
		/// <summary>
		/// Matches a leading year of two to four digits, optionally followed by "-month" and "-day"
		/// groups of one or two digits.
		/// </summary>
		private Regex m_reParse = new Regex(@"^(?<year>\d{2,4})(-(?<month>\d{1,2}))?(-(?<day>\d{1,2}))?", RegexOptions.Compiled | RegexOptions.IgnoreCase);

		public TaskCleanupErrors(string strRootPath)
		{
			m_strRootPath = strRootPath;
		}

		public override void Execute(ITaskManager tmOwner, ITaskExecutor teExecutor)
		{
			// The cast comes before UpdateStarted and the try, so an owner that is not a
			// Dispatcher throws out of Execute before anything is logged.
			Dispatcher dsOwner = (Dispatcher)tmOwner;
			
			UpdateStarted();
			
			try
			{
				try
				{
					Logging.WriteActivity("Error file cleanup started", "Maintenance");
					
					// 30 is the age limit in days.
					int intCount = RemoveOldErrorFiles(30);
					
					Logging.WriteActivity("Error file cleanup complete - " + intCount + " files removed", "Maintenance");

					UpdateComplete();
				}
				catch(Exception expError)
				{
					Logging.WriteError("Error file cleanup", "Maintenance", expError);
					
					// The failure is both logged and passed to UpdateComplete.
					UpdateComplete(expError);
				}
			}
			finally
			{
				lock(SyncObject);
			}
		}

		public override void Abandon()
		{
			lock(SyncObject);
		}

		public int RemoveOldErrorFiles(int intPeriodCount)
		{
			int intRemovedCount = 0;
			string[] strFilePaths = null;
			int intFileIndex;
			string strFilePath;
			TimeSpan tsAge = TimeSpan.FromDays(intPeriodCount);
			DateTime dtNow = DateTime.Now;
			DateTime dtModified;

			// A missing folder removes nothing and returns 0.
			if (Directory.Exists(m_strRootPath))
			{
				// Get the list of files
				strFilePaths = Directory.GetFiles(m_strRootPath);

				// Walk the list of files, removing any that have a date that matches criteria
				for (intFileIndex = 0; intFileIndex < strFilePaths.Length && Running; intFileIndex++)
				{
					// The loop condition also checks Running, so the scan stops between files once
					// Running turns false.
					strFilePath = strFilePaths[intFileIndex];

					// Get the date
					dtModified = ParseFileNameDate(Path.GetFileName(strFilePath));

					// MinValue marks a name without a usable date; such files are never deleted.
					if (DateTime.MinValue < dtModified)
					{
						// The parsed date is midnight, so a file dated exactly 30 days back
						// exceeds the 30-day span at any time after midnight today.
						if (dtNow - dtModified > tsAge)
						{
							// A file that cannot be deleted is skipped and not counted.
							try
							{
								// Remove this file as it has aged out
								File.Delete(strFilePath);
								// Bump the count
								intRemovedCount++;
							}
							catch { }
						}
					}

				}
			}
			return intRemovedCount;
		}

		/// <summary>
		/// A missing month or day group becomes 0, which the DateTime constructor rejects, so only
		/// names with all three parts give a date. A two-digit year stays as written: "19" gives
		/// year 19.
		/// </summary>
		private DateTime ParseFileNameDate(string strFileName)
		{
			int intYear = 0;
			int intMonth = 0;
			int intDay = 0;
			Match mtcName = null;

			mtcName = m_reParse.Match(strFileName);
			if (mtcName.Success)
			{
				intYear = GetGroupValue(mtcName, "year");
				intMonth = GetGroupValue(mtcName, "month");
				intDay = GetGroupValue(mtcName, "day");
				try
				{
					return new DateTime(intYear, intMonth, intDay, 0, 0, 0);
				}
				catch { }
			}
			return DateTime.MinValue;
		}
		
		/// <summary>
		/// An optional group that did not match has length 0 and yields 0.
		/// </summary>
		private int GetGroupValue(Match mtcName, string strName)
		{
			Group grpMatch = mtcName.Groups[strName];

			if (grpMatch.Length > 0)
			{
				try
				{
					return int.Parse(grpMatch.Value);
				}
				catch { }
			}
			return 0;
		}

	}
}
