/*
 * Builds a self-contained HTML page describing the running application, its process and the
 * machine it runs on. Compile opens the page with a two-column table and adds the application,
 * process and machine sections as rows through WriteSection and WriteEntry. It then closes the
 * table. CompileMessage wraps a single message in the same page head, with no table. Each caller
 * passes the same table flag to OpenReport and CloseReport, so the TABLE tags they emit stay
 * paired. The process and version details are taken once in the constructor and reused by Compile.
 */
using System;
using System.Net;
using System.Diagnostics;
using System.Text;

using GalroRo.ApplicationCore.Common.Product;

namespace GalroRo.ApplicationCore.Forms.Dialogs
{
    public class VersionReport
    {
        /// <summary>
        /// Captured once, at construction. Process caches values such as VirtualMemorySize64 after
        /// their first read until Refresh is called, so a second Compile on the same instance
        /// reports the same memory figure.
        /// </summary>
        private readonly Process _procError = null;
        private readonly VersionText _vtAboutText = null;

        public VersionReport() : 
            base() {
            _vtAboutText = new VersionText();
            _procError = Process.GetCurrentProcess();
        }

        public VersionText VersionInformation {
            get {
                return _vtAboutText;
            }
        }

        public Process Process {
            get {
                return _procError;
            }
        }

        /// <summary>
        /// Section order here is the order on the page: application, then process, then machine.
        /// Both OpenReport and CloseReport get true because WriteSection and WriteEntry emit TR
        /// rows, which need the enclosing table.
        /// </summary>
        public string Compile()
        {
            StringBuilder sbErrReport = new StringBuilder();

            OpenReport(sbErrReport, true);

            CompileApplicationInfo(sbErrReport);
            CompileProcessInfo(sbErrReport);
            CompileMachineInfo(sbErrReport);

            CloseReport(sbErrReport, true);

            return sbErrReport.ToString();
        }

        /// <summary>
        /// strMessage must not be null when bHTML is false, because Replace is called on it. Plain
        /// text gets one paragraph per line, so "a\nb" becomes the three lines &lt;P&gt;,
        /// a&lt;/P&gt;&lt;P&gt;b and &lt;/P&gt;. HTML text is inserted unchanged.
        /// </summary>
        public string CompileMessage(string strMessage, bool bHTML)
        {
            StringBuilder sbErrReport = new StringBuilder();

            OpenReport(sbErrReport, false);

            if(bHTML)
            {
                sbErrReport.AppendLine(strMessage);
            }
            else
            {
                sbErrReport.AppendLine("<P>");
                sbErrReport.AppendLine(strMessage.Replace("\n","</P><P>"));
                sbErrReport.AppendLine("</P>");
            }

            CloseReport(sbErrReport, false);

            return sbErrReport.ToString();
        }
        //
        // Body Building
        //
        private void OpenReport(StringBuilder sbBody, bool bWithTable)
        {
            // WriteEntry and WriteSection put the Label and Section style classes declared below
            // on their cells.
            sbBody.AppendLine("<html>");
            sbBody.AppendLine("<head>");
            sbBody.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\">");
            sbBody.AppendLine("<title>AppInstance Error Report</title>");
            sbBody.AppendLine("<style>");
            sbBody.AppendLine("body { font-size: 9pt; font-family: arial; margin: 0px }");
            sbBody.AppendLine("a{ font-weight: bold; font-size: 9pt; color: #000040; font-family: arial}");
            sbBody.AppendLine("td { font-size: 9pt; font-family: arial; text-align: left; vertical-align: top; }");
            sbBody.AppendLine(".Label { font-weight: bold; background-color: lavender; text-align: left}");
            sbBody.AppendLine(".DataLeft { font-size: 8pt; padding-right: 2px; padding-left: 2px; padding-top: 1px; }");
            sbBody.AppendLine(".Section { font-weight: bold; font-size: 11pt; border-top: darkgray 2px solid; border-bottom: darkgray 1px solid; background-color: lightgrey; }");
            sbBody.AppendLine("</style>");
            sbBody.AppendLine("</head>");
            sbBody.AppendLine("<body bgcolor=\"FFFFFF\">");

            // The table is opened only when rows will follow, and CloseReport must receive the
            // same flag so that the closing TABLE tag is emitted.
            if(bWithTable)
            {
                sbBody.AppendLine("<TABLE WIDTH=100% CELLPADDING=1 CELLSPACING=1>");
            }
        }

        private void CompileApplicationInfo(StringBuilder sbBody) {

            WriteSection(sbBody,"Application Information");
            WriteEntry(sbBody, "Name", _vtAboutText.AssemblyTitle);
            WriteEntry(sbBody, "Version", _vtAboutText.Version);
            WriteEntry(sbBody, "Product", _vtAboutText.AssemblyProduct);
            WriteEntry(sbBody, "Description", _vtAboutText.AssemblyDescription);
            WriteEntry(sbBody, "Company", _vtAboutText.AssemblyCompany);
            WriteEntry(sbBody, "Auther", _vtAboutText.Auther);
        }

        private void CompileProcessInfo(StringBuilder sbBody) {
            
            WriteSection(sbBody,"Process Information");
            WriteEntry(sbBody, "Process Name", _procError.ProcessName);
            // Virtual memory size in bytes, written as a raw number with no unit or digit
            // grouping.
            WriteEntry(sbBody, "Memory", _procError.VirtualMemorySize64.ToString());
            // CompileArguments returns a UL list, which WriteEntry inserts as markup in the value
            // cell.
            WriteEntry(sbBody, "Parameters", CompileArguments());
        }

        private void CompileMachineInfo(StringBuilder sbBody) {
            WriteSection(sbBody,"Machine Information");
            WriteEntry(sbBody, "User Name",System.Environment.UserName);
            WriteEntry(sbBody, "Domain Name",System.Environment.UserDomainName);
            WriteEntry(sbBody, "Machine Name",System.Environment.MachineName);
            WriteEntry(sbBody, "IP Address(s)",CompileIPAddresses());
            WriteEntry(sbBody, "OS Version",System.Environment.OSVersion.ToString());
            WriteEntry(sbBody, ".NET Version",System.Environment.Version.ToString());
        }

        private void CompileModulesLoaded(StringBuilder sbBody) {
            WriteSection(sbBody,"Modules Loaded");
            sbBody.AppendLine("<TR><TD COLSPAN=2>");
            sbBody.AppendLine("<TABLE CELLPADDING=0 CELLSPACING=1>");
            sbBody.AppendLine("<TR>");
            sbBody.AppendLine("<TD CLASS=\"Label\">Name</TD>");
            sbBody.AppendLine("<TD CLASS=\"Label\">Company</TD>");
            sbBody.AppendLine("<TD CLASS=\"Label\">Version</TD>");
            sbBody.AppendLine("</TR>");

            foreach(ProcessModule modError in _procError.Modules) 
            {
                sbBody.AppendLine("<TR><TD NOWRAP>");
                sbBody.AppendLine(modError.ModuleName);
                sbBody.AppendLine("</TD><TD NOWRAP>");
                sbBody.AppendLine(modError.FileVersionInfo.CompanyName);
                sbBody.AppendLine("</TD><TD NOWRAP>");
                sbBody.AppendLine(modError.FileVersionInfo.FileVersion);
                sbBody.AppendLine("</TD></TR>");
            }
            sbBody.AppendLine("</TABLE>");
            sbBody.AppendLine("</TR></TD>");
        }

        private void CloseReport(StringBuilder sbBody, bool bWithTable)
        {
            if(bWithTable)
            {
                sbBody.AppendLine("</TABLE>");
            }
            sbBody.AppendLine("</body>");
            sbBody.AppendLine("</html>");
        }

        /// <summary>
        /// Emits a heading row that spans both the label column and the value column.
        /// </summary>
        private void WriteSection(StringBuilder sbBody, string strName) {
            sbBody.Append("<TR><TD CLASS=\"Section\" COLSPAN=2>");
            sbBody.Append(strName);
            sbBody.AppendLine("</TD></TR>");

        }

        /// <summary>
        /// Emits one row with a bold label cell and a value cell. Values are appended as given, so
        /// the list fragments from CompileArguments and CompileIPAddresses render as HTML.
        /// </summary>
        private void WriteEntry(StringBuilder sbBody, string strName, string strValue) {
            sbBody.Append("<TR><TD CLASS=\"Label\" NOWRAP>");
            sbBody.Append(strName);
            sbBody.AppendLine("</TD><TD>");
            sbBody.AppendLine(strValue);
            sbBody.AppendLine("</TD></TR>");
        }

        private string CompileArguments() {

            StringBuilder sbArgs = new StringBuilder();
            string[] strArgs = Environment.GetCommandLineArgs();

            sbArgs.AppendLine("<UL>");

            // Index 0 of GetCommandLineArgs is the program name, so the loop starts at 1. With no
            // arguments the result is an empty UL.
            for(int i=1;i<strArgs.Length; ++i) {
                sbArgs.Append("<LI>");
                sbArgs.Append(strArgs[i]);
                sbArgs.AppendLine("</LI>");
            }

            sbArgs.AppendLine("</UL>");

            return sbArgs.ToString();
        }

        private string CompileIPAddresses() {

            StringBuilder sbAddr = new StringBuilder();

            try {

                // Resolves the machine's own name through DNS, and the returned list can hold both
                // IPv4 and IPv6 addresses.
                IPHostEntry ihpAddr = Dns.GetHostEntry(Environment.MachineName);

                sbAddr.AppendLine("<UL>");

                for(int i = 0;i<ihpAddr.AddressList.Length;i++) {

                    IPAddress ipAddr = ihpAddr.AddressList[i];

                    sbAddr.Append("<LI>");
                    sbAddr.Append(ipAddr.ToString());
                    sbAddr.AppendLine("</LI>");
                }
                sbAddr.AppendLine("</UL>");
            }
            catch(Exception errError) {
                // A failed lookup becomes text in the value cell, Unavailable followed by the
                // exception message in brackets, so the rest of the report is still built.
                sbAddr.Append("Unavailable ["+errError.Message+"]");
            }

            return sbAddr.ToString();
        }
    }
}
