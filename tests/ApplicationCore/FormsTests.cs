using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BatchFileRename.Stubs.Online;
using GalroRo.ApplicationCore.Common.Product;
using GalroRo.ApplicationCore.Forms.Dialogs;
using GalroRo.ApplicationCore.Forms.SettingsSpecialised;
using GalroRo.Interior.Settings;
using Xunit;

namespace BatchFileRename.Tests.ApplicationCore
{
	/// <summary>
	/// 002: the online version check, error feedback, the error and about dialogs and
	/// FormPosition, against the local web site stand-in (stubs/online) where they go online.
	/// </summary>
	[Collection("Process")]
	public class FormsTests
	{
		/// <summary>
		/// The cast throws if the fixture ever builds a context of another type.
		/// </summary>
		private readonly ProcessFixture.TestContext m_ecContext;

		public FormsTests(ProcessFixture pfProcess)
		{
			m_ecContext = (ProcessFixture.TestContext)pfProcess.Context;
		}

		/// <summary>Application\OnlineLocation names the stand-in, as an installed program's setting does.</summary>
		private void PointAt(OnlineSite osSite)
		{
			// This encodes the product name, the site root and the path segments. The tests later
			// expect a version request at /download/bfr/Version.txt and a product page at Url +
			// "/product".
			m_ecContext.AppSettings[@"Application\OnlineLocation"] = OnlineLocation.EncodeProductLocation(m_ecContext.ProductNameURL, osSite.Url, "bfr", "download", "product", "feedback", "contribute");
		}

		private static Exception Thrown(string strMessage)
		{
			// Throwing and catching gives the exception a stack trace, which an exception that was
			// only constructed does not have.
			try { throw new InvalidOperationException(strMessage); }
			catch (Exception expError) { return expError; }
		}

		private static string AllText(Control ctlRoot)
		{
			// Recursive and depth-first: the control's own text, then each child's full text, all
			// joined by "\n". For a form holding one label "A", the result is the form's text,
			// "\n", "A", "\n".
			return ctlRoot.Text + "\n" + string.Join("\n", ctlRoot.Controls.Cast<Control>().Select(AllText));
		}

		/// <summary>Runs the modal call; once its form is up, reads all its text and closes it.</summary>
		private static string ShowModal(Func<DialogResult> fnShow)
		{
			// This stays null if no modal form becomes visible before fnShow returns.
			string strShown = null;
			using (System.Windows.Forms.Timer timPoll = new System.Windows.Forms.Timer { Interval = 100 })
			{
				timPoll.Tick += delegate
				{
					// The timer checks every 100 ms and takes the last visible modal form in
					// OpenForms, which is the most recently opened dialog.
					Form frmShown = Application.OpenForms.Cast<Form>().LastOrDefault(frm => frm.Modal && frm.Visible);
					if (frmShown == null) return;
					// The timer is stopped first, so a later tick cannot read or close a second
					// form.
					timPoll.Stop();
					// Mono's message box paints its text, which no control holds
					strShown = AllText(frmShown) + "\n" + frmShown.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(frmShown);
					// Closing the form ends its modal loop, which lets fnShow return.
					frmShown.Close();
				};
				timPoll.Start();
				// fnShow blocks in its modal loop; the timer's ticks are dispatched from inside
				// that loop on this same thread.
				fnShow();
			}
			return strShown;
		}

		[Fact]
		public void OnlineVersionCheck_FirstRunRecordsTheDate_RunAfterTheGapTellsOfTheNewerVersion()
		{
			using (OnlineSite osSite = new OnlineSite("999.1.2.3"))
			using (Form frmMain = new Form())
			{
				PointAt(osSite);
				frmMain.Show();
				// The form is registered so that the check has a form thread to hand its result
				// to. Closing it must also remove it from Forms, as the last assertion checks.
				m_ecContext.Forms.Add(frmMain);

				// fresh settings: the gap counts from this run, which asks nothing
				m_ecContext.AppSettings[@"Application\Online\LastVersionCheck"] = null;
				// With LastVersionCheck null, this first run only records today's date and sends
				// no request. The single entry in VersionRequests shows this.
				m_ecContext.NewVersionRunCheck();
				Assert.Equal(DateTime.Today, m_ecContext.AppSettings.GetValue(@"Application\Online\LastVersionCheck", DateTime.MinValue).Date);

				// Setting the last check three days back must count as past the gap, so the next
				// run asks the site.
				m_ecContext.AppSettings[@"Application\Online\LastVersionCheck"] = DateTime.Now.AddDays(-3);
				// The maintenance task hands the text to the form's thread, which records it and
				// tells the user: pump it until the box has come and gone
				string strShown = ShowModal(() =>
				{
					m_ecContext.NewVersionRunCheck();
					// This pumps messages for up to 10000 ms until the served version has been
					// stored in Application\Online\OnlineVersion.
					BatchFileRename.Tests.Forms.Ui.Pump(10000, () => m_ecContext.AppSettings.GetValue(@"Application\Online\OnlineVersion", "") == "999.1.2.3");
					return DialogResult.None;
				});
				frmMain.Close();

				// The trailing space keeps a longer version string starting with the same digits
				// from matching.
				Assert.Contains("Version 999.1.2.3 ", strShown);
				Assert.Contains(osSite.Url + "/product", strShown);
				// Exactly one request across both runs, at the path built from the segments given
				// in PointAt.
				Assert.Equal(new[] { "/download/bfr/Version.txt" }, osSite.VersionRequests);
				Assert.Equal(DateTime.Today, m_ecContext.AppSettings.GetValue(@"Application\Online\LastVersionCheck", DateTime.MinValue).Date);
				Assert.Equal(0, m_ecContext.Forms.Count);
			}
		}

		[Fact]
		public void ErrorForm_SendsReportAsFeedback()
		{
			using (OnlineSite osSite = new OnlineSite("1.0"))
			{
				PointAt(osSite);
				// ProductLocation is read after PointAt, so the feedback goes to osSite.
				Error errSend = new Error(Thrown("feedback probe")) { ProductLocation = m_ecContext.GetOnlineLocation() };
				using (Error_Form frmError = new Error_Form(errSend))
				{
					frmError.Show();
					// This looks only two levels deep: the form's direct controls and their
					// children.
					Control[] actlAll = frmError.Controls.Cast<Control>().SelectMany(ctl => ctl.Controls.Cast<Control>()).ToArray();
					// The first editable text box is taken to be the message field; the report box
					// is read-only.
					actlAll.OfType<TextBox>().First(txt => !txt.ReadOnly).Text = "it broke";
					actlAll.OfType<Button>().Single(btn => btn.Text == "Send").PerformClick();
					// The thank-you text is already on the form when PerformClick returns, so the
					// post completes during the click.
					Assert.Contains("Thank you", AllText(frmError));
				}

				string strPost = Assert.Single(osSite.Posts);
				// The body is form-URL-encoded: spaces become '+' and the fields are separated by
				// '&'.
				Assert.Contains("&Message=it+broke&", strPost);
				// Content carries the report, with "Error Details" and the exception message
				// encoded the same way.
				Assert.Matches("&Content=.*Error\\+Details.*feedback\\+probe", strPost);
			}
		}

		[Fact]
		public void ErrorDialog_ShowsException()
		{
			Error errShow = new Error(Thrown("shown probe")) { ProductLocation = m_ecContext.GetOnlineLocation() };

			string strShown = ShowModal(() => errShow.ShowDialog(null));

			Assert.Contains("shown probe", strShown);
			Assert.Contains("Error Details [0]", strShown);
		}

		[Fact]
		public void AboutDialog_ShowsVersionReport()
		{
			string strShown;
			using (AboutDialog dlgAbout = new AboutDialog())
			{
				// The dialog shows only the text of the HTML: tags are dropped and the link text
				// is kept, which gives "Thank you for using it.".
				dlgAbout.HTMLMessage = "<p>Thank you for using <a href='x'>it</a>.</p>";
				dlgAbout.InternetLocation = m_ecContext.GetOnlineLocation();
				dlgAbout.LogLocation = m_ecContext.UserDataPath;
				strShown = ShowModal(() => dlgAbout.ShowDialog());
			}

			Assert.Contains("Thank you for using it.", strShown);
			Assert.Contains("Process Information", strShown);
			Assert.Contains(System.Diagnostics.Process.GetCurrentProcess().ProcessName, strShown);
			// The log folder given in LogLocation appears in the report.
			Assert.Contains(m_ecContext.UserDataPath, strShown);
		}

		[Fact]
		public void FormPosition_SavedAndRestoredThroughSettings()
		{
			// This file lives under the fixture root, apart from the app and user stores.
			string strFile = Path.Combine(ProcessFixture.Root, "Position.settings");
			SettingStore ssSave = new SettingStore(strFile);
			using (Form frmSaved = new Form { StartPosition = FormStartPosition.Manual })
			{
				frmSaved.SetDesktopBounds(40, 50, 320, 240);
				frmSaved.Show();
				// FormToSettings reads the bounds of the shown form into the MainWindow\Position
				// branch; the form is then disposed before the store is saved.
				new FormPosition(ssSave.AddPath(@"MainWindow\Position")).FormToSettings(frmSaved);
			}
			// Save writes the file. The restore reads it with a new SettingStore, so the round
			// trip goes through disk.
			ssSave.Save();

			using (Form frmRestored = new Form { StartPosition = FormStartPosition.Manual })
			{
				// Bounds are applied before Show, and StartPosition Manual keeps the default
				// placement from overriding them.
				new FormPosition(new SettingStore(strFile).AddPath(@"MainWindow\Position")).SettingsToForm(frmRestored);
				frmRestored.Show();
				Assert.Equal(new Rectangle(40, 50, 320, 240), frmRestored.Bounds);
			}
		}
	}
}
