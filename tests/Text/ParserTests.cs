/*
 * Checks CSV reading: TextDataReader reads a file with a header row, and TabularFileParser splits
 * single lines and enforces its column limit.
 */
using System.IO;
using GalroRo.Interior.Text.Parser;
using Xunit;

namespace BatchFileRename.Tests.Text
{
    public class ParserTests
    {
        [Fact]
        public void TextDataReader_ReadsCsvFileIntoRows()
        {
            string strFile = Path.GetTempFileName();
            // The header comes first, then a row with a quoted comma and doubled quotes ending in
            // CRLF, then a blank line, then a row whose quoted field holds a newline.
            File.WriteAllText(strFile, "name,comment,size\n\"a, b\",\"say \"\"hi\"\"\",1\r\n\nlast,\"two\nlines\",3");
            using (TextDataReader tdr = new TextDataReader(strFile, true))
            {
                Assert.Equal(2, tdr.GetOrdinal("size"));
                Assert.True(tdr.Read());
                Assert.Equal(new[] { "a, b", "say \"hi\"", "1" }, tdr.Values);
                Assert.True(tdr.Read());
                Assert.Equal("two\nlines", tdr["comment"]);
                Assert.Equal("3", tdr[2]);
                // The blank line yields no row, so only two rows are read.
                Assert.False(tdr.Read());
            }
            File.Delete(strFile);
        }

        /// <summary>
        /// Spaces around unquoted fields are trimmed and empty fields are kept. "" gives an empty
        /// field and """" gives one quote. Text between two quoted parts is dropped, so "a" x "b"
        /// gives ab.
        /// </summary>
        [Theory]
        [InlineData(" plain , x ,2\n", "plain|x|2")]
        [InlineData("a,,c\n", "a||c")]
        [InlineData("\"\",\"\"\"\"\n", "|\"")]
        [InlineData("\"a\" x \"b\",c\n", "ab|c")]
        public void TabularFileParser_SplitsFields(string strLine, string strExpected)
        {
            using (TabularFileParser tfp = new TabularFileParser(new StringReader(strLine), TokenArray.CreateCSVArray()))
            {
                Assert.True(tfp.ReadLine());
                Assert.Equal(strExpected, string.Join("|", tfp.Values));
            }
        }

        [Fact]
        public void TabularFileParser_TooManyColumnsThrows()
        {
            string strRow = string.Join(",", new string[300]) + "\n";
            using (TabularFileParser tfp = new TabularFileParser(new StringReader("a,b\n" + strRow), TokenArray.CreateCSVArray()))
            {
                Assert.True(tfp.ReadLine());
                MaxColumnsException e = Assert.Throws<MaxColumnsException>(() => tfp.ReadLine());
                Assert.Contains("256 columns at data line 2", e.Message);
            }
        }
    }
}
