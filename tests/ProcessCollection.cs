using System;
using System.IO;
using GalroRo.ApplicationCore.Common;
using GalroRo.ApplicationCore.Common.Local;
using GalroRo.BatchFileRename.WinGUI;
using Xunit;

namespace BatchFileRename.Tests
{
	/// <summary>
	/// Test classes that touch process-wide state (the execution context, Trace listeners,
	/// Console, environment) carry [Collection("Process")] so they never run in parallel.
	///
	/// Only ONE ExecutionContextCommon can exist per process, ever (a second construction throws
	/// even after the first closed), so no test constructs one: take ProcessFixture in the test
	/// class constructor and use fixture.Context, created on first use and never closed.
	/// The context is a subclass of the GUI's ExecutionContext (the most derived one) with
	/// InitialisePaths sent to Root; all contexts derive from ExecutionContextCommon, so the tests
	/// using Context as a more basic one keep working. The command-line program makes its own context in
	/// Embedded_Main: run it as a child process instead.
	/// Needs tests/xunit.runner.json "appDomain": "denied": inside xunit's own AppDomain Mono
	/// gives Assembly.GetEntryAssembly() null, which the context reads.
	/// </summary>
	[CollectionDefinition("Process")]
	public class ProcessCollection : ICollectionFixture<ProcessFixture>
	{
	}

	public class ProcessFixture
	{
		private static readonly Lazy<ExecutionContextCommon> s_lazyContext = new Lazy<ExecutionContextCommon>(Create);

		/// <summary>The data folder of the context: App (AppDataPath) and User (UserDataPath).</summary>
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "bfr-tests-" + Guid.NewGuid().ToString("N"));

		/// <summary>The one context of the test process.</summary>
		public ExecutionContextCommon Context
		{
			get { return s_lazyContext.Value; }
		}

		/// <summary>Files an earlier run left (maintenance removes the old ones at start).</summary>
		public static readonly string OldLog = Path.Combine(Root, "User", "2000-01-01.log");
		public static readonly string OldReport = Path.Combine(Root, "User", "Error Report", "2000-01-01 10-00-00-000-Environment.htm");
		public static readonly string NewReport = Path.Combine(Root, "User", "Error Report", DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss-fff-") + "Environment.htm");

		private static ExecutionContextCommon Create()
		{
			AppDomain.CurrentDomain.ProcessExit += delegate { try { Directory.Delete(Root, true); } catch (IOException) { } };
			Directory.CreateDirectory(Path.GetDirectoryName(OldReport));
			foreach (string strFile in new[] { OldLog, OldReport, NewReport })
				File.WriteAllText(strFile, "earlier run");
			return new TestContext();
		}

		/// <summary>The GUI program's context (a forms program's, with maintenance), its paths under Root.</summary>
		public class TestContext : GalroRo.BatchFileRename.WinGUI.ExecutionContext
		{
			public TestContext()
			{
				// The version is read from the entry exe, here the test host, whose product version
				// ("18.7.0-release-...") is no System.Version: the tests run as product version 1.0.
				typeof(ExecutionContextCommon).GetField("_strVerProductVersion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, "1.0.0.0");
			}

			/// <summary>Starts the GUI as Main does with the folder on its command line (saved window
			/// state cleared); gives the main window it opened.</summary>
			public Form_Main OpenMain(string strFolder)
			{
				typeof(ExecutionContextCommon).GetField("_clpCmdLine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, new CmdLineParsed(new[] { ExePath, strFolder }));
				UserSettings.AddPath("MainWindow").Children.Clear();
				ApplicationInitialise();
				return (Form_Main)Forms[Forms.Count - 1];
			}

			protected override void InitialisePaths()
			{
				AppDataPath = Path.Combine(Root, "App");
				UserDataPath = Path.Combine(Root, "User");
			}
		}
	}
}
