namespace GalroRo.Interior.Forms.Collections
{
    using System;

    /// <summary>
    ///  Provides a collection item that can hold a name and internal value pair.
    /// </summary>
    public class ListEntry : IComparable
    {
        private string _strName;
        private object _objValue;

        /// <summary>
        ///  .ctor
        /// </summary>
        /// <param name="objValue">The value to create the entry from.</param>
        public ListEntry(object objValue)
        {
            // objValue must not be null. Underscores become spaces, so a value whose text is
            // Not_Set displays as "Not Set".
            this._strName = objValue.ToString().Replace("_", " ");
            this._objValue = objValue;
        }

        /// <summary>
        ///  .ctor
        /// </summary>
        /// <param name="strName">The name of the entry.</param>
        /// <param name="objValue">The internal value of the entry.</param>
        public ListEntry(string strName, object objValue)
        {
            this._strName = strName;
            this._objValue = objValue;
        }
        
        /// <summary>
        ///  Get the name of the entry.
        /// </summary>
        public string Name
        {
            get { return this._strName; }
        }

        /// <summary>
        ///  Get the internal value of the entry.
        /// </summary>
        public object Value
        {
            get { return this._objValue; }
        }

        /// <summary>
        ///  Provides a String representation of the entry.
        /// </summary>
        /// <returns>The identifing name for the entry.</returns>
        public override string ToString()
        {
            return this._strName;
        }

        /// <summary>
        ///  Test for equality, by value.
        /// </summary>
        /// <param name="obj">The object to test against.</param>
        /// <returns><see langword="true"/> if the objects are logically equal.
        /// <see langword="false"/> otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Compares the stored value with obj itself, so a list of entries can be searched with
            // IndexOf using the raw value.
            return Object.Equals(this._objValue, obj);
        }

        /// <summary>
        ///  Provides a hash code.
        /// </summary>
        /// <returns>A hashcode based on its main name.</returns>
        public override int GetHashCode()
        {
            return this._strName.GetHashCode();
        }

        /// <summary>
        ///  Compares to another object, of the same or inherited type.
        /// </summary>
        /// <param name="obj">The object to test against.</param>
        /// <returns>An <see langword="int"/> representing how the two objects compare.</returns>
        public int CompareTo(object obj)
        {
            // obj must be a ListEntry, or this cast throws InvalidCastException.
            ListEntry le = (ListEntry) obj;
            // Ordering is by name, ignoring case.
            return string.Compare(this._strName, le._strName, true);
        }
    }
}
