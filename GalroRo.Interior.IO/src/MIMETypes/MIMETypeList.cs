/*
 * Keeps a sorted list of MIMEType entries with no duplicates. Each insert binary-searches for its
 * position and skips entries that compare equal. Compiled strings are split on ';' and each piece
 * is parsed by MIMEType. ToString writes main/sub pairs joined by "; ".
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace GalroRo.Interior.IO.MIMETypes
{
    public class MIMETypeList
    {
        private List<MIMEType> _lstTypes = new List<MIMEType>();

        public MIMETypeList()
        {
        }

        public MIMETypeList(string strCompiledNew)
        {
            Add(strCompiledNew);
        }

        #region Public Methods

        public void Add(MIMEType mtNew)
        {
            _InsertEntry(mtNew);
        }

        public void Add(string strCompiledTypes)
        {
            string[] astrParts = strCompiledTypes.Split(new char[] { ';' });

            foreach (string strEntry in astrParts)
            {
                _InsertEntry(new MIMEType(strEntry));
            }
        }

        #endregion

        #region Implementations

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            int nCount = 0;
            foreach (MIMEType mtEntry in _lstTypes)
            {
                if (nCount > 0) { sb.Append("; "); }

                sb.Append(mtEntry.MainType);
                sb.Append('/');
                sb.Append(mtEntry.SubType);

                ++nCount;
            }

            return sb.ToString();
        }

        #endregion

        #region Private Methods

        private void _InsertEntry(MIMEType mtNew)
        {
            // A miss returns the complement of the insertion index. For example, in [a, c],
            // searching for b returns ~1 = -2, and ~(-2) = 1 puts b between them. An equal entry
            // returns its index of 0 or more, so the duplicate is dropped.
            int nExisting = _lstTypes.BinarySearch(mtNew);
            if (nExisting < 0)
            {
                _lstTypes.Insert(~nExisting, mtNew);
            }
        }

        #endregion
    }
}
