/*
 * Keeps a registry of tag descriptors keyed by TagID, where each key pairs a FileDisposition
 * category with an integer id. Adding never replaces an entry that is already there. The generic
 * overloads convert an id value of type T to Int32 before building the key. Removals bump a delete
 * counter that internal callers can read to notice deletions, while additions leave it unchanged.
 * SyncFrom makes this collection's keys match another collection's, and the query methods filter
 * or group descriptors by category.
 */
using System;
using System.Collections.Generic;
using GalroRo.Interior.IO.Common;

namespace GalroRo.Interior.IO.FileTags
{
	public class TagDescriptorCollection
	{

		#region properties

		public int Count
		{
			get
			{
				return _dictDesciptors.Count;
			}
		}

		public TagDescriptor this[TagID tidIndex]
		{

			get
			{
				// Throws KeyNotFoundException for an unregistered ID, so callers unsure of
				// presence should check Contains first.
				return (_dictDesciptors[tidIndex]);

			}
		}

		/// <summary>
		/// Counts removal calls, not removed entries: one per Remove call and one per SyncFrom that
		/// removed anything.
		/// </summary>
		internal int DeleteVersion { get { return _intDeleteVersion; } }

		#endregion


		#region public instance methods


		public void Add(TagDescriptor tdAdd)
		{

			// The first descriptor registered for an ID wins, and later duplicates are silently
			// dropped.
			if (!_dictDesciptors.ContainsKey(tdAdd.ID))
			{
				_dictDesciptors.Add(tdAdd.ID, tdAdd);
			}
		}


		public TagDescriptor Add(TagID tidAdd, TypeCode tcDataType, string strDescription)
		{

			TagDescriptor tdAppend;

			// When the ID is already registered, the existing descriptor is returned unchanged and
			// the given data type and description are ignored.
			if (!_dictDesciptors.TryGetValue(tidAdd, out tdAppend))
			{
				tdAppend = new TagDescriptor(tidAdd, tcDataType, strDescription);

				_dictDesciptors.Add(tidAdd, tdAppend);
			}

			return (tdAppend);
		}

		public TagDescriptor Add<T>(FileDisposition tcCategory, T tID, TypeCode tcDataType, string strDescription)
		{

			// Convert.ChangeType throws if T cannot be converted to Int32 or the value is out of
			// Int32 range.
			return (
				Add(
					new TagID(tcCategory, (int) Convert.ChangeType(tID, typeof(Int32))),
					tcDataType,
					strDescription)
				);

		}

		public void Remove(TagID tidAdd)
		{

			_dictDesciptors.Remove(tidAdd);
			// Incremented even when the key was absent and nothing was removed.
			_intDeleteVersion++;
		}

		public void Remove<T>(FileDisposition tcCategory, T tID)
		{
			_dictDesciptors.Remove(new TagID(tcCategory, (int)Convert.ChangeType(tID, typeof(Int32))));
			_intDeleteVersion++;
		}

		public bool Contains(TagID tidIndex)
		{
			return (_dictDesciptors.ContainsKey(tidIndex));
		}

		public IEnumerable<TagID> TagIDs()
		{

			// Yields keys lazily, so changing the collection while a caller is still enumerating
			// makes the dictionary enumerator throw.
			foreach (KeyValuePair<TagID, TagDescriptor> kvpDescriptor in _dictDesciptors)
			{
				yield return kvpDescriptor.Key;
			}
		}


		public void AddStandardAudioTags()
		{

			// Safe to call repeatedly, because Add keeps existing entries, so a second call adds
			// nothing and keeps any earlier descriptions.
			Add(FileDisposition.Audio, AudioTag.Title, TypeCode.String, "Title");
			Add(FileDisposition.Audio, AudioTag.Artist, TypeCode.String, "Artist");
			Add(FileDisposition.Audio, AudioTag.Album, TypeCode.String, "Album");
			Add(FileDisposition.Audio, AudioTag.Track, TypeCode.Int32, "Track");
			Add(FileDisposition.Audio, AudioTag.TrackCount, TypeCode.Int32, "Track Count");
			Add(FileDisposition.Audio, AudioTag.Year, TypeCode.String, "Year");
			Add(FileDisposition.Audio, AudioTag.Genre, TypeCode.String, "Genre");
			Add(FileDisposition.Audio, AudioTag.Comment, TypeCode.String, "Comment");
			Add(FileDisposition.Audio, AudioTag.BitRate, TypeCode.String, "Bit Rate");
			Add(FileDisposition.Audio, AudioTag.Length, TypeCode.String, "Length");
		}


		public void AddStandardImageTags()
		{

			Add(FileDisposition.Image, ImageTag.DateTaken, TypeCode.DateTime, "Date Taken");
			Add(FileDisposition.Image, ImageTag.Width, TypeCode.Int32, "Width");
			Add(FileDisposition.Image, ImageTag.Height, TypeCode.Int32, "Height");
			Add(FileDisposition.Image, ImageTag.Orientation, TypeCode.String, "Orientation");
			Add(FileDisposition.Image, ImageTag.ResolutionUnit, TypeCode.String, "Resolution Unit");
			Add(FileDisposition.Image, ImageTag.Artist, TypeCode.String, "Artist");
			Add(FileDisposition.Image, ImageTag.Description, TypeCode.String, "Description");
			Add(FileDisposition.Image, ImageTag.Comment, TypeCode.String, "Comment");
			Add(FileDisposition.Image, ImageTag.CameraMake, TypeCode.String, "Camera Make");
			Add(FileDisposition.Image, ImageTag.CameraModel, TypeCode.String, "Camera Model");
			Add(FileDisposition.Image, ImageTag.FStop, TypeCode.String, "F-Stop");
			Add(FileDisposition.Image, ImageTag.ExposureTime, TypeCode.String, "ExposureTime");
			Add(FileDisposition.Image, ImageTag.ISOSpeed, TypeCode.String, "ISO Speed");
			Add(FileDisposition.Image, ImageTag.ExposureBias, TypeCode.String, "Exposure Bias");
			Add(FileDisposition.Image, ImageTag.SubjectDistance, TypeCode.String, "Subject Distance");
			Add(FileDisposition.Image, ImageTag.FocalLength, TypeCode.Double, "Focal Length");
			Add(FileDisposition.Image, ImageTag.MaxAperture, TypeCode.String, "Max Aperture");
			Add(FileDisposition.Image, ImageTag.MeterMode, TypeCode.String, "Meter Mode");
			Add(FileDisposition.Image, ImageTag.LightSource, TypeCode.String, "Light Source");
			Add(FileDisposition.Image, ImageTag.FlashMode, TypeCode.String, "Flash Mode");
		}


		public List<TagDescriptor> GetCategoryIDs(FileDisposition tcSelect)
		{

			List<TagDescriptor> lstSelected = new List<TagDescriptor>();

			foreach (TagDescriptor tdDescribed in _dictDesciptors.Values)
			{
				if (tdDescribed.ID.Category == tcSelect)
				{
					lstSelected.Add(tdDescribed);
				}
			}

			// Sorts by Description with culture-sensitive comparison, so Audio tags come back as
			// Album, Artist, Bit Rate and so on, regardless of id order.
			lstSelected.Sort((TagDescriptor left, TagDescriptor right) => { return (string.Compare(left.Description, right.Description)); });

			return (lstSelected);

		}


		public Dictionary<FileDisposition, List<TagDescriptor>> GetCategorisedIDs()
		{

			// Only categories that have at least one descriptor get a key, and each list stays in
			// dictionary order, unsorted.
			Dictionary<FileDisposition, List<TagDescriptor>> dictCategories = new Dictionary<FileDisposition, List<TagDescriptor>>();

			List<TagDescriptor> lstDescriptors;

			foreach (TagDescriptor tdDescribed in _dictDesciptors.Values)
			{
				if (!dictCategories.TryGetValue(tdDescribed.ID.Category, out lstDescriptors))
				{
					lstDescriptors = new List<TagDescriptor>();
					dictCategories.Add(tdDescribed.ID.Category, lstDescriptors);

				}
				lstDescriptors.Add(tdDescribed);
			}

			return (dictCategories);
		}


		public bool SyncFrom(TagDescriptorCollection tdcSource, out int intAdded, out int intRemoved)
		{

			intAdded = 0;

			foreach (KeyValuePair<TagID, TagDescriptor> kvpSource in tdcSource._dictDesciptors)
			{
				if (!_dictDesciptors.ContainsKey(kvpSource.Key))
				{
					// The source's descriptor instances are shared, not copied, so later changes
					// to one are seen through both collections.
					_dictDesciptors.Add(kvpSource.Key, kvpSource.Value);
					intAdded++;
				}
			}

			// Keys are gathered first because removing from the dictionary inside the foreach
			// below would throw InvalidOperationException.
			Stack<TagID> stkDelete = new Stack<TagID>();

			intRemoved = 0;

			foreach (KeyValuePair<TagID, TagDescriptor> kvpTarget in _dictDesciptors)
			{
				if (!tdcSource._dictDesciptors.ContainsKey(kvpTarget.Key))
				{
					stkDelete.Push(kvpTarget.Key);
					intRemoved++;
				}
			}

			if (intRemoved > 0)
			{
				while (stkDelete.Count > 0)
				{
					_dictDesciptors.Remove(stkDelete.Pop());
				}

				// Bumped once per sync, however many entries were removed.
				_intDeleteVersion++;
			}

			// Example: if the source has keys A and B and this collection has B and C, A is added
			// and C removed, giving 1 and 1, and the method returns true.
			return ((intAdded > 0) || (intRemoved > 0));
		}

		#endregion

		#region private vars

		Dictionary<TagID, TagDescriptor> _dictDesciptors = new Dictionary<TagID, TagDescriptor>();

		private int _intDeleteVersion = 0;

		#endregion


	}
}
