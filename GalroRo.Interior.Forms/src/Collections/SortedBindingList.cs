using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalroRo.Interior.Forms.Collections
{
    /// <summary>
    /// A BindingList that sorts by a property when a bound grid asks it to (a column header click).
    /// </summary>
    public class SortedBindingList<T> : BindingList<T>
    {
        private bool m_bSorted = false;
        private PropertyDescriptor m_pdSort = null;
        private ListSortDirection m_lsdDirection = ListSortDirection.Ascending;

        /// <summary>
        /// Tells the bound controls that the item's values changed.
        /// </summary>
        public void ItemChanged(T item)
        {
            int intIndex = IndexOf(item);
            if (intIndex >= 0) ResetItem(intIndex);
        }

        protected override bool SupportsSortingCore { get { return true; } }
        protected override bool IsSortedCore { get { return m_bSorted; } }
        protected override PropertyDescriptor SortPropertyCore { get { return m_pdSort; } }
        protected override ListSortDirection SortDirectionCore { get { return m_lsdDirection; } }

        /// <summary>
        /// Sorts the items in place with PropertyComparer and resets the bound controls.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            PropertyComparer pcSort = new PropertyComparer(typeof(T), prop.Name, direction == ListSortDirection.Descending);
            ((List<T>)Items).Sort(delegate(T x, T y) { return pcSort.Compare(x, y); });

            m_pdSort = prop;
            m_lsdDirection = direction;
            m_bSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            m_bSorted = false;
            m_pdSort = null;
        }
    }
}
