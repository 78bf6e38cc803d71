/*
 * Represents one node of an in-memory file tree, holding a name, size, timestamps, attributes and
 * a caller-owned Tag. Its parent object is a Directory, a Device for a root directory, or null.
 * Path building and Root both walk up through the parents. Rename, Move and Delete hand the work
 * to the parent directory's FileCollection when a parent exists, and otherwise act on the node
 * alone. Internal state flags record refresh and pending-change status for Directory and the
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace GalroRo.Interior.IO.FileSystem
{
	public class File : ICloneable, IComparable
	{
		/// <summary>
		/// Name compares names only, ignoring case; Shallow adds size and last write time; Deep
		/// also adds last access and creation times.
		/// </summary>
		public enum CompareDeapth
		{
			Name,
			Shallow,
			Deep
		}

		public struct SizeBoundry
		{
			public const long KilaByte = 1024;
			public const long MegaByte = 1024 * KilaByte;
			public const long GigaByte = 1024 * MegaByte;
		}

		/// <summary>
		/// Float copies of the boundaries so SizeDescription divides with a fractional result.
		/// </summary>
		public struct SizeBoundryF
		{
			public const float KilaByte = 1024;
			public const float MegaByte = 1024 * KilaByte;
			public const float GigaByte = 1024 * MegaByte;
		}

		/// <summary>
		/// Distinct bits, combined with | and tested with _TestFlags; several can be set at once.
		/// </summary>
		internal enum StateFlags
		{
			SyncMark = 0x0001,
			NeedsRefresh = 0x0002,
			RefreshPending = 0x0004,
			DeletePending = 0x0008,
			RenamePending = 0x0010,
			UpdatePending = 0x0020,
			MovePending = 0x0040
		}

		/// <summary>
		/// A Directory, a Device for a root directory, or null for a detached node.
		/// </summary>
		private object objParent = null;
		private StateFlags sfState = 0;
		private string strName = string.Empty;
		private long lnSize = 0;
		private DateTime dtCreationTime = DateTime.MinValue;
		private DateTime dtLastAccessTime = DateTime.MinValue;
		private DateTime dtLastWriteTime = DateTime.MinValue;
		private System.IO.FileAttributes faAttributes = 0;
		private object objTag = null;


		public File()
		{
		}

		protected File(Device devParent)
		{
			objParent = devParent;
		}

		protected File(Directory dirParent)
		{
			objParent = dirParent;
		}

        /// <summary>
        /// Copies metadata only; the parent, state flags and Tag are not taken from fileCopy.
        /// </summary>
        protected File(Directory dirParent, File fileCopy) : this(dirParent)
        {
            strName = fileCopy.strName;
            lnSize = fileCopy.lnSize;
            dtCreationTime = fileCopy.dtCreationTime;
            dtLastAccessTime = fileCopy.dtLastAccessTime;
            dtLastWriteTime = fileCopy.dtLastWriteTime;
            faAttributes = fileCopy.faAttributes;
        }

        #region Interface Implementations

		public int CompareTo(object obj)
		{
			// obj must be a File, or the cast throws; the full Deep comparison is used.
			return Compare(this, (File)obj, CompareDeapth.Deep);
		}

		public static int Compare(File fileOne, File fileTwo, CompareDeapth cdDeapth)
		{
			// Each later field is compared only while everything before it is equal. For example,
			// "A.TXT" and "a.txt" tie on name, so size decides next.
			int nResult = String.Compare(fileOne.strName, fileTwo.strName, true);
			if (nResult == 0 && cdDeapth > CompareDeapth.Name)
			{
				nResult = fileOne.lnSize.CompareTo(fileTwo.lnSize);
				if (nResult == 0)
				{
					nResult = fileOne.dtLastWriteTime.CompareTo(fileTwo.dtLastWriteTime);
					if (nResult == 0 && cdDeapth > CompareDeapth.Shallow)
					{
						nResult = fileOne.dtLastAccessTime.CompareTo(fileTwo.dtLastAccessTime);
						if (nResult == 0)
						{
							nResult = fileOne.dtCreationTime.CompareTo(fileTwo.dtCreationTime);
						}
					}
				}
			}

			return nResult;
		}

		public virtual object Clone()
		{
			return new File(null, this);
		}

		#endregion

		#region Public Attributes

		/// <summary>
		/// Null both for detached nodes and for root directories, whose parent is a Device.
		/// </summary>
		public Directory Parent { get { return objParent as Directory; } }

		public Device Root
		{
			get
			{
				// A directory starts from itself and a file starts from its parent directory. The
				// loop climbs while the current object is a Directory, so it ends on a Device, or
				// on null for a detached tree.
				object objLoop = (this as Directory);
				if (objLoop == null)
				{
					objLoop = objParent as Directory;
				}

				while (objLoop is Directory)
				{
					objLoop = ((Directory)objLoop).objParent;
				}

				return ( objLoop as Device );
			}
		}

		public string Name
		{
			get { return strName; }
			set { Rename(value); }
		}

		/// <summary>
		/// Scans backward for the last '.' and returns it with the rest of the name, so "a.tar.gz"
		/// gives ".gz". A separator or volume character found first, or no dot at all, gives an
		/// empty string.
		/// </summary>
		public string Extension
		{
			get
			{
				int nEnd = strName.Length;
				int i = nEnd;

				while (--i >= 0)
				{
					char cChar = strName[i];

					if (cChar == '.')
					{
						return strName.Substring(i, nEnd - i);
					}
					else
					{
						if (cChar == Path.DirectorySeparatorChar ||
							cChar == Path.AltDirectorySeparatorChar ||
							cChar == Path.VolumeSeparatorChar)
						{
							break;
						}
					}
				}

				return string.Empty;
			}
		}

		public string FullPath { get { return GetPath(true, false); } }
		public string InternalPath { get { return GetPath(false, false); } }

		public long Size
		{
			get { return lnSize; }
			set { lnSize = value; }
		}

		/// <summary>
		/// Picks the largest unit the size reaches. For example 1536 bytes gives 1536/1024 = 1.5,
		/// shown as "1.5 KB", and 512 gives "512 bytes".
		/// </summary>
		public string SizeDescription
		{
			get
			{
				if (lnSize < SizeBoundry.KilaByte)
				{
					return String.Format("{0} bytes", lnSize);
				}
				else if (lnSize < SizeBoundry.MegaByte)
				{
					return String.Format("{0:#.##} KB", lnSize / SizeBoundryF.KilaByte);
				}
				else  if (lnSize < SizeBoundry.GigaByte)
				{
					return String.Format("{0:#.##} MB", lnSize / SizeBoundryF.MegaByte);
				}
				else
				{
					return String.Format("{0:#.##} GB", lnSize / SizeBoundryF.GigaByte);
				}
			}
		}

		public DateTime CreationTime
		{
			get { return dtCreationTime; }
			set { dtCreationTime = value; }
		}

		public DateTime LastAccessTime
		{
			get { return dtLastAccessTime; }
			set { dtLastAccessTime = value; }
		}

		public DateTime LastWriteTime
		{
			get { return dtLastWriteTime; }
			set { dtLastWriteTime = value; }
		}

		public virtual System.IO.FileAttributes Attributes
		{
			get { return faAttributes; }
			set { faAttributes = value; }
		}

		public object Tag
		{
			get { return objTag; }
			set { objTag = value; }
		}

		public string GetPath(bool bIncludeRoot, bool bDirAsFile)
		{
			StringBuilder sb = new StringBuilder();
			System.Collections.Stack stkPath = new System.Collections.Stack();

			// Ancestor names are pushed child-first and popped root-first. The root directory's
			// name is kept only when bIncludeRoot is true, but this node's own name is always
			// appended. For example, with ancestors R and docs and the file a.txt, the result is
			// "R\docs\a.txt" or "docs\a.txt".
			for (Directory dirLoop = Parent; dirLoop != null; dirLoop = dirLoop.Parent)
			{
				if (!dirLoop.IsRoot() || bIncludeRoot)
				{
					stkPath.Push(dirLoop.Name);
				}
			}
				
			while (stkPath.Count > 0)
			{
				sb.Append((string)stkPath.Pop());
				sb.Append(Path.DirectorySeparatorChar);
			}
		
			sb.Append(Name);
			// Directories end with a separator unless bDirAsFile asks for them to be written like
			// a file.
			if (this is Directory && !bDirAsFile)
			{
				sb.Append(Path.DirectorySeparatorChar);
			}

			return sb.ToString();
		}

		public bool IsDirectory()
		{
			return (this is Directory);
		}

		public virtual void Rename(string strTo)
		{
			if (objParent is Device)
			{
				((Device)objParent).Path = strTo;
			}
			else
			{
				if (Parent != null)
				{
					// Lets the parent's collection perform the rename; only a detached node sets
					// its name directly.
					Parent.Files.Rename(this, strTo);
				}
				else
				{
					strName = strTo;
				}
			}
		}

		public void Move(Directory dirDest)
		{
			if (Parent != null)
			{
				// A detached node is simply added to the destination collection.
				Parent.Files.Move(this, dirDest);
			}
			else
			{
				dirDest.Files.Add(this);
			}
		}

        #endregion

		#region Methods

		public void Delete()
		{
			// A node without a parent directory is left unchanged.
			if (Parent != null)
			{
				Parent.Files.Delete(this);
			}
		}

		/// <summary>
		/// Sets the name directly, bypassing Rename and the parent collection.
		/// </summary>
		internal string _Name 
		{ 
			get { return strName; }
			set { strName = value; }
		}

		internal object _Parent
		{
			get { return objParent; }
			set { objParent = value; }
		}

		internal StateFlags _State
		{
			get { return sfState; }
			set { sfState = value; }
		}

		internal void _SetFlags(StateFlags sfSet)
		{
			sfState |= sfSet;
		}

		internal void _ResetFlags(StateFlags sfSet)
		{
			sfState &= ~sfSet;
		}

		internal bool _TestFlags(StateFlags sfSet)
		{
			// True if any one of the given bits is set, not only when all of them are.
			return (( sfState & sfSet ) > 0);
		}

		#endregion
	}
}
