/*
 * Covers the settings store (typed values, order and imports), the encrypted online location
 * entry, HoldState's counting of nested holds, and ThreadQueue's ordering, killing and stopping.
 * Each test gets its own temporary folder, created when the test instance is built and deleted in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using GalroRo.ApplicationCore.Common.Product;
using GalroRo.Interior.Events;
using GalroRo.Interior.Settings;
using GalroRo.Interior.Threading;
using GalroRo.Interior.Threading.Executor;
using GalroRo.Interior.Threading.Managment;
using Xunit;

namespace BatchFileRename.Tests.Interior
{
	public class InteriorTests : IDisposable
	{
		/// <summary>
		/// The folder is created as the field is set, so it exists before any test body runs.
		/// </summary>
		private readonly string m_strDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bfr-" + Guid.NewGuid().ToString("N"))).FullName;

		public void Dispose()
		{
			Directory.Delete(m_strDir, true);
		}

		private string TempFile(string strName)
		{
			return Path.Combine(m_strDir, strName);
		}

		/// <summary>
		/// Writes values of several types under backslash paths, saves, then reads them back
		/// through a new store on the same file.
		/// </summary>
		[Fact]
		public void Setting_TypedValuesAndOrderSurviveReload()
		{
			string strFile = TempFile("t.settings");
			SettingStore ssSave = new SettingStore(strFile);
			DateTime dtWhen = new DateTime(2024, 2, 29, 13, 5, 7);

			ssSave[@"Main\Sliders\Virtical"] = 150;
			ssSave[@"Main\State\IncludeSubDirs"] = true;
			ssSave[@"Main\State\SubDirDeapth"] = 2.5m;
			ssSave[@"Main\When"] = dtWhen;
			ssSave[@"Main\Style"] = FontStyle.Bold | FontStyle.Italic;
			ssSave[@"Main\Text"] = "a;b\r\nc";
			// Read back as an int, this text falls back to the default 7.
			ssSave[@"Main\Bad"] = "not a number";
			foreach (string strName in new[] { "MRU2", "MRU1", "MRU0" })
				ssSave.AddPath(@"Main\MRU")[strName] = strName.ToLower();
			ssSave.Save();

			// The section was written as "Main" and is looked up as "main", which the test expects
			// to work.
			Setting setMain = new SettingStore(strFile).Children["main"];
			Assert.Equal(150, setMain.GetValue(@"Sliders\Virtical", 0));
			Assert.True(setMain.GetValue(@"State\IncludeSubDirs", false));
			Assert.Equal(2.5m, setMain.GetValue(@"State\SubDirDeapth", 1m));
			Assert.Equal(dtWhen, setMain.GetValue(@"When", DateTime.MinValue));
			// The enum is read from its child node with FontStyle.Regular as the default, then
			// cast.
			Assert.Equal(FontStyle.Bold | FontStyle.Italic, (FontStyle)setMain.Children["Style"].GetValue(FontStyle.Regular));
			Assert.Equal("a;b\r\nc", setMain.GetValue(@"Text", string.Empty));
			Assert.Equal(7, setMain.GetValue(@"Bad", 7));
			Assert.Equal(9, setMain.GetValue(@"Missing\Path", 9));
			// The MRU children come back in the order they were added (2, 1, 0), not sorted by
			// name.
			Assert.Equal(new[] { "mru2", "mru1", "mru0" }, setMain.Children["MRU"].Children.Select(kvp => (string)kvp.Value.Value));
		}

		[Fact]
		public void SettingStore_ImportOverwritesOrFills()
		{
			string strFile = TempFile("App.settings");
			string strDir = Path.GetDirectoryName(strFile);
			SettingStore ssApp = new SettingStore(strFile);

			ssApp["A"] = "saved";
			ssApp["B"] = "saved";
			File.WriteAllText(Path.Combine(strDir, "App-Requirements.set"), "<Settings><Setting Name='A' Value='set'/><Setting Name='C' Value='set'/></Settings>");
			File.WriteAllText(Path.Combine(strDir, "App-Defaults.imp"), "<Settings><Setting Name='B' Value='imp'/><Setting Name='D' Value='imp'/></Settings>");
			// The first call passes true and overwrites existing values, so A becomes "set" and C
			// is added. The second passes false and only fills gaps, so B stays "saved" and D is
			// added.
			ssApp.Import(strDir, "App*.set", true, true);
			ssApp.Import(strDir, "App*.imp", false, true);

			Assert.Equal(new[] { "set", "saved", "set", "imp" }, new[] { "A", "B", "C", "D" }.Select(strName => ssApp.GetValue(strName, "")));
		}

		[Fact]
		public void OnlineLocation_EncryptedWithProductKey()
		{
			// The entry is encrypted with the product name as key, so the plain host must not
			// appear in it.
			string strEntry = OnlineLocation.EncodeProductLocation("BatchFileRename", "http://127.0.0.1:8080/", "BFR", "download", "product", "feedback", "contribute");
			Setting setRoot = new Setting();
			string strWrongKey;

			setRoot[@"Application\OnlineLocation"] = strEntry;
			Assert.DoesNotContain("127.0.0.1", strEntry);
			Assert.Equal("http://127.0.0.1:8080/product", new OnlineLocation("BatchFileRename", setRoot).ProductURL);
			// With no entry stored, the location is not valid.
			Assert.False(new OnlineLocation("BatchFileRename", new Setting()).IsValid());
			// Decrypting with another product name either throws or gives text without the host,
			// and the test accepts both.
			try { strWrongKey = strEntry.Decrypt("OtherProduct"); }
			catch (CryptographicException) { strWrongKey = null; }
			Assert.DoesNotContain("127.0.0.1", strWrongKey ?? string.Empty);
		}

		[Fact]
		public void HoldState_NestedHoldsReleaseOnePendingEvent()
		{
			// Outside a hold, EventTest returns true. A single Hold then Release returns false
			// because no event was seen. Under two holds, events return false and are recorded.
			// The first Release returns false because one hold remains, the second returns true
			// once for both events, and a further Release returns false.
			HoldState hsTest = new HoldState();

			Assert.True(hsTest.EventTest());
			hsTest.Hold();
			Assert.False(hsTest.Release());
			hsTest.Hold();
			hsTest.Hold();
			Assert.False(hsTest.EventTest());
			Assert.False(hsTest.EventTest());
			Assert.False(hsTest.Release());
			Assert.True(hsTest.Release());
			Assert.False(hsTest.Release());
			Assert.True(hsTest.EventTest());
		}

		/// <summary>
		/// "first" loops until killed, and b, c and d each run once. c is killed while it waits, so
		/// only first, b and d run.
		/// </summary>
		[Fact]
		public void ThreadQueue_RunsInOrderKillsAndGoesIdle()
		{
			using (TestQueue tqTest = new TestQueue())
			{
				LoopTask ltFirst = new LoopTask("first");

				tqTest.Queue(ltFirst);
				foreach (string strName in new[] { "b", "c", "d" })
					tqTest.Queue(new LoopTask(strName, true));
				Assert.True(SpinWait.SpinUntil(() => ltFirst.Message == "running", 10000));
				Assert.True(tqTest.IsTaskInProcess(t => t.Name == "c"));

				// Kills c, which is still queued, and first, which is running. first's loop ends
				// once its proxy stops reporting executing.
				tqTest.KillTask(t => t.Name == "c" || t == ltFirst);

				Assert.True(SpinWait.SpinUntil(() => !tqTest.IsTaskInProcess(t => true) && tqTest.Idle, 10000));
				Assert.False(ltFirst.IsExecuting());
				Assert.Equal(new[] { "first", "b", "d" }, tqTest.Ran);
			}
		}

		/// <summary>A task pushed between the idle thread's test for tasks and its stop still runs.</summary>
		[Fact]
		public void ThreadQueue_TaskPushedAsTheThreadStopsRuns()
		{
			// The late task is queued during the 50 ms before the idle thread stops, and the test
			// expects it to run anyway.
			using (SlowStopQueue ssqTest = new SlowStopQueue())
			{
				LoopTask ltLate = new LoopTask("late", true);

				ssqTest.Queue(new LoopTask("first", true));
				// Emptied is set only after "first" has run and the queue is empty.
				Assert.True(ssqTest.Emptied.WaitOne(10000));
				ssqTest.Queue(ltLate);
				Assert.True(SpinWait.SpinUntil(() => !ltLate.IsExecuting(), 10000));
			}
		}

		/// <summary>Stops itself 50 ms after it finds no task waiting.</summary>
		private class SlowStopQueue : TestQueue
		{
			public readonly AutoResetEvent Emptied = new AutoResetEvent(false);

			/// <summary>
			/// Signals Emptied, then waits 50 ms before stopping, so a push can land in that gap.
			/// Timeout.Infinite is returned in every case.
			/// </summary>
			protected override int OnIdle()
			{
				if (TasksQueued == 0)
				{
					Emptied.Set();
					Thread.Sleep(50);
					Thread_Stop();
				}
				return Timeout.Infinite;
			}
		}

		/// <summary>
		/// A ThreadQueue of LoopTask that records which tasks ran and stops its thread when it
		/// idles with nothing queued.
		/// </summary>
		private class TestQueue : ThreadQueue<LoopTask, ExecutorThread<LoopTask>>
		{
			public readonly List<string> Ran = new List<string>();
			/// <summary>
			/// Volatile because the worker thread writes it and the test thread polls it.
			/// </summary>
			public volatile bool Idle = false;

			public void Queue(LoopTask ltTask)
			{
				// Each push also starts the thread, so a stopped queue wakes up for new work.
				Task_List.Push(ltTask);
				Thread_Start();
			}

			/// <summary>
			/// Stops the thread as soon as it idles with no queued tasks, then defers to the base
			/// timing.
			/// </summary>
			protected override int OnIdle()
			{
				Idle = TasksQueued == 0;
				if (Idle)
					Thread_Stop();
				return base.OnIdle();
			}
		}

		/// <summary>Runs until abandoned, or once when bOnce.</summary>
		private class LoopTask : TaskMonitored
		{
			public readonly string Name;
			private readonly bool m_bOnce;

			public LoopTask(string strName, bool bOnce = false)
			{
				Name = strName;
				m_bOnce = bOnce;
			}

			/// <summary>
			/// Records the name in the manager's Ran list, which requires a TestQueue manager. It
			/// then reports "running", which the test polls through Message, and unless it is a
			/// run-once task it checks every 5 ms until it is no longer executing.
			/// </summary>
			protected override void Execute(ITaskManager tmManager)
			{
				IMonitor imProxy = CreateProxy();

				((TestQueue)tmManager).Ran.Add(Name);
				imProxy.UpdateProgress("running");
				while (!m_bOnce && imProxy.IsExecuting())
					Thread.Sleep(5);
			}
		}
	}
}
