/*
 * Holds one tag's value for a TagValueCollection, converting each assigned value to the data type
 * named by that collection's descriptor for the tag, and ordering values by tag and then by value.
 */
using System;
using System.Data;
using GalroRo.Interior.IO.Common;

namespace GalroRo.Interior.IO.FileTags {

    public class TagValue : IComparable<TagValue> {

        /// <summary>
        /// Has no owner, so assigning its Value throws ReadOnlyException.
        /// </summary>
        public static readonly TagValue Empty = new TagValue(null, new TagID(FileDisposition.Unknown, -1));

        private TagValueCollection _tvcOwner;
        private TagID _tidTagID;
        private object _objValue;

        internal TagValue(TagValueCollection tvcOwner, TagID tidTagID) {
            _tvcOwner = tvcOwner;
            _tidTagID = tidTagID;
        }

        public TagID ID {
            get { return _tidTagID; }
        }

        public object Value {
            get { return _objValue; }
            set {
                if (_tvcOwner == null) throw new ReadOnlyException("Empty TagValue cannot be assigned a value.");
                // Any exception from the descriptor lookup or the conversion stores null instead
                // of failing. With an Int32 descriptor, "42" becomes 42 while "abc" becomes null.
                // Without descriptors, the value is stored as given.
                if (value != null && HaveDescriptors()) {
                    try {
                        _objValue = Convert.ChangeType(value, _tvcOwner.Descriptors[_tidTagID].DataType);
                    } catch (Exception) {
                        _objValue = null;
                    }
                } else {
                    _objValue = value;
                }
            }
        }

        public TagDescriptor Descriptor {
            get {
                if (HaveDescriptors()) {
                    return _tvcOwner.Descriptors[_tidTagID];
                }
                return null;
            }
        }

        /// <summary>
        /// Values are compared with the default comparer only when the IDs match; a null value
        /// orders first.
        /// </summary>
        public int CompareTo(TagValue other) {
            int nCompare = _tidTagID.CompareTo(other.ID);
            if (nCompare == 0) {
                nCompare = System.Collections.Comparer.Default.Compare(_objValue, other.Value);
            }
            return nCompare;
        }

        private bool HaveDescriptors() {
            if (_tvcOwner == null) return false;
            if (_tvcOwner.Descriptors == null) return false;
            return true;
        }
    }
}
