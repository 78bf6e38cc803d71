/*
 * Keeps the children of one directory in an array sorted by case-insensitive name, so every
 * lookup, insert and removal goes through a binary search on the name. When a device is reachable
 * through the owner directory, the public Add, Rename, Move, Delete and DeleteAll hand the change
 * to the device's Physical methods. Otherwise they edit the array directly through the underscore
 * methods. Those methods keep the array, the file and directory counters and each entry's parent
 * in step, and report changes through the device's OnFileChange. A version number is bumped on
 * structural changes so the enumerator can detect edits made while it runs.
 */
using System;
using System.Collections;
using System.IO;

namespace GalroRo.Interior.IO.FileSystem {

	public class FileCollection : ICollection {

		/// <summary>
		/// With no owner there is no device, so every public change is applied in memory and
		/// IsReadOnly reports false.
		/// </summary>
		public FileCollection() : this(null) { }

		private const int _defaultCapacity = 16;

		/// <summary>
		/// Only the first nArrSize slots hold entries, in ascending order under FileNameComparer;
		/// the slots after them are null.
		/// </summary>
		private File[] afValues;
		private Directory dirOwner = null;
		private IComparer compName;

		private int nArrSize = 0;
		/// <summary>
		/// Bumped by each insert, removal and clear so an Enumerator can tell that the array
		/// changed under it.
		/// </summary>
		private int nVersion = 0;

		/// <summary>
		/// The underscore methods adjust these counters alongside each insert or removal, according
		/// to the kind of entry involved.
		/// </summary>
		private int nFileCount = 0;
		private int nDirCount = 0;

		internal FileCollection(Directory dirOwner) {
			this.dirOwner = dirOwner;
			afValues = new File[_defaultCapacity];
			compName = new FileNameComparer();
		}

		/// <summary>
		/// With a device, this only asks the device to add the file and leaves the array untouched;
		/// without one, _Add filters the file and then inserts it or updates the existing entry in
		/// memory.
		/// </summary>
		public void Add(File fileAdd) {
			Device dev = Root;
			if (dev != null) {
				dev.PhysicalAdd(dirOwner, fileAdd);
			} else {
				_Add(fileAdd);
			}
		}

		/// <summary>
		/// A file whose parent is not this collection's owner is ignored without error.
		/// </summary>
		public void Rename(File fileRename, string strTo) {
			if (IsMine(fileRename)) {
				Device dev = Root;
				if (dev != null) {
					dev.PhysicalRename(fileRename, strTo);
				} else {
					_Rename(fileRename, strTo);
				}
			}
		}

		/// <summary>
		/// Moving to the owner directory itself does nothing. Without a device, the entry leaves
		/// this array with its counter lowered and no Deleted event, then is handed to the
		/// destination collection's _Add.
		/// </summary>
		public void Move(File fileMove, Directory dirDest) {
			if (IsMine(fileMove)) {
				if (dirDest != dirOwner) {
					Device dev = Root;
					if (dev != null) {
						dev.PhysicalMove(fileMove, dirDest);
					} else {
						if (fileMove.IsDirectory()) nDirCount--; else nFileCount--;
						ArrRemove(fileMove);
						fileMove._Parent = null;
						dirDest._Children._Add(fileMove);
					}
				}
			}
		}

		/// <summary>
		/// A directory is emptied recursively before the entry itself is deleted, so its contents
		/// go first, whether on the device or in memory.
		/// </summary>
		public void Delete(File fileDelete) {
			if (IsMine(fileDelete)) {
				Device dev = Root;
				Directory dir = DirectoryCast(fileDelete);
				if (dir != null) {
					dir.Files.DeleteAll(true);
				}
				if (dev != null) {
					dev.PhysicalDelete(fileDelete);
				} else {
					_Remove(fileDelete);
				}
			}
		}

		/// <summary>
		/// Entries are gathered into stacks before anything is deleted, because each removal shifts
		/// the array and would upset an index loop over it. Files are deleted before directories,
		/// and the stacks pop each group in reverse array order.
		/// </summary>
		public void DeleteAll(bool bRecurse) {
			Device dev = Root;
			Stack stkFile = new Stack();
			Stack stkDir = new Stack();
			for (int i = 0; i < nArrSize; i++) {
				File file = afValues[i];
				if (file.IsDirectory()) {
					stkDir.Push(file);
				} else {
					stkFile.Push(file);
				}
			}
			while (stkFile.Count > 0) {
				if (dev != null) {
					dev.PhysicalDelete((File)stkFile.Pop());
				} else {
					_Remove((File)stkFile.Pop());
				}
			}
			// Without a device, _Remove clears a directory's child collection even when bRecurse
			// is false.
			while (stkDir.Count > 0) {
				File file = (File)stkDir.Pop();
				if (bRecurse) {
					Directory dir = DirectoryCast(file);
					if (dir != null) {
						dir.Files.DeleteAll(bRecurse);
					}
				}
				if (dev != null) {
					dev.PhysicalDelete(file);
				} else {
					_Remove(file);
				}
			}
		}

		public File GetByIndex(int nIndex) {
			return this[nIndex];
		}

		public bool Contains(string key) {
			return (ArrLocatePosition(key) >= 0);
		}

		/// <summary>
		/// Matches by name only, so a different File object with the same name, in any letter case,
		/// also counts as contained.
		/// </summary>
		public bool Contains(File value) {
			return (ArrLocatePosition(value.Name) >= 0);
		}

		/// <summary>
		/// For an absent name this returns the bitwise complement of the insertion point, not -1:
		/// with "a" and "c" stored, "b" gives -2.
		/// </summary>
		public int IndexOfFile(string key) {
			return ArrLocatePosition(key);
		}

		public int IndexOfFile(File value) {
			return ArrLocatePosition(value.Name);
		}

		/// <summary>
		/// Reads the backing array directly, so an index from Count up to the capacity returns null
		/// instead of throwing.
		/// </summary>
		public File this[int nIndex] {
			get {
				return afValues[nIndex];
			}
		}

		public File this[string key] {
			get {
				return ArrLocate(key);
			}
		}

		public bool IsFixedSize {
			get {
				return IsReadOnly;
			}
		}

		/// <summary>
		/// Any collection that has an owner directory reports read-only here, and fixed-size
		/// through IsFixedSize.
		/// </summary>
		public bool IsReadOnly {
			get {
				return dirOwner != null;
			}
		}

		public int FileCount {
			get {
				return nFileCount;
			}
		}

		public int DirectoryCount {
			get {
				return nDirCount;
			}
		}

		public void Clear() {
			_Clear(true);
		}

		/// <summary>
		/// Sets the flags on every entry and, when bRecurse is true, on every entry of each nested
		/// directory's collection.
		/// </summary>
		internal void _SetAllFlags(File.StateFlags sfSet, bool bRecurse) {
			for (int i = 0; i < nArrSize; i++) {
				File file = afValues[i];
				file._SetFlags(sfSet);
				if (bRecurse) {
					FileCollection coll = RecursionCast(file);
					if (coll != null) coll._SetAllFlags(sfSet, bRecurse);
				}
			}
		}

		internal void _ResetAllFlags(File.StateFlags sfReset, bool bRecurse) {
			for (int i = 0; i < nArrSize; i++) {
				File file = afValues[i];
				file._ResetFlags(sfReset);
				if (bRecurse) {
					FileCollection coll = RecursionCast(file);
					if (coll != null) coll._ResetAllFlags(sfReset, bRecurse);
				}
			}
		}

		/// <summary>
		/// The index advances only when nothing is removed, because removing position i shifts the
		/// next entry into it. A flagged directory is removed whole, its children cleared by
		/// _Remove. _Add and _AddDir clear SyncMark on each entry they add or update. So setting
		/// SyncMark on all entries, re-adding the current ones, then calling this with SyncMark
		/// removes only the entries that were not re-added.
		/// </summary>
		internal void _RemoveAllFlagged(File.StateFlags sfCheck, bool bRecurse) {
			int i = 0;
			while (i < nArrSize) {
				File file = afValues[i];
				if (file._TestFlags(sfCheck)) {
					_Remove(i);
				} else {
					if (bRecurse) {
						FileCollection coll = RecursionCast(file);
						if (coll != null) coll._RemoveAllFlagged(sfCheck, bRecurse);
					}
					i++;
				}
			}
		}

		/// <summary>
		/// Returns true only when a new entry was inserted; a rejected file and an update both
		/// return false. An existing entry of the same kind keeps its object, so references to it
		/// stay valid, and only its size, attributes and times are copied from the incoming file.
		/// </summary>
		internal bool _Add(File fileNew) {
			bool bRet = false;
			if (FilterFile(fileNew)) {
				File fileAdd = fileNew;
				int nPos;
				File fileOld = null;
				if (!fileNew.IsDirectory()) {
					// A plain File carrying the Directory attribute is wrapped in a Directory so
					// the entry can hold children.
					if ((fileNew.Attributes & FileAttributes.Directory) != 0) {
						fileAdd = new Directory(dirOwner, fileNew);
					}
				}
				nPos = ArrLocatePosition(fileNew.Name);
				if (nPos >= 0) {
					fileOld = afValues[nPos];
					// When an entry of the other kind has the same name, it is dropped and
					// replaced, and its kind's counter is reduced.
					if (fileOld.IsDirectory() != fileAdd.IsDirectory()) {
						ArrRemoveAt(nPos);
						if (fileOld.IsDirectory()) nDirCount--; else nFileCount--;
						fileOld = null;
					}
				}
				if (fileOld == null) {
					ArrInsert(fileAdd);
					fileOld = fileAdd;
					if (fileOld.IsDirectory()) nDirCount++; else nFileCount++;
					bRet = true;
				} else {
					// A directory whose details differ from the incoming one is marked
					// NeedsRefresh, and its children are left as they are.
					if (fileOld.IsDirectory() && fileOld.CompareTo(fileAdd) != 0) {
						fileOld._SetFlags(File.StateFlags.NeedsRefresh);
					}
					fileOld.Size = fileAdd.Size;
					fileOld.Attributes = fileAdd.Attributes;
					fileOld.LastAccessTime = fileAdd.LastAccessTime;
					fileOld.CreationTime = fileAdd.CreationTime;
					fileOld.LastWriteTime = fileAdd.LastWriteTime;
				}
				fileOld._Parent = dirOwner;
				fileOld._ResetFlags(File.StateFlags.SyncMark);
				FireFileChangeEvent(bRet ? Device.FileChangeArgs.Action.Added : Device.FileChangeArgs.Action.Changed, fileOld);
			}
			return bRet;
		}

		/// <summary>
		/// Unlike _Add, this applies no filter and always marks an existing directory of this name
		/// NeedsRefresh, since no details are supplied to compare.
		/// </summary>
		internal bool _AddDir(string strName) {
			bool bRet = false;
			int nPos;
			File fileOld = null;
			nPos = ArrLocatePosition(strName);
			if (nPos >= 0) {
				fileOld = afValues[nPos];
				if (!fileOld.IsDirectory()) {
					ArrRemoveAt(nPos);
					nFileCount--;
					fileOld = null;
				}
			}
			if (fileOld == null) {
				File fileAdd = new Directory(dirOwner, strName);
				ArrInsert(fileAdd);
				fileOld = fileAdd;
				nDirCount++;
				bRet = true;
			} else {
				fileOld._SetFlags(File.StateFlags.NeedsRefresh);
			}
			fileOld._Parent = dirOwner;
			fileOld._ResetFlags(File.StateFlags.SyncMark);
			FireFileChangeEvent(bRet ? Device.FileChangeArgs.Action.Added : Device.FileChangeArgs.Action.Changed, fileOld);
			return bRet;
		}

		/// <summary>
		/// The entry is removed under its old name before _Name changes, because ArrRemove finds
		/// the slot by a binary search on the current name. Reinserting then places it at its new
		/// sorted position. The check here is case-sensitive, so a change of letter case alone
		/// still re-sorts the entry and fires Changed.
		/// </summary>
		internal void _Rename(File fileRename, string strTo) {
			if (fileRename.Name != strTo) {
				ArrRemove(fileRename);
				fileRename._Name = strTo;
				ArrInsert(fileRename);
				FireFileChangeEvent(Device.FileChangeArgs.Action.Changed, fileRename);
			}
		}

		internal void _Remove(File fileRemove) {
			// An entry with this name must be present, since the found position is used directly
			// as an array index.
			_Remove(ArrLocatePosition(fileRemove.Name));
		}

		private void _Remove(int nIndex) {
			File fileRemove = afValues[nIndex];
			FileCollection coll = RecursionCast(fileRemove);
			// The Deleted event fires while the entry is still in the array and still has its
			// parent.
			FireFileChangeEvent(Device.FileChangeArgs.Action.Deleted, fileRemove);
			if (coll != null) {
				coll._Clear(true);
				nDirCount--;
			} else {
				nFileCount--;
			}
			fileRemove._Parent = null;
			ArrRemoveAt(nIndex);
		}

		/// <summary>
		/// Index i stays at zero: each _Remove(0) shifts the rest down, so the loop ends when the
		/// array is empty. ArrClear then resets the counters and the capacity.
		/// </summary>
		private void _Clear(bool bRecurse) {
			int i = 0;
			while (i < nArrSize) {
				_Remove(i);
			}
			ArrClear();
		}

		private bool IsMine(File fileTest) {
			// Compares by reference, so in an unowned collection any file whose parent is null
			// counts as a member.
			return fileTest._Parent == dirOwner;
		}

		private Device Root {
			get {
				Device dev = null;
				if (dirOwner != null) {
					dev = dirOwner.Root;
				}
				return dev;
			}
		}

		private FileCollection RecursionCast(File fileTest) {
			if (fileTest.IsDirectory()) {
				return ((Directory)fileTest)._Children;
			} else return null;
		}

		private Directory DirectoryCast(File fileTest) {
			return fileTest as Directory;
		}

		/// <summary>
		/// Without a device, every file passes.
		/// </summary>
		private bool FilterFile(File fileTest) {
			Device dev = Root;
			if (dev != null) {
				return dev.Filter.TestFile(fileTest);
			} else {
				return true;
			}
		}

		private bool FilterFile(string strFileName) {
			Device dev = Root;
			if (dev != null) {
				return dev.Filter.TestFile(strFileName);
			} else {
				return true;
			}
		}

		/// <summary>
		/// Events reach listeners only through a device, so an unowned collection changes without
		/// notice.
		/// </summary>
		private void FireFileChangeEvent(Device.FileChangeArgs.Action actChange, File fileChanged) {
			Device dev = Root;
			if (dev != null) {
				dev.OnFileChange(actChange, fileChanged);
			}
		}


		//-------- ICollection Members --------\\

		public int Count {
			get {
				return nArrSize;
			}
		}

		public bool IsSynchronized {
			get {
				return false;
			}
		}

		public object SyncRoot {
			get {
				return this;
			}
		}

		/// <summary>
		/// Example: with Count 3 and an array of length 5, index 2 fits, while index 3 leaves room
		/// for only 2 and throws.
		/// </summary>
		void ICollection.CopyTo(Array array, int nIndex) {
			if (array == null) throw new ArgumentNullException("array", "ArgumentNull_Array");
			if (array.Rank != 1) throw new ArgumentException("Arg_RankMultiDimNotSupported");
			if (nIndex < 0) throw new ArgumentOutOfRangeException("arrayIndex", "ArgumentOutOfRange_NeedNonNegNum");
			if (array.Length - nIndex < Count) throw new ArgumentException("Arg_ArrayPlusOffTooSmall");
			for (int i = 0; i < Count; i++) {
				array.SetValue(afValues[i], i + nIndex);
			}
		}


		//-------- IEnumerable Members --------\\

		IEnumerator IEnumerable.GetEnumerator() {
			return new Enumerator(this, 0, nArrSize);
		}


		//-------- Sorted Array Section --------\\

		private File ArrLocate(string strName) {
			int nIndex = ArrLocatePosition(strName);
			if (nIndex >= 0) {
				return afValues[nIndex];
			} else {
				return null;
			}
		}

		/// <summary>
		/// FileNameComparer receives each stored File as x and the key string as y. The result is
		/// the slot index when found, else the bitwise complement of the insertion point.
		/// </summary>
		private int ArrLocatePosition(string strName) {
			return Array.BinarySearch(afValues, 0, nArrSize, strName, compName);
		}


		/// <summary>
		/// A name already present, in any letter case, has its slot overwritten without shifting or
		/// bumping the version. Example: with "a" and "c" stored, inserting "b" gets -2 from the
		/// search and goes to slot ~(-2) = 1.
		/// </summary>
		public int ArrInsert(File value) {
			if (value == null) throw new ArgumentNullException("value", "ArgumentNull_Key");
			int nIndex = ArrLocatePosition(value.Name);
			if (nIndex >= 0) {
				afValues[nIndex] = value;
				return nIndex;
			} else {
				ArrInsertAt(~nIndex, value);
				return ~nIndex;
			}
		}

		private void ArrInsertAt(int nIndex, File value) {
			// Grows first so the copy one slot to the right has room.
			if (nArrSize == afValues.Length) EnsureCapacity(nArrSize + 1);
			if (nIndex < nArrSize) {
				Array.Copy(afValues, nIndex, afValues, nIndex + 1, nArrSize - nIndex);
			}
			afValues[nIndex] = value;
			nArrSize++;
			nVersion++;
		}

		private void ArrRemove(File value) {
			if (value == null) throw new ArgumentNullException("value", "ArgumentNull_Key");
			int nIndex = ArrLocatePosition(value.Name);
			if (nIndex >= 0) {
				ArrRemoveAt(nIndex);
			}
		}

		private void ArrRemoveAt(int nIndex) {
			if (nIndex < 0 ||
					nIndex >= nArrSize) throw new ArgumentOutOfRangeException("nIndex", "ArgumentOutOfRange_Index");
			// Shifts the tail left over the removed slot and nulls the freed last slot, so every
			// slot past nArrSize stays null.
			nArrSize--;
			if (nIndex < nArrSize) {
				Array.Copy(afValues, nIndex + 1, afValues, nIndex, nArrSize - nIndex);
			}
			afValues[nArrSize] = null;
			nVersion++;
		}

		/// <summary>
		/// Doubles the array, or takes min if that is larger: a full array of 16 grows to 32.
		/// </summary>
		private void EnsureCapacity(int min) {
			int capacity = (afValues.Length == 0 ? _defaultCapacity : afValues.Length * 2);
			if (capacity < min) capacity = min;
			Capacity = capacity;
		}

		private int Capacity {
			get {
				return afValues.Length;
			}
			set {
				if (value != afValues.Length) {
					// Shrinking below the live entries is refused, and a value of 0 falls back to
					// a fresh array of the default 16 slots.
					if (value < nArrSize) throw new ArgumentOutOfRangeException("value", "ArgumentOutOfRange_SmallCapacity");
					if (value > 0) {
						File[] objArray = new File[value];
						if (nArrSize > 0) {
							Array.Copy(afValues, 0, objArray, 0, nArrSize);
						}
						afValues = objArray;
					} else {
						afValues = new File[_defaultCapacity];
					}
				}
			}
		}

		/// <summary>
		/// Also resets both counters and replaces the array with one of the default size, so any
		/// capacity gained by growth is released.
		/// </summary>
		private void ArrClear() {
			Array.Clear(afValues, 0, nArrSize);
			nVersion++;
			nArrSize = 0;
			nFileCount = 0;
			nDirCount = 0;
			afValues = new File[_defaultCapacity];
		}


		//-------- Custom Enumerator Class --------\\

		private class Enumerator : IEnumerator {

			/// <summary>
			/// nIndex starts one slot before the first, so the first MoveNext lands on it. The
			/// owner's version is copied so later changes can be detected.
			/// </summary>
			internal Enumerator(FileCollection fcOwner, int nIndex, int count) {
				this.fcOwner = fcOwner;
				this.nIndex = nIndex - 1;
				this.nStartIndex = nIndex;
				this.nEndIndex = nIndex + count;
				this.nVersion = fcOwner.nVersion;
				this.bCurrent = false;
			}

			/// <summary>
			/// The copy shares the owner and the current position, then moves on its own.
			/// </summary>
			public object Clone() {
				return MemberwiseClone();
			}

			/// <summary>
			/// Throws once the collection's version differs from the captured one, even if the
			/// change was later undone.
			/// </summary>
			public bool MoveNext() {
				if (nVersion != fcOwner.nVersion) throw new InvalidOperationException("InvalidOperation_EnumFailedVersion");
				nIndex++;
				if (nIndex < nEndIndex) {
					bCurrent = true;
					return true;
				} else {
					bCurrent = false;
					return false;
				}
			}

			object IEnumerator.Current {
				get {
					if (nVersion != fcOwner.nVersion) throw new InvalidOperationException("EnumFailedVersion");
					// Reading before the first MoveNext, or after it returned false, throws.
					if (!bCurrent) throw new InvalidOperationException("InvalidOperation_EnumOpCantHappen");
					return fcOwner.afValues[nIndex];
				}
			}

			public File Current {
				get {
					return (File)((IEnumerator)this).Current;
				}
			}

			public void Reset() {
				if (nVersion != fcOwner.nVersion) throw new InvalidOperationException("EnumFailedVersion");
				nIndex = nStartIndex - 1;
				bCurrent = false;
			}

			private FileCollection fcOwner;
			private int nIndex;
			private int nStartIndex;
			private int nEndIndex;
			private int nVersion;
			private bool bCurrent;
		}


		//-------- Custom Comparison Classes --------\\

		private class FileNameComparer : IComparer {

			/// <summary>
			/// Case-insensitive, so "Readme" and "README" land on the same slot.
			/// </summary>
			public int Compare(object x, object y) {
				return string.Compare(((File)x).Name, (string)y, true);
			}
		}
	}
}
