/*
 * Keeps an ordered list of Filter objects for one role, accept or reject, and tracks every change
 * with a version number. Each insert, set, remove and clear, and each change notice from a filter,
 * passes through hooks that set or clear the filter's owner link and bump Version. Filters read
 * their role through the owner link. FilterAcceptReject compares Version with its cached value to
 * decide when to rebuild its sorted test array. The Reverse and Sort methods act on the list
 * directly and leave Version and owners unchanged.
 */
using System;
using System.Collections;
using System.Text;

using System.Runtime.Serialization;

namespace GalroRo.Interior.IO.FileSystem
{
    [Serializable]
    public class FilterCollection : IList, ISerializable
    {
        #region Data members
        /// <summary>
        /// Backing list; a collection made by GetRange shares a view of another collection's list.
        /// </summary>
        private ArrayList   alContainer = null;
        /// <summary>
        /// Only ever incremented, never reset, so consumers compare it for equality rather than
        /// size.
        /// </summary>
        private int         nVersion = 0;
        /// <summary>
        /// Sets the role of every filter owned here. Filter.Accept returns it, and a false value
        /// makes the filter negate its weighting, so reject filters sort before accept filters in
        /// FilterAcceptReject's test array.
        /// </summary>
        private bool        bAccept;
        #endregion

        #region Constructors
        public FilterCollection()
            : this(true)
        {
            // Nothing to do
        }

        /// <summary>
        /// Only code in this assembly can choose the role. FilterAcceptReject builds one accept and
        /// one reject collection this way; public construction always gives accept.
        /// </summary>
        internal FilterCollection(bool bAccept)
        {
            this.alContainer = new ArrayList();
            this.bAccept = bAccept;
        }

        // FilterCollection object to update a ranged Filter object
        private FilterCollection(object objContainer, bool bAccept)
        {
            // Wraps the given list without copying, so both collections see the same filters, and
            // those filters keep their original owner.
            alContainer = (ArrayList)objContainer;
            this.bAccept = bAccept;
        }
        #endregion

        #region ISerializable
        private FilterCollection(SerializationInfo info, StreamingContext context)
        {
            bAccept = info.GetBoolean("Accept");
            this.alContainer = new ArrayList();

            // Load the filters
            for (int x = 0; x < (info.MemberCount - 1); x++)
            {
                // MemberCount - 1 skips the Accept entry, so the loop reads Filter_0 up to the
                // last filter. With three filters MemberCount is 4 and x runs from 0 to 2.
                string strLine = String.Format("Filter_{0}", x);

                // Add sets each filter's owner and bumps Version, so a loaded collection starts
                // with Version equal to its filter count.
                Add(new Filter(info.GetString(strLine)));
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            int     nFilter = 0;

            info.AddValue("Accept", bAccept);

            foreach (Filter fFilter in this)
            {
                // Only expressions are stored, numbered in list order, so the order survives a
                // round trip through the constructor above.
                string      strLine = String.Format("Filter_{0}", nFilter);

                info.AddValue(strLine, fFilter.Expression);

                nFilter++;
            }

        }
        #endregion

        #region Useful (aka accessable) methods
        /// <summary>
        /// Gets the current version of the Filter Collection
        /// </summary>
        public int Version
        {
            get
            {
                return nVersion;
            }
        }

        internal bool _Accept
        {
            get
            {
                return bAccept;
            }
        }

        public int Capacity
        {
            get
            {
                return alContainer.Capacity;
            }
            set
            {
                // ArrayList throws ArgumentOutOfRangeException when the capacity is set below
                // Count.
                alContainer.Capacity = value;
            }
        }

        public void AddRange(ICollection c)
        {
            if (c == null)
            {
                throw new ArgumentNullException("c", "Argument null.");
            }
            else
            {
                // Each filter goes through Add, so every added filter gets this collection as its
                // owner and bumps Version.
                Filter[] afOrder = ICollectionToArray(c);

                foreach (Filter f in afOrder)
                    Add(f);
            }
        }

        public FilterCollection GetRange(int index, int count)
        {
            // The range is a view of this collection's list, not a copy, and its filters stay
            // owned by this collection.
            return new FilterCollection(alContainer.GetRange(index, count), bAccept);
        }

        public void InsertRange(int index, ICollection c)
        {
            if (c == null)
            {
                throw new ArgumentNullException("c", "Argument null.");
            }
            else
            {
                Filter[] afOrder = ICollectionToArray(c);

                // index++ after each insert keeps the inserted filters in their source order:
                // inserting [x, y] at 1 into [a, b] gives [a, x, y, b].
                foreach (Filter f in afOrder)
                    Insert(index++, f);
            }
        }

        public int LastIndexOf(Filter value)
        {
            return alContainer.LastIndexOf(value);
        }

        public int LastIndexOf(Filter value, int startIndex)
        {
            return alContainer.LastIndexOf(value, startIndex);
        }

        public int LastIndexOf(Filter value, int startIndex, int count)
        {
            return alContainer.LastIndexOf(value, startIndex, count);
        }

        /// <summary>
        /// Removes a range of Filters from the collection
        /// </summary>
        /// <param name="index">Index of the Filter to begin the range</param>
        /// <param name="count">Number of Filters to remove</param>
        public void RemoveRange(int index, int count)
        {
            if (index < 0 || count < 0)
            {
                throw new ArgumentOutOfRangeException((index < 0) ? "index" : "count", "Argument out of range.");
            }

            // Example: with 5 filters, index 3 and count 3 ask for more than the two filters
            // available and throw.
            if ((alContainer.Count - index) < count)
            {
                throw new ArgumentException("Argument invalid offset.");
            }

            while (count > 0)
            {
                // Removing from the last position down keeps the lower indexes valid. Index 2 and
                // count 3 remove 4, then 3, then 2, each through RemoveAt, so owner and Version
                // update per filter.
                RemoveAt(index + count - 1);
                count--;
            }
        }

        public void Reverse()
        {
            alContainer.Reverse();
        }

        /// <summary>
        /// Reverses the order of a range of Filter objects in the collection
        /// </summary>
        /// <param name="index">Start index</param>
        /// <param name="count">Number of objects to reverse</param>
        public void Reverse(int index, int count)
        {
            alContainer.Reverse(index, count);
        }

        /// <summary>
        /// Copy a range of filters into a collection and overwrite the possitions of the existing filters
        /// </summary>
        /// <param name="index">First possition of a copied filter, this is an overwrite</param>
        /// <param name="c">Filter collection to copy</param>
        public void SetRange(int index, ICollection c)
        {
            if (c == null)
            {
                throw new ArgumentNullException("c", "Argument null.");
            }
            else
            {
                Filter[] afRange = ICollectionToArray(c);

                foreach (Filter f in afRange)
                {
                    // Positions that exist are overwritten through the indexer and the rest are
                    // appended. With 3 filters, SetRange(2, [x, y, z]) replaces item 2 with x,
                    // then adds y and z.
                    if (index < alContainer.Count)
                    {
                        this[index] = f;
                    }
                    else
                    {
                        Add(f);
                    }

                    index++;
                }
            }
        }
        
        public void Sort()
        {
            alContainer.Sort();
        }

        public void Sort(IComparer comparer)
        {
            alContainer.Sort(comparer);
        }

        public void Sort(int index, int count, IComparer comparer)
        {
            alContainer.Sort(index, count, comparer);
        }

        public Filter[] ToArray()
        {
            Filter[]    afCopy;
            object[]    aobjFilters = alContainer.ToArray();

            afCopy = new Filter[aobjFilters.Length];

            // ArrayList.ToArray gives object[]; copying into a Filter[] casts each element.
            aobjFilters.CopyTo(afCopy, 0);

            return afCopy;
        }

        /// <summary>
        /// Reduces the capacity of the container to the count
        /// </summary>
        public void TrimToSize()
        {
            alContainer.TrimToSize();
        }
        #endregion

        #region Collection Overiddes
        /// <summary>
        /// Owners are cleared while the filters are still in the list, because Clear empties it
        /// right after. The whole clear bumps Version only once.
        /// </summary>
        protected virtual void OnClear()
        {
            // Remove the owner notification
            foreach (Filter f in alContainer)
            {
                f._Owner = null;
            }

            // Notify our consumer
            nVersion++;
        }

        protected virtual void OnClearComplete()
        {
        }

        protected virtual void OnInsert(int index, Filter value)
        {
        }

        protected virtual void OnInsertComplete(int index, Filter value)
        {
            // The owner link lets Filter.Accept read bAccept and routes Expression changes to
            // OnItemChanged. Changing the link also resets the filter's cached weighting, so it is
            // recomputed with the right sign.
            value._Owner = this;

            // Notify our consumer
            nVersion++;
        }

        protected virtual void OnRemove(int index, Filter value)
        {
        }

        protected virtual void OnRemoveComplete(int index, Filter value)
        {
            // With the link cleared, a removed filter reports Accept as true again.
            value._Owner = null;

            // Notify our consumer
            nVersion++;
        }

        protected virtual void OnSet(int index, Filter value)
        {
        }

        protected virtual void OnSetComplete(int index, Filter value)
        {
            value._Owner = this;

            // Notify our consumer
            nVersion++;
        }
        #endregion

        #region Internal use
        // Change notify
        internal void OnItemChanged(Filter filtChange)
        {
            // Update the version
            nVersion++;
        }
        #endregion

        // First IList implementation, typesafe
        public Filter this[int index]
        {
            get
            {
                return (Filter)alContainer[index];
            }

            set
            {
                OnSet(index, value);
                alContainer[index] = value;
                OnSetComplete(index, value);
            }
        }

        public int Add(Filter value)
        {
            OnInsert(alContainer.Count, value);
            // OnInsert receives Count as the expected index. ArrayList.Add returns the actual
            // index, which goes to OnInsertComplete and to the caller.
            int nDex = alContainer.Add(value);
            OnInsertComplete(nDex, value);
            return nDex;
        }

        public bool Contains(Filter value)
        {
            return alContainer.Contains(value);
        }

        public int IndexOf(Filter value)
        {
            return alContainer.IndexOf(value);
        }

        public void Insert(int index, Filter value)
        {
            OnInsert(index, value);
            alContainer.Insert(index, value);
            OnInsertComplete(index, value);
        }

        public void Remove(Filter value)
        {
            // A filter that is not in the collection gives -1 here, and the RemoveAt below then
            // throws ArgumentOutOfRangeException.
            int nDex = IndexOf(value);
            OnRemove(nDex, value);
            alContainer.RemoveAt(nDex);
            OnRemoveComplete(nDex, value);
        }

        #region ICollection Implementation
        // Public properties
        public bool IsFixedSize
        {
            get
            {
                return alContainer.IsFixedSize;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return alContainer.IsReadOnly;
            }
        }
        #endregion

        #region IList Implementation
        object IList.this[int index]
        {
            get
            {
                return alContainer[index];
            }

            set
            {
                // null fails the is test, so the IList members throw InvalidCastException for null
                // just as for any value that is not a Filter.
                if (value is Filter)
                {
                    OnSet(index, (Filter)value);
                    alContainer[index] = value;
                    OnSetComplete(index, (Filter)value);
                }
                else
                {
                    throw new InvalidCastException();
                }
            }
        }

        // Interface methods
        int IList.Add(object value)
        {
            if (value is Filter)
            {
                OnInsert(alContainer.Count, (Filter)value);
                int nDex = alContainer.Add(value);
                OnInsertComplete(nDex, (Filter)value);
                return nDex;
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        public void Clear()
        {
            // The order matters: OnClear still needs the filters in the list to clear their
            // owners.
            OnClear();
            alContainer.Clear();
            OnClearComplete();
        }

        bool IList.Contains(object value)
        {
            if (value is Filter)
            {
                return alContainer.Contains(value);
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        int IList.IndexOf(object value)
        {
            if (value is Filter)
            {
                return alContainer.IndexOf(value);
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        void IList.Insert(int index, object value)
        {
            if (value is Filter)
            {
                OnInsert(index, (Filter)value);
                alContainer.Insert(index, value);
                OnInsertComplete(index, (Filter)value);
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        void IList.Remove(object value)
        {
            if (value is Filter)
            {
                // Uses the same lookup as the typed Remove, so a missing filter leads to the same
                // exception.
                int nDex = ((IList)this).IndexOf(value);
                OnRemove(nDex, (Filter)value);
                alContainer.RemoveAt(nDex);
                OnRemoveComplete(nDex, (Filter)value);
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        public void RemoveAt(int index)
        {
            // The filter is read before removal so OnRemoveComplete can clear its owner.
            Filter f = this[index];
            OnRemove(index, f);
            alContainer.RemoveAt(index);
            OnRemoveComplete(index, f);
        }
        #endregion

        #region ICollection implementation
        // Public Methods (first typesafe)
        public void CopyTo(Filter[] array, int index)
        {
            // FilterAcceptReject calls this with an offset to place accept and reject filters in
            // one array; the array must have room from index on.
            alContainer.CopyTo(array, index);
        }

        // Public Properties
        public int Count
        {
            get
            {
                return alContainer.Count;
            }
        }

        // Interface properties
        public bool IsSynchronized
        {
            get
            {
                return alContainer.IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return alContainer.SyncRoot;
            }
        }

        // Interface methods
        void ICollection.CopyTo(Array array, int index)
        {
            alContainer.CopyTo(array, index);
        }
        #endregion

        #region IEnumerable implementation
        IEnumerator IEnumerable.GetEnumerator()
        {
            // foreach over the collection uses this enumerator. Changing the collection during the
            // loop makes the wrapped ArrayList enumerator throw InvalidOperationException on the
            // next move.
            return new Enumerator(this);
        }
        #endregion

        #region Private Methods
        private Filter[] ICollectionToArray(ICollection c)
        {
            Filter[] afOrder = new Filter[c.Count];
            // Copying into a typed array first means AddRange, InsertRange and SetRange iterate a
            // snapshot, even when c is this collection. Elements that cannot be cast to Filter
            // make the copy throw.
            c.CopyTo(afOrder, 0);
            return afOrder;
        }
        #endregion

        #region Optimized Enumerator
        // Version sensitive optimized enumerator, same as ArrayList
        internal class Enumerator : IEnumerator
        {
            #region Data members
            private FilterCollection    colParent;
            private IEnumerator         ieWrapped;
            #endregion

            #region Constructors
            internal Enumerator(FilterCollection colParent)
            {
                this.colParent  = colParent;
                // Takes the list's enumerator when the loop starts, so the list's own version
                // check applies for the whole loop.
                this.ieWrapped  = this.colParent.alContainer.GetEnumerator();
            }
            #endregion

            #region Non-interface Implementation
            // Typesafe properties first, non interface
            public Filter Current
            {
                get
                {
                    return (Filter)ieWrapped.Current;
                }
            }
            #endregion

            #region Interface Implementation
            // Properties
            object IEnumerator.Current
            {
                get
                {
                    return ieWrapped.Current;
                }
            }

            // Methods
            public bool MoveNext()
            {
                return ieWrapped.MoveNext();
            }

            public void Reset()
            {
                ieWrapped.Reset();
            }
            #endregion
        }
        #endregion
    }
}
