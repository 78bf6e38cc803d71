/*
 * Orders ListViewItems by the text of one sub-item column, so it can be used as a ListView sorter.
 * Column selects the sub-item, and Invert or Reverse flips the direction, so one instance can
 * switch columns or reverse the current one.
 */
using System.Collections;
using System.Windows.Forms;

namespace GalroRo.Interior.Forms.Collections
{
    public class ListViewItemComparer
        : IComparer
    {
        public ListViewItemComparer() : this(0, false) { }
        public ListViewItemComparer(int nColumn) : this(nColumn, false) { }
        public ListViewItemComparer(int nColumn, bool bInvert)
        {
            this.nColumn = nColumn;
            this.bInvert = bInvert;
        }
        public int Column
        {
            get { return nColumn; }
            set { nColumn = value; }
        }
        public bool Invert
        {
            get { return bInvert; }
            set { bInvert = value; }
        }
        public void Reverse() { bInvert = !bInvert; }

        #region IComparer Members
        public int Compare(object x, object y)
        {
            // This is a culture-sensitive text comparison, so numbers sort as text and "10" comes
            // before "9". A column index past an item's sub-items throws.
            int nCompareResult = string.Compare(
                ((ListViewItem)x).SubItems[this.nColumn].Text,
                ((ListViewItem)y).SubItems[this.nColumn].Text);
            // Negating swaps the order, so 1 becomes -1 and 0 stays 0.
            return bInvert ? nCompareResult * -1 : nCompareResult;

        }
        #endregion

        #region private members
        private int nColumn;
        private bool bInvert;
        #endregion
    }
}
