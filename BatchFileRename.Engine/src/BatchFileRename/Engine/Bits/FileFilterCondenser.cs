using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

namespace BatchFileRename.Engine.Bits
{
	/// <summary>Condenses a list of paths to provide the most efficient FileSystemWatcher("The class ReadDirectoryChangesw wrapper that .NET uses is horribly inefficient")</summary>
	public class FileFilterCondenser
	{
		/// <summary>
		/// Directories are keyed case-insensitively, so paths differing only in case share one
		/// entry. Index order follows the sorted directory names.
		/// </summary>
		private SortedList<string, DirectoryFilter> _slstDirecories = new SortedList<string, DirectoryFilter>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Holds a condensed list of FileFilters in a path.</summary>
		public class DirectoryFilter
		{
			private string _strDirectory;
			private List<string> _lstExtensions = null;
			
			/// <summary>New DirectoryFilter</summary>
			public DirectoryFilter(string strDirectory)
			{
				this._strDirectory = strDirectory;
			}

			/// <summary>The directory everything below here is in.</summary>
			public string Directory
			{
				get
				{
					return this._strDirectory;
				}
			}

			/// <summary>Generates a unique file filter for the directory.</summary>
			public string CompileFilter()
			{
				// A directory with no extensions compiles to an empty filter.
				if(this._lstExtensions == null) return string.Empty;
				if(this._lstExtensions.Count == 0) return string.Empty;

				StringBuilder sb = new StringBuilder();
				for(int i = 0; i < this._lstExtensions.Count; i++)
				{
					// For example, ".jpg" and ".png" give "*.jpg|*.png".
					if(sb.Length > 0) sb.Append("|");
					sb.Append("*");
					sb.Append(this._lstExtensions[i]);
				}
				return sb.ToString();
			}

			internal void AddExtension(string strExtension)
			{
				if(this._lstExtensions == null) this._lstExtensions = new List<string>();

				// The list stays sorted, ignoring case. A duplicate such as ".JPG" after ".jpg" is
				// dropped, and the first spelling is kept.
				int intIndex = this._lstExtensions.BinarySearch(strExtension, StringComparer.OrdinalIgnoreCase);
				if(intIndex < 0) this._lstExtensions.Insert(~intIndex, strExtension);
			}
		}

		/// <summary>Number of directories in the condensed structure</summary>
		public int Count
		{
			get
			{
				return this._slstDirecories.Count;
			}
		}

		/// <summary>Gets a condensed FileFilterStructure for the specified path(and in-directory for that path).</summary>
		public DirectoryFilter this[int intIndex]
		{
			get
			{
				return this._slstDirecories.Values[intIndex];
			}
		}

		/// <summary>Adds the specified path as a candidate for the condensed structure.</summary>
		public void AddPath(string strPath)
		{
			string strDirectory, strFileFilter;
			// An existing directory is added with no extension. Anything else adds its parent
			// directory and its extension.
			if(Directory.Exists(strPath))
			{
				strDirectory = strPath;
				strFileFilter = string.Empty;
			}
			else
			{
				strDirectory = Path.GetDirectoryName(strPath);
				strFileFilter = Path.GetExtension(strPath);
			}
				
			// A path whose directory does not exist is dropped. This includes a root path, whose
			// directory name is null.
			if(Directory.Exists(strDirectory))
			{
				DirectoryFilter dirFilter;
				if(!this._slstDirecories.TryGetValue(strDirectory, out dirFilter))
				{
					dirFilter = new DirectoryFilter(strDirectory);
					this._slstDirecories.Add(strDirectory, dirFilter);
				}
				if(!string.IsNullOrEmpty(strFileFilter)) dirFilter.AddExtension(strFileFilter);
			}
		}

		/// <summary>Gets a list (what we hope to be short, 1-3 directories) list of directories that we will be need to watch.</summary>
		public IEnumerable<DirectoryFilter> GetDirectories()
		{
			foreach(KeyValuePair<string, DirectoryFilter> KV in this._slstDirecories)
			{
				yield return KV.Value;
			}
		}
	}
}
