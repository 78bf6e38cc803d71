using System;
using System.Collections.Generic;
using GalroRo.Interior.IO.Common;

namespace GalroRo.Interior.IO.FileTags
{
	/// <summary>
	/// Collection of tag values for a file/directory
	/// </summary>
	/// <remarks>
	/// This collection will dynamically adjust based on content settings
	/// coming from the underlying tag container.  If a tag value has been
	/// dynamically created or has been created as a standard tag, it can
	/// be removed immediately from the collection.  If the underlying tag
	/// container has tag value stored, it will be dropped from the collection
	/// if it no longer exists in the original container.
	/// </remarks>
	public class TagValueCollection
	{
		private TagDescriptorCollection _tdcDescriptors = null;
		/// <summary>
		/// Compared with Descriptors.DeleteVersion. A mismatch prunes values whose ID the
		/// descriptors no longer hold.
		/// </summary>
		private int _intDescriptorVersion = 0;
		private Dictionary<TagID, TagValue> _dictValues = new Dictionary<TagID, TagValue>();
		#region Init
		/// <summary>
		/// Constructs an empty tag collection
		/// </summary>
		public TagValueCollection() { }
		/// <summary>
		/// Constructs a tag collection from a current tag descriptor collection
		/// </summary>
		public TagValueCollection(TagDescriptorCollection tdcDescriptors)
		{
			_tdcDescriptors = tdcDescriptors;
		}
		#endregion

		/// <summary>
		/// The total number of tag values
		/// </summary>
		public int Count
		{
			get
			{
				// Sync first so Count excludes values whose descriptors were deleted since the
				// last access.
				SyncDescriptorsVersion();
				return _dictValues.Count;
			}
		}
		/// <summary>
		/// Provides an indexed data method for the tag values
		/// </summary>
		/// <param name="tidIndex">The tag ID for the specific value</param>
		/// <remarks>
		/// This method will return NULL if the object doesn't exist
		/// in the collection
		/// </remarks>
		public TagValue this[TagID tidIndex]
		{
			get
			{
				SyncDescriptorsVersion();
				TagValue tvReturn;
				// A missing ID never yields null. It throws ArgumentOutOfRangeException when
				// descriptors are set and lack the ID, and otherwise returns TagValue.Empty.
				if (!_dictValues.TryGetValue(tidIndex, out tvReturn))
				{
					CheckIDInDescriptors(tidIndex);
					return TagValue.Empty;
				}
				else
				{
					return tvReturn;
				}
			}
		}
		/// <summary>
		/// Identifies the descriptor collection being monitored for dynamic changes
		/// </summary>
		public TagDescriptorCollection Descriptors
		{
			get
			{
				return _tdcDescriptors;
			}
			set
			{
				// Assigning the same instance is a no-op. Resetting the version to 0 forces
				// pruning against the new descriptors unless their DeleteVersion is also 0.
				if (!object.Equals(_tdcDescriptors, value))
				{
					_tdcDescriptors = value;
					_intDescriptorVersion = 0;
					SyncDescriptorsVersion();
					UpdateValueTypes();
				}
			}
		}

		/// <summary>
		/// Adds a new Tag ID and returns a tag value
		/// </summary>
		/// <param name="tidAdd">The already initialized tag ID to add</param>
		/// <remarks>
		/// If an object with the ID already exists within the collection, then
		/// it will be returned instead of creating a new tag
		/// </remarks>
		public TagValue Add(TagID tidAdd)
		{
			TagValue tvReturn;

			// An existing ID is returned unchanged. A new ID must be present in the descriptors
			// when they are set, otherwise ArgumentOutOfRangeException is thrown before anything
			// is added.
			if (!_dictValues.TryGetValue(tidAdd, out tvReturn))
			{
				CheckIDInDescriptors(tidAdd);
				
				//If we are using the explicit constructor, assume it should be added
				tvReturn = new TagValue(this, tidAdd);
				_dictValues.Add(tidAdd, tvReturn);
			}

			//Return the new item
			return tvReturn;
		}
		/// <summary>
		/// Adds a new tag ID and tag value
		/// </summary>
		public TagValue Add(TagID tidAdd, object objValue)
		{
			TagValue tvAdd = Add(tidAdd);
			// Runs for an existing tag too, so its previous value is overwritten.
			tvAdd.Value = objValue;
			return tvAdd;
		}
		/// <summary>
		/// Adds a tag ID using category and ID
		/// </summary>
		/// <param name="tcCategory">The category of the tag ID</param>
		/// <param name="tID">The ID to use</param>
		/// <remarks>
		/// If the tag doesn't exist, it will be created and added to the collection - 
		/// if it contains a valid tag value, it will be used.  If the tag already exists
		/// within the collection, it will be returned instead of a new tag
		/// </remarks>
		public TagValue Add(FileDisposition tcCategory, int tID)
		{
			return Add(new TagID(tcCategory, tID));
		}
		/// <summary>
		/// Adds a tag ID using category and ID
		/// </summary>
		/// <typeparam name="T">The type that can be converted to a tag ID int</typeparam>
		/// <param name="tcCategory">The category of the tag ID</param>
		/// <param name="tID">The ID to use</param>
		public TagValue Add<T>(FileDisposition tcCategory, T tID)
		{
			// Convert.ChangeType accepts enums and other IConvertible values, so long 5 becomes 5.
			// A non-convertible value throws InvalidCastException, and one outside the int range
			// throws OverflowException.
			return Add(new TagID(tcCategory, (int)Convert.ChangeType(tID, typeof(int))));
		}
		/// <summary>
		/// Adds a tag ID using category, ID, and the default value
		/// </summary>
		/// <param name="tcCategory">The category of the tag ID</param>
		/// <param name="tID">The ID to use</param>
		/// <param name="objValue">The default value to use</param>
		/// <remarks>
		/// If the tag doesn't exist, it will be created and added to the collection - 
		/// if it contains a valid tag value, it will be used.  If the tag already exists
		/// within the collection, it will be used instead of a new tag and the value
		/// will be overwritten with the specified value
		/// </remarks>
		public TagValue Add(FileDisposition tcCategory, int tID, object objValue)
		{
			TagValue tvAdd = Add(new TagID(tcCategory, tID));
			tvAdd.Value = objValue;
			return tvAdd;
		}
		
		/// <summary>
		/// Removes an item from the tag collection
		/// </summary>
		/// <param name="tidRemove">The ID to remove</param>
		public void Remove(TagID tidRemove)
		{
			// Not checked against the descriptors. Removing an ID that is not present does
			// nothing.
			_dictValues.Remove(tidRemove);
		}
		/// <summary>
		/// Removes an item from the tag collection
		/// </summary>
		/// <param name="tcCategory">The category to remove</param>
		/// <param name="tID">The ID to remove</param>
		public void Remove(FileDisposition tcCategory, int tID)
		{
			_dictValues.Remove(new TagID(tcCategory, tID));
		}

		/// <summary>
		/// Determines if the specified category exists within the collection
		/// </summary>
		public bool Contains(FileDisposition tcCategory)
		{
			SyncDescriptorsVersion();

			foreach (TagID tidCheck in _dictValues.Keys)
			{
				if (tidCheck.Category == tcCategory)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Determines if the descriptors already contain the ID
		/// </summary>
		/// <param name="tidIndex">The ID to check</param>
		public bool Contains(TagID tidIndex)
		{
			SyncDescriptorsVersion();
			return _dictValues.ContainsKey(tidIndex);
		}

		/// <summary>
		/// Enumerates the collection of Tag IDs
		/// </summary>
		/// <returns>An enumeration sequence that is bound to the object by reference</returns>
		public IEnumerable<TagID> TagIDs()
		{
			// Lazy and unsynced. Calling Count, the indexer or Contains while enumerating can
			// prune the dictionary and make the enumeration throw InvalidOperationException.
			foreach (KeyValuePair<TagID, TagValue> kvpItem in _dictValues)
			{
				yield return kvpItem.Key;
			}
		}

		private void CheckIDInDescriptors(TagID tidCheck)
		{
			if (_tdcDescriptors == null) return;

			if (!_tdcDescriptors.Contains(tidCheck))
			{
				throw new ArgumentOutOfRangeException("The Tag ID does not exist in the tag descriptors.");
			}
		}
		private void SyncDescriptorsVersion()
		{
			if (_tdcDescriptors == null) return;

			if (_tdcDescriptors.DeleteVersion != _intDescriptorVersion)
			{
				//This can alter the tag collection since the underlying dictionary may
				//have been changed by the tag stream
				Stack<TagID> stkRemove = new Stack<TagID>();
				// Keys are collected first because removing from a Dictionary while enumerating it
				// throws InvalidOperationException.
				foreach (KeyValuePair<TagID, TagValue> kvpItem in _dictValues)
				{
					if (!_tdcDescriptors.Contains(kvpItem.Key))
					{
						stkRemove.Push(kvpItem.Key);
					}
				}
				while(stkRemove.Count > 0)
				{
					_dictValues.Remove(stkRemove.Pop());
				}
				_intDescriptorVersion = _tdcDescriptors.DeleteVersion;
			}
		}
		private void UpdateValueTypes()
		{
			if (_tdcDescriptors == null) return;

			//Make sure all the local values match those in the descriptors
			foreach (KeyValuePair<TagID, TagValue> kvpValue in _dictValues)
			{
				// The self-assignment is deliberate. It passes each value through the
				// TagValue.Value setter again after the descriptors change.
				kvpValue.Value.Value = kvpValue.Value.Value;
			}
		}
	}
}
