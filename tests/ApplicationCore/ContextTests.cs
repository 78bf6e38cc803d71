/*
 * Checks the ExecutionContextCommon that ProcessFixture starts once for the "Process" collection:
 * its folders, its daily log, its two setting stores, its start-up removal of old logs and error
 * reports, and the console trace listener. Every test takes the same context from the fixture, so
 * they all write to one log and one pair of setting stores. The log is opened with
 * FileShare.ReadWrite so that reading it still works while a writer may hold it open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GalroRo.ApplicationCore.Common;
using GalroRo.ApplicationCore.Console.TraceListeners;
using GalroRo.Interior.Settings;
using Xunit;

namespace BatchFileRename.Tests.ApplicationCore
{
	/// <summary>
	/// Test classes in the same xUnit collection share the ProcessFixture and do not run in
	/// parallel with each other, so the one context and its files are never used by two tests at
	/// once.
	/// </summary>
	[Collection("Process")]
	public class ContextTests
	{
		private readonly ExecutionContextCommon m_ecContext;

		public ContextTests(ProcessFixture pfProcess)
		{
			m_ecContext = pfProcess.Context;
		}

		private string TodaysLog
		{
			// The name comes from the local date in yyyy-MM-dd form plus ".log", inside
			// UserDataPath.
			get { return Path.Combine(m_ecContext.UserDataPath, DateTime.Now.ToString("yyyy-MM-dd") + ".log"); }
		}

		private static string ReadShared(string strFile)
		{
			using (StreamReader srIn = new StreamReader(new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				return srIn.ReadToEnd();
		}

		[Fact]
		public void ContextStarts_PathsLogAndSettings()
		{
			// Current must be the very object the fixture built, so there is only one context in
			// the process.
			Assert.Same(m_ecContext, ExecutionContextCommon.Current);
			Assert.True(Directory.Exists(Path.Combine(ProcessFixture.Root, "App")));
			Assert.Equal(Path.Combine(ProcessFixture.Root, "User"), m_ecContext.UserDataPath);

			// The start-up parameters and trace output (through ListenerLogging) land in the log
			Trace.WriteLine("probe line from the test");
			string strLog = ReadShared(TodaysLog);
			Assert.Contains("Application data path:\t'" + m_ecContext.AppDataPath + "'", strLog);
			Assert.Contains("Trace: probe line from the test", strLog);

			// Both stores survive a save and a reload
			m_ecContext.AppSettings[@"Test\Count"] = 42;
			m_ecContext.UserSettings[@"Test\Name"] = "user value";
			// Both stores are written to disk here; they are then read back through new
			// SettingStore objects, so the values must come from the files and not from memory.
			m_ecContext.SaveSettings();
			// The app store file is named after the executable and sits in AppDataPath, while the
			// user store is User.settings in UserDataPath.
			SettingStore ssApp = new SettingStore(Path.Combine(m_ecContext.AppDataPath, m_ecContext.ExeName + ".settings"));
			SettingStore ssUser = new SettingStore(Path.Combine(m_ecContext.UserDataPath, "User.settings"));
			Assert.Equal(42, ssApp.GetValue(@"Test\Count", 0));
			Assert.Equal("user value", ssUser.GetValue(@"Test\Name", string.Empty));
			// The user key must not appear in the app store; a missing key returns the given
			// default, here string.Empty.
			Assert.Equal(string.Empty, ssApp.GetValue(@"Test\Name", string.Empty));
		}

		[Fact]
		public void Maintenance_RemovesOldLogsAndErrorReports()
		{
			Assert.NotNull(m_ecContext);
			// The cleanup may finish after the context is up, so this waits up to 200 × 50 ms = 10
			// s for both old files to disappear before checking.
			for (int intWait = 0; intWait < 200 && (File.Exists(ProcessFixture.OldLog) || File.Exists(ProcessFixture.OldReport)); intWait++)
				Thread.Sleep(50);

			Assert.False(File.Exists(ProcessFixture.OldLog));
			Assert.False(File.Exists(ProcessFixture.OldReport));
			// Only the old files go; the recent report must still be there.
			Assert.True(File.Exists(ProcessFixture.NewReport));
			Assert.True(File.Exists(TodaysLog));
			string strLog = ReadShared(TodaysLog);
			// A count of 1 in each line matches the single old log and the single old report
			// checked above.
			Assert.Contains("Log file cleanup complete - 1 files removed", strLog);
			Assert.Contains("Error file cleanup complete - 1 files removed", strLog);
		}

		[Fact]
		public void ConsoleListener_TraceReachesConsole()
		{
			TextWriter twConsole = Console.Out;
			StringWriter swOut = new StringWriter();
			// AddListener hands back the listener so that the finally block can remove exactly
			// this one.
			ListenerConsole lcConsole = ListenerConsole.AddListener();

			try
			{
				Console.SetOut(swOut);
				Trace.Write("Found 3 files");
				Trace.WriteLine(", filtered 2");
				Trace.WriteLine("line one\nline two");
			}
			finally
			{
				// The console is restored before the listener is removed, so nothing written in
				// between reaches the StringWriter.
				Console.SetOut(twConsole);
				ListenerConsole.RemoveListener(lcConsole);
			}

			// The expected text shows that the listener writes Trace.Write and Trace.WriteLine
			// pieces as they arrive, joining the first two calls into one line, and that the "\n"
			// inside a message comes out as Environment.NewLine.
			Assert.Equal("Found 3 files, filtered 2" + Environment.NewLine + "line one" + Environment.NewLine + "line two" + Environment.NewLine, swOut.ToString());
		}
	}
}
