/*
 * Adapts TraceListener output to a LogWriter, passing each Write and WriteLine on with the
 * listener's current IndentLevel and forwarding Flush and Close.
 */
using System.Diagnostics;

namespace GalroRo.Interior.Text.TextFile
{
    public class LogWriterTraceListener : TraceListener
    {
        LogWriter lwOutput;

        public LogWriterTraceListener(LogWriter lwOutput)
        {
            this.lwOutput = lwOutput;
        }

        public override void Write(string s)
        {
            if (lwOutput != null)
                lwOutput.Write(s, IndentLevel);
        }

        public override void WriteLine(string s)
        {
            if (lwOutput != null)
                lwOutput.WriteLine(s, IndentLevel);
        }

        public override void Flush()
        {
            if (lwOutput != null)
                lwOutput.Flush();
        }

        public override void Close()
        {
            if (lwOutput != null)
            {
                lwOutput.Close();
                // Clearing the field makes later writes, flushes and a repeated Close do nothing,
                // just as when the constructor got null.
                lwOutput = null;
            }
        }
    }
}
