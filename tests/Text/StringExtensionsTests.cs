/*
 * One theory picks a string extension by name and checks its result on one input.
 */
using GalroRo.Interior.Text;
using Xunit;

namespace BatchFileRename.Tests.Text
{
    public class StringExtensionsTests
    {
        /// <summary>
        /// A * becomes .*, ? becomes one character, / matches either slash, and + is escaped.
        /// </summary>
        [Theory]
        [InlineData("wild", "*.mp3", @".*\.mp3")]
        [InlineData("wild", "a?b/c+", @"a.b[/\\]c\+")]
        [InlineData("escape", "a.b(1)", @"a\.b\(1\)")]
        [InlineData("spaces", "MyHTTPValue_Two2Go", "My HTTPValue Two2Go")]
        [InlineData("title", "don't STOP me", "Don't Stop Me")]
        [InlineData("capitalise", "hello wORLD", "Hello WORLD")]
        [InlineData("sentence", "FIRST one. second ONE", "First one. Second one")]
        public void RuleStringChanges(string strChange, string strInput, string strExpected)
        {
            string strResult = null;
            // An unknown change name leaves null, so the assertion fails.
            switch (strChange)
            {
                case "wild": strResult = strInput.WildCardToRegexString(); break;
                case "escape": strResult = strInput.EscapeRegex(); break;
                case "spaces": strResult = strInput.AddSpaces(); break;
                case "title": strResult = strInput.CaseTitle(); break;
                case "capitalise": strResult = strInput.CaseCapitalise(); break;
                case "sentence": strResult = strInput.CaseSentence(); break;
            }
            Assert.Equal(strExpected, strResult);
        }
    }
}
