/*
 * Builds an HTML error report by writing tags through the inherited Output writer. The constructor
 * keeps the exception and captures the current process. Compile then writes the whole document in
 * order: the document head, a table with one section per exception in the InnerException chain,
 * and a second table with application, machine, loaded module and running process details. Each
 * private renderer opens and closes its own tags. The exceptions are Document_Open and Table_Open,
 * which leave the body and a table open for Compile to close in reverse order.
 */
using GalroRo.ApplicationCore.Common.ErrorHandling;
using GalroRo.Interior.Logging;
using GalroRo.Interior.WEB;
using System;
using System.Diagnostics;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace GalroRo.ApplicationCore.Common.ErrorHandlers
{
	public class ErrorReport : HTMLCompiler
	{
		#region members
        /// <summary>
        /// The exception whose chain is reported; exposed unchanged through Error.
        /// </summary>
        private Exception m_expError;
		/// <summary>
		/// Captured at construction; its name and loaded modules fill the Application and Loaded
		/// Modules sections.
		/// </summary>
		private Process m_procError;
		#endregion

		public ErrorReport(Exception expError)
		{
			m_expError = expError;
			m_procError = Process.GetCurrentProcess();
        }
                
        public Exception Error
        {
			get
			{
				return m_expError;
			}
        }
                           
        public void Compile()
        {
			// Index shown in each heading: an exception wrapping one inner exception yields "Error
			// Details [0]" for the outer one and "Error Details [1]" for the inner.
			int intError = 0;
			Exception expError = m_expError;
			
			Document_Open();
			
			Table_Open();
			// Follows InnerException until null; a null exception writes no error sections, only
			// an empty table.
			while(expError != null)
			{
				Report_WriteSection("Error Details [" + intError + "]");
				Report_WriteError(expError);
				expError = expError.InnerException;
				intError++;
			}
			Table_Close();
			
			Table_Open();	
			
			Report_WriteSection("Application");
			Report_WriteLine("Process Name", m_procError.ProcessName, false);
			Report_WriteLine("Command Line", Environment.CommandLine, false);

			Report_WriteSection("Machine");
			Report_WriteLine("User Name", Environment.UserName, false);
			Report_WriteLine("User Domain Name", Environment.UserDomainName, false);
			Report_WriteLine("Machine Name", Environment.MachineName, false);
			Report_WriteLine("OS Version", Environment.OSVersion.ToString(), false);
			Report_WriteLine(".NET Version", Environment.Version.ToString(), false);
			Report_WriteLine("Processors", Environment.ProcessorCount.ToString(), false);
			
			Report_WriteSection("Loaded Modules");
			// A module whose file version is null or empty shows "-" as its value, through
			// Report_WriteLine.
			foreach(ProcessModule pmdModule in m_procError.Modules)
				Report_WriteLine(pmdModule.ModuleName, pmdModule.FileVersionInfo.FileVersion, false);
			
			Report_WriteSection("Running Processes");
			Process[] procRunning = Process.GetProcesses();
			// Reading another process's MainModule can throw; the catch below then falls back to
			// the process name with "-".
			foreach(Process procRun in procRunning)
			try
			{
				if(procRun.MainModule != null)
				{
					Report_WriteLine(procRun.ProcessName, procRun.MainModule.FileName, false);
				}
			}
			catch(Exception)
			{
				// Under Mono the name of a process that has exited cannot be read either: it is
				// then left out instead of failing the whole report.
				try
				{
					Report_WriteLine(procRun.ProcessName, "-", false);
				}
				catch(InvalidOperationException)
				{
				}
			}
			
			Table_Close();

			// Closes the body and html tags that Document_Open left open.
			Document_Close();
        }

		#region document renderers
		private void Document_Open()
		{
			// The head holds only a style block and is closed here; the body stays open for
			// Compile's tables.
			Output.RenderBeginTag(HtmlTextWriterTag.Html);
			Output.RenderBeginTag(HtmlTextWriterTag.Head);
			Output.RenderBeginTag(HtmlTextWriterTag.Style);
			Output.WriteLine("body { font-size: 0.9em; font-family: arial}");
			Output.WriteLine("td { font-size: 0.9em; vertical-align: top; text-align: left}");
			Output.RenderEndTag();
			Output.RenderEndTag();
			Output.RenderBeginTag(HtmlTextWriterTag.Body);
		}
		
		private void Document_Close()
		{
			Output.RenderEndTag();
			Output.RenderEndTag();
		}
		
		private void Table_Open()
		{
			// Attributes are queued before RenderBeginTag so that they land on the table tag.
			Output.AddAttribute("width", "100%");
			Output.AddAttribute("border", "0");
			Output.RenderBeginTag(HtmlTextWriterTag.Table);
		}

		private void Table_Close()
		{
			Output.RenderEndTag();
		}

		private void Report_WriteError(Exception expError)
		{
			Report_WriteLine("Error", expError.Message, false);
			Report_WriteLine("Source", expError.Source, false);
			// The stack trace arrives as list markup whose text is already encoded, so bRaw is
			// true to keep the markup from being encoded a second time.
			Report_WriteLine("Stack Trace", expError.StackTrace == null ? null : CompileStackTrace(expError.StackTrace), true);
		}

		private string CompileStackTrace(string strStackTrace)
		{
			StringBuilder sbStackTrace = new StringBuilder();
			string[] strStackTracePieces = null;
			int intStackTracePieceIndex = 0;

			sbStackTrace.Append("<ul>");
			// Each line becomes one list item; splitting only on '\n' leaves any '\r' of CRLF
			// endings inside the item text.
			strStackTracePieces = strStackTrace.Split('\n');
			while (intStackTracePieceIndex < strStackTracePieces.Length)
			{
				sbStackTrace.Append("<li>");
				// Each line is encoded here because the finished list is written raw.
				sbStackTrace.Append(System.Web.HttpUtility.HtmlEncode(strStackTracePieces[intStackTracePieceIndex]));
				sbStackTrace.Append("</li>");
				intStackTracePieceIndex++;
			}
			sbStackTrace.Append("</ul>");

			return sbStackTrace.ToString();
		}

		private void Report_WriteSection(string strSectionName)
		{
			Output.RenderBeginTag(HtmlTextWriterTag.Tr);
			// These attributes are queued after the row opens, so they apply to the cell, which
			// spans both columns of the name/value table.
			Output.AddAttribute("colspan", "2");
			Output.AddAttribute("style", "background-color: #FFFFC0; border: 1px solid #C0C000;");
			Output.RenderBeginTag(HtmlTextWriterTag.Td);
			Output.RenderBeginTag(HtmlTextWriterTag.Strong);
			Output.WriteEncodedText(strSectionName);
			Output.RenderEndTag();
			Output.RenderEndTag();
			Output.RenderEndTag();
		}

		/// <summary>
		/// Writes a two-cell row with the name in bold and encoded. A null or empty value shows as
		/// "-", and bRaw writes the value without encoding.
		/// </summary>
		private void Report_WriteLine(string strName, string strValue, bool bRaw)
		{
			Output.RenderBeginTag(HtmlTextWriterTag.Tr);
			Output.AddAttribute("nowrap", (string)null);
			Output.RenderBeginTag(HtmlTextWriterTag.Td);
			Output.RenderBeginTag(HtmlTextWriterTag.Strong);
			Output.WriteEncodedText(strName);
			Output.RenderEndTag();
			Output.RenderEndTag();
			Output.RenderBeginTag(HtmlTextWriterTag.Td);
			if(bRaw)
				Output.Write(string.IsNullOrEmpty(strValue) ? "-" : strValue);
			else
				Output.WriteEncodedText(string.IsNullOrEmpty(strValue) ? "-" : strValue);
				
			Output.RenderEndTag();
			Output.RenderEndTag();
		}

		private bool IsValueEmpty(object objTest)
		{
			if (objTest is string)
			{
				return string.IsNullOrEmpty((string)objTest);
			}
			else
			{
				return (objTest == null);
			}
		}

		#endregion

    }
}
