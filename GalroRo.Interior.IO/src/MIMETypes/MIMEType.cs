/*
 * Holds a MIME type as a FileDisposition value plus a trimmed subtype string. It can be built from
 * "main/sub" text, from two strings, or from an enum value and a subtype. Main-type text goes
 * through _ParseMainType, which maps it case-insensitively onto FileDisposition and falls back to
 * Unknown. Every subtype goes through _CleanString. CompareTo and ToString read only these two
 * fields, which are set in the constructors and not changed afterwards.
 */
using System;

using GalroRo.Interior.IO.Common;

namespace GalroRo.Interior.IO.MIMETypes
{
    /// <summary>
    /// MIME type as a main type enum plus a subtype string. Sort order is main type, then subtype,
    /// ignoring case.
    /// </summary>
    public class MIMEType : IComparable<MIMEType>
    {
        /// <summary>
        /// Shared instance with an Unknown main type and an empty subtype, unlike the "*" the
        /// one-string constructor uses when no subtype is given.
        /// </summary>
        public static MIMEType Empty = new MIMEType(FileDisposition.Unknown, string.Empty);

        private GalroRo.Interior.IO.Common.FileDisposition _mtMainType;
        private string _strSubType;

        public MIMEType(string strName)
        {
            // Both slash and backslash split the name, so "image\png" and "image/png" give the
            // same result. Parts after the second are ignored, so "a/b/c" keeps subtype "b".
            char[] achSeps = new char[] { '\\', '/' };
            string[] astrSplit = strName.Split(achSeps);

            _mtMainType = _ParseMainType(astrSplit[0]);
            if (astrSplit.Length > 1)
            {
                _strSubType = _CleanString(astrSplit[1]);
            }
            else
            {
                _strSubType = "*";
            }
        }

        public MIMEType(string strName, string strSubName)
        {
            _mtMainType = _ParseMainType(strName);
            _strSubType = _CleanString(strSubName);
        }

        public MIMEType(GalroRo.Interior.IO.Common.FileDisposition mtMainType, string strSubName)
        {
            _mtMainType = mtMainType;
            _strSubType = _CleanString(strSubName);
        }

        public GalroRo.Interior.IO.Common.FileDisposition MainType
        {
            get { return _mtMainType; }
        }

        public string SubType
        {
            get { return _strSubType; }
        }

        #region IComparable Interface

        public int CompareTo(MIMEType other)
        {
            // Subtracting the enum values is safe as long as they stay small.
            int nRet = (int)_mtMainType - (int)other._mtMainType;

            if (nRet == 0)
            {
                // Ties on main type fall to a case-insensitive subtype comparison, so "PNG" and
                // "png" compare equal.
                nRet = string.Compare(_strSubType, other._strSubType, true);
            }

            return nRet;
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // The enum is written by its name, so unrecognised main-type text prints as "Unknown".
            return _mtMainType + "/" + _strSubType;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// An unrecognised or empty main type becomes Unknown rather than throwing.
        /// </summary>
        private GalroRo.Interior.IO.Common.FileDisposition _ParseMainType(string strName)
        {
            string strCleanName = _CleanString(strName);

            try
            {
                // Enum.Parse also accepts numeric strings and comma-separated names, so text such
                // as "1" maps to the member with that value.
                return (GalroRo.Interior.IO.Common.FileDisposition)Enum.Parse(typeof(GalroRo.Interior.IO.Common.FileDisposition), strCleanName, true);
            }
            catch (Exception)
            {
                return GalroRo.Interior.IO.Common.FileDisposition.Unknown;
            }
        }

        private string _CleanString(string strName)
        {
            // A null name throws here, since Trim is called on it. Only surrounding whitespace is
            // removed, and case is kept.
            return strName.Trim();
        }

        #endregion
    }
}
