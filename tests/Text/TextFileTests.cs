/*
 * Tests the text readers and watchers: a delimited-file reader with and without a header row, a
 * monitor that follows a file as lines are added or the file is rewritten, string helpers for
 * adding spaces and matching wildcards, and a log writer behind a trace listener. The monitor's
 * results arrive asynchronously, so those checks poll through WaitFor rather than asserting at
 * once. Each test writes its own temporary file and deletes it at the end.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GalroRo.Interior.Text;
using GalroRo.Interior.Text.Common;
using GalroRo.Interior.Text.TextFile;
using Xunit;

namespace BatchFileRename.Tests.Text
{
    public class TextFileTests
    {
        [Fact]
        public void TextDataReader_ReadsCsvFile()
        {
            string strFile = Path.GetTempFileName();
            // The quoted first field contains a comma, so it reads as one value only because
            // FieldOpen is set to a double quote before the first Read.
            File.WriteAllText(strFile, "name,size\r\n\"a, b\",1\r\nc,2\r\n");
            using (TextDataReader tdr = new TextDataReader(strFile, true))
            {
                tdr.FieldOpen = '"';
                Assert.True(tdr.Read());
                Assert.Equal("a, b", tdr["name"]);
                Assert.True(tdr.Read());
                // GetInt32 converts the text "2" found under the size column.
                Assert.Equal(2, tdr.GetInt32("size"));
                Assert.False(tdr.Read());
            }
            // Blank header names repeat; a file read without a header keeps its first line as data.
            File.WriteAllText(strFile, "name,,,size\r\nc,,,2\r\n");
            using (TextDataReader tdr = new TextDataReader(strFile, true))
            {
                Assert.True(tdr.Read());
                // The header has two blank names between name and size, yet the value in the size
                // column of "c,,,2" is still found by name.
                Assert.Equal("2", tdr["size"]);
            }
            using (TextDataReader tdr = new TextDataReader(strFile, false))
            {
                Assert.True(tdr.Read());
                // Without a header, the first line is the first record, so field 0 holds "name".
                Assert.Equal("name", tdr[0]);
            }
            File.Delete(strFile);
        }

        [Fact]
        public void TextFileMonitor_FollowsAppendedLines()
        {
            string strFile = Path.GetTempFileName();
            File.WriteAllText(strFile, "first\r\nsecond\r\n");
            List<TextSourceChange> lstChanges = new List<TextSourceChange>();
            using (TextFileMonitor tfm = new TextFileMonitor())
            {
                // The handler may run on another thread while the test polls, so the list is only
                // touched under its lock.
                tfm.Changed += (s, e) => { lock (lstChanges) lstChanges.Add(e); };
                Assert.True(tfm.Start(strFile));
                Assert.True(WaitFor(() => tfm.Count == 2));
                File.AppendAllText(strFile, "third\r\n");
                // The change reports LastLine as 3 while the same line is read back at index 2, so
                // change line numbers count from 1 and the indexer counts from 0.
                Assert.True(WaitFor(() => { lock (lstChanges) return lstChanges.Exists(c => c.Change == TextSourceChange.Action.Added && c.LastLine == 3); }));
                Assert.Equal("third", tfm[2]);
                Assert.Equal("first", tfm[0]);
            }
            // UTF-8 with a byte order mark; a file that shrinks is read again from its start.
            File.WriteAllText(strFile, "h\u00e9llo\r\nw\u00f6rld\r\n", new System.Text.UTF8Encoding(true));
            using (TextFileMonitor tfm = new TextFileMonitor())
            {
                Assert.True(tfm.Start(strFile));
                Assert.True(WaitFor(() => tfm.Count == 2));
                // The byte order mark does not become part of the first line, and the accented
                // characters decode correctly.
                Assert.Equal(new[] { "h\u00e9llo", "w\u00f6rld" }, new[] { tfm[0], tfm[1] });
                // The file is rewritten with a single line, so the count must fall from 2 to 1.
                File.WriteAllText(strFile, "one\r\n");
                Assert.True(WaitFor(() => tfm.Count == 1));
                Assert.Equal("one", tfm[0]);
            }
            // Lines loaded while the file was small stay loaded when it grows past the 1000-line window.
            File.WriteAllLines(strFile, Enumerable.Range(0, 300).Select(i => "line " + i));
            using (TextFileMonitor tfm = new TextFileMonitor())
            {
                Assert.True(tfm.Start(strFile));
                Assert.True(WaitFor(() => tfm.Count == 300));
                Assert.Equal("line 0", tfm[0]);
                File.AppendAllLines(strFile, Enumerable.Range(300, 705).Select(i => "line " + i));
                Assert.True(WaitFor(() => tfm.Count == 1005));
                Assert.Equal("line 10", tfm[10]);
            }
            File.Delete(strFile);
        }

        [Fact]
        public void TextSlipsGiveExpectedResults()
        {
            // Underscores become spaces, and a capital letter that follows a lowercase one gets a
            // space before it: "MyValue_Name" gives "My Value Name".
            Assert.Equal("File Name", Format.AddSpaces("File_Name"));
            Assert.Equal("My Value Name", Format.AddSpaces("MyValue_Name"));
            Assert.True("aab".IsWildcardMatch("*ab", false));
            Assert.True("mississippi".IsWildcardMatch("*sip*", false));
            // The pattern has to cover the whole text: "abc" fails on "abcdef", "a*" fails on
            // "baba" because the start is fixed, and "*ab" fails on "abx" because the end is
            // fixed.
            Assert.False("abcdef".IsWildcardMatch("abc", false));
            Assert.False("baba".IsWildcardMatch("a*", false));
            Assert.False("abx".IsWildcardMatch("*ab", false));
            // "*ab" has to skip past the first "ab" to match the "ab" at the end.
            Assert.True("abab".IsWildcardMatch("*ab", false));

            string strFile = Path.GetTempFileName();
            File.WriteAllText(strFile, "a,1\nb,2\n");
            // This is the reader from the Parser namespace, a separate type from the one tested
            // above; Values gives every field of the current row.
            using (GalroRo.Interior.Text.Parser.TextDataReader tdr = new GalroRo.Interior.Text.Parser.TextDataReader(strFile, false))
            {
                Assert.True(tdr.Read());
                Assert.Equal(new[] { "a", "1" }, tdr.Values);
            }
            // The last line has no line ending and is still read as a record.
            File.WriteAllText(strFile, "name,size\ny,2");
            using (TextDataReader tdr = new TextDataReader(strFile, true))
            {
                Assert.True(tdr.Read());
                Assert.Equal("2", tdr["size"]);
            }
            File.WriteAllText(strFile, "alpha\nbeta\n");
            using (TextFileMonitor tfm = new TextFileMonitor())
            {
                Assert.True(tfm.Start(strFile));
                Assert.True(WaitFor(() => tfm.Count == 2));
                Assert.Equal("beta", tfm[1]);
            }
            File.Delete(strFile);
        }

        /// <summary>
        /// Checks every 50 ms for at most 15 seconds and returns false on timeout, so a failing
        /// assertion reports the problem instead of the test hanging.
        /// </summary>
        static bool WaitFor(System.Func<bool> fnTest)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < 15000)
            {
                if (fnTest())
                    return true;
                Thread.Sleep(50);
            }
            return false;
        }

        [Fact]
        public void LogWriterTraceListener_WritesIndentedLines()
        {
            string strFile = Path.GetTempFileName();
            LogWriterTraceListener lwtl = new LogWriterTraceListener(new LogWriter(strFile));
            lwtl.WriteLine("start");
            // The indent applies only at the start of a line: "a" gets one tab and "b" continues
            // that same line.
            lwtl.IndentLevel = 1;
            lwtl.Write("a");
            lwtl.WriteLine("b");
            lwtl.Close();
            // Nothing written after Close reaches the file, which the expected content below
            // confirms.
            lwtl.WriteLine("after close");
            Assert.Equal("start\n\tab\n".Replace("\n", System.Environment.NewLine), File.ReadAllText(strFile));
            File.Delete(strFile);
        }
    }
}
