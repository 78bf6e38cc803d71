/*
 * Appends text to a file, writing one tab per indent level only where a line begins; bLineStart
 * carries that state between Write and WriteLine calls.
 */
using System.IO;

namespace GalroRo.Interior.Text.TextFile
{
    /// <summary>
    /// Appends text to a log file, starting each line with one tab per indent level.
    /// </summary>
    public class LogWriter
    {
        StreamWriter swOutput;
        bool bLineStart = true;

        public LogWriter(string strFileName)
        {
            swOutput = new StreamWriter(strFileName, true);
        }

        public void Write(string s, int nIndent)
        {
            // A later Write on the same line ignores its nIndent, since bLineStart stays false
            // until WriteLine.
            if (bLineStart)
                swOutput.Write(new string('\t', nIndent));
            swOutput.Write(s);
            bLineStart = false;
        }

        public void WriteLine(string s, int nIndent)
        {
            Write(s, nIndent);
            swOutput.WriteLine();
            bLineStart = true;
        }

        public void Flush()
        {
            swOutput.Flush();
        }

        public void Close()
        {
            swOutput.Close();
        }
    }
}
