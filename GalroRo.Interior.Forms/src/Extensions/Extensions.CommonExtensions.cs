/*
 * Shortens a string with a path-style ellipsis so it fits a pixel width in the given font.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Extensions
{
    public static class CommonExtensions
    {
        public static string MakeEllipsisString(String strSource, int intWidth, Font fntDraw)
        {
            // The copy matters because ModifyString writes the shortened text into the string's
            // buffer in place. It then ends at a null character, which is why the result is cut
            // there.
            String strSourceTemp = String.Copy(strSource);

            TextRenderer.MeasureText(
                strSourceTemp, fntDraw, new Size(intWidth, 0),
                TextFormatFlags.ModifyString | TextFormatFlags.PathEllipsis);

            int idxNull = strSourceTemp.IndexOf('\x0000');
            if (idxNull != -1)
            {
                return strSourceTemp.Substring(0, idxNull);
            }
            else
            {
                return strSourceTemp;
            }
        }
    }
}
