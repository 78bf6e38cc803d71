using System.Text.RegularExpressions;
using System.Web;

namespace GalroRo.ApplicationCore.Forms.Dialogs
{
    /// <summary>
    /// Turns the HTML reports and messages into text for a text box (Mono's WebBrowser control
    /// shows nothing).
    /// </summary>
    internal static class HtmlText
    {
        /// <summary>
        /// Head and style blocks are dropped; paragraphs, rows, list items and breaks end a line,
        /// table cells end with a tab.
        /// </summary>
        public static string ToPlain(string strHtml)
        {
            string strText = Regex.Replace(strHtml, @"<(head|style|title)\b[^>]*>.*?</\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);

            strText = Regex.Replace(strText, @"\s+", " ");
            strText = Regex.Replace(strText, @"<(br|/p|/tr|/li|/ul)\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            strText = Regex.Replace(strText, @"</td>", "\t", RegexOptions.IgnoreCase);
            strText = HttpUtility.HtmlDecode(Regex.Replace(strText, "<[^>]*>", string.Empty));
            return Regex.Replace(strText, @"[ \t]*\r\n[ \t]*(\r\n[ \t]*)*", "\r\n").Trim();
        }
    }
}
