/*
 * Holds ListEntry items, each a display text paired with a value, in one ArrayList and exposes
 * them through IList. Add, Insert and the object indexer reject anything that is not a ListEntry.
 * The constructors build the entries from an enum type, or by reflection from a set of objects.
 * One named property gives the display text, and the value is either the object itself or a second
 * named property. The typed and untyped indexers read and write the same list.
 */
using System;
using System.Collections;
using System.Reflection;

namespace GalroRo.Interior.Forms.Collections
{
    /// <summary>
    /// Strongly typed collection of ListEntry objects for ListBox.
    /// </summary>
    public class ListEntryCollection : IList
    {
        #region ListBoxCollection
        /// <summary>
        /// The only storage; every member below reads or changes this list.
        /// </summary>
        private ArrayList alValues = new ArrayList();

        public ListEntryCollection() { }
        /// <summary>
        /// Each enum name becomes the text with underscores turned into spaces, so a member Not_Set
        /// shows as "Not Set", and the value is the parsed enum member. A type that is not an enum
        /// leaves the collection empty.
        /// </summary>
        public ListEntryCollection(Type typeEnum)
        {
            if (typeEnum.IsEnum)
            {
                foreach (string strEnum in Enum.GetNames(typeEnum))
                {
                    alValues.Add(
                        new ListEntry((strEnum.Replace("_", " ")), Enum.Parse(typeEnum,strEnum)));
                }
            }
        }
        /// <summary>
        /// The property is looked up once, on the first item's type, and reused for every item, so
        /// all items must share that type and the property must hold a string. Each entry's value
        /// is the item itself, and an empty sequence gives an empty collection.
        /// </summary>
        public ListEntryCollection(IEnumerable colData, string strNameProperty)
        {
            PropertyInfo pi = null;
            foreach (Object o in colData)
            {
                if (pi == null)
                    pi = o.GetType().GetProperty(strNameProperty);
                alValues.Add(
                    new ListEntry((string)pi.GetValue(o, null), o));
            }
        }
        /// <summary>
        /// Same as the single-property form, except that each entry's value is read from the second
        /// property instead of being the item itself.
        /// </summary>
        public ListEntryCollection(IEnumerable colData,
            string strNameProperty, string strValueProperty)
        {
            PropertyInfo piName = null;
            PropertyInfo piValue = null;
            foreach (Object o in colData)
            {
                if (piName == null)
                    piName = o.GetType().GetProperty(strNameProperty);
                if (piValue == null)
                    piValue = o.GetType().GetProperty(strValueProperty);

                alValues.Add(
                    new ListEntry((string)piName.GetValue(o, null),
                    piValue.GetValue(o, null)));
            }
        }
        /// <summary>
        /// An argument typed as ICollection selects this overload over the IEnumerable one because
        /// it is the more specific type. The items are copied into an array first, and the property
        /// is resolved from element 0. An empty collection skips the lookup and adds no entries.
        /// </summary>
        public ListEntryCollection(ICollection colData, string strNameProperty)
        {
            if (colData.Count > 0)
            {
                Object[] oResult = new Object[colData.Count];
                colData.CopyTo(oResult, 0);
                PropertyInfo piName;

                piName = oResult[0].GetType().GetProperty(strNameProperty);

                for (int nIndex = 0; nIndex < oResult.Length; nIndex++)
                {
                    alValues.Add(
                    new ListEntry((string)piName.GetValue(oResult[nIndex], null), oResult[nIndex]));
                }
            }
        }
        /// <summary>
        /// Works like the overload above, but reads each entry's value from a second property, and
        /// both properties are resolved from element 0.
        /// </summary>
        public ListEntryCollection(ICollection colData,
            string strNameProperty, string strValueProperty)
        {
            if (colData.Count > 0)
            {
                Object[] oResult = new Object[colData.Count];
                colData.CopyTo(oResult, 0);
                PropertyInfo piName;
                PropertyInfo piValue;

                piName = oResult[0].GetType().GetProperty(strNameProperty);
                piValue = oResult[0].GetType().GetProperty(strValueProperty);

                for (int nIndex = 0; nIndex < oResult.Length; nIndex++)
                {
                    alValues.Add(
                    new ListEntry((string)piName.GetValue(oResult[nIndex], null),
                    piValue.GetValue(oResult[nIndex], null)));
                }
            }
        }

        #region IList Members

        public bool IsReadOnly
        {
            get { return false; }
        }

        public ListEntry this[int index]
        {
            get { return (ListEntry)alValues[index]; }
            set { alValues[index] = value; }
        }

        /// <summary>
        /// This is the setter reached through IList, and it checks the type before storing, so the
        /// cast in the typed getter holds for items placed here.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this.alValues[index];
            }
            set
            {
                if (!(value is ListEntry))
                    throw new InvalidCastException("Collection can only contain ListEntry objects");
                alValues[index] = value;
            }
        }

        public void RemoveAt(int index)
        {
            alValues.RemoveAt(index);
        }

        public void Insert(int index, object value)
        {
            if (!(value is ListEntry))
                throw new InvalidCastException("Collection can only contain ListEntry objects");
            alValues.Insert(index, value);
        }

        /// <summary>
        /// Remove, Contains and IndexOf use the ArrayList's own equality on whole ListEntry
        /// objects, not on their Value; _IndexOfValue below matches by value instead.
        /// </summary>
        public void Remove(object value)
        {
            alValues.Remove(value);
        }

        public bool Contains(object value)
        {
            return alValues.Contains(value);
        }

        public void Clear()
        {
            alValues.Clear();
        }

        public int IndexOf(object value)
        {
            return alValues.IndexOf(value);
        }

        public int Add(object value)
        {
            if (!(value is ListEntry))
                throw new InvalidCastException("Collection can only contain ListEntry objects");
            return alValues.Add(value);
        }

        #endregion

        #region ICollection Members

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsSynchronized
        {
            get { return alValues.IsSynchronized; }
        }

        public int Count
        {
            get { return alValues.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            alValues.CopyTo(array, index);
        }

        /// <summary>
        /// Returns this collection rather than the inner ArrayList, while IsSynchronized reports
        /// the ArrayList's flag.
        /// </summary>
        public object SyncRoot
        {
            get { return this; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return alValues.GetEnumerator();
        }
        #endregion

        #endregion
        #region private implementation
        private int _IndexOfValue(object value)
        {
            //this performs a linear search over the entries.
            // the code doesnt look for the exact entry instance,
            // it instead looks for an entry whose Value equals value.
            for (int nIndex = 0; nIndex < alValues.Count; nIndex++)
            {
                // object.Equals treats two nulls as equal and a null against a non-null as
                // unequal, so an entry whose Value is null can be found by passing null.
                if (object.Equals(((ListEntry)alValues[nIndex]).Value, value))
                {
                    return nIndex;
                }
            }
            // -1 when no entry matches, the same convention as IndexOf.
            return -1;
        }
        #endregion
    }
}
