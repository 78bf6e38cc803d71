using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.Serialization;

namespace GalroRo.Interior.IO.FileTransform
{
	/// <summary>
	/// Mapps a drive and file name to a new drive and file mask
	/// </summary>
	[Serializable]
	public class FileMapping : ISerializable
	{
        // Member data
        private bool    bReadOnly = false;
        /// <summary>
        /// Both roots are stored trimmed of directory separators at the end and with '\' turned
        /// into '/' (see CleanPath).
        /// </summary>
        private string  strSourceRoot = String.Empty;
        private string  strDestRoot = String.Empty;

        #region Constructors
		public FileMapping()
		{
            // Method defaults
		}

        public FileMapping(string strSourceRoot)
        {
            SourcePath = strSourceRoot;
        }

        public FileMapping(string strSourceRoot, string strDestRoot)
        {
            SourcePath = strSourceRoot;
            DestinationPath = strDestRoot;
        }

        /// <summary>
        /// Copies the two roots directly, bypassing the setters. This avoids the Directory.Exists
        /// check and the read-only guard.
        /// </summary>
        private FileMapping(FileMapping fmCopy, bool bReadOnly)
        {
            this.strSourceRoot  = fmCopy.strSourceRoot;
            this.strDestRoot    = fmCopy.strDestRoot;
            this.bReadOnly      = bReadOnly;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// The roots are stored relative to the current directory and made full again here; an
        /// empty root stays empty. The source path is assigned without the existence check, while
        /// the destination goes through its setter.
        /// </summary>
        private FileMapping(SerializationInfo info, StreamingContext context)
        {
            // Use base methods to load data
            strSourceRoot   = info.GetString("SourcePath");
            if (strSourceRoot.Length > 0)
                strSourceRoot = CleanPath(LocalPath.FullPath(strSourceRoot));
            string strDestStored = info.GetString("DestinationPath");
            DestinationPath = strDestStored.Length > 0 ? LocalPath.FullPath(strDestStored) : strDestStored;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Use base methods to save data
            info.AddValue("SourcePath", LocalPath.RelativePath(strSourceRoot));
            info.AddValue("DestinationPath", LocalPath.RelativePath(strDestRoot));
        }
        #endregion

        #region Read/Write properties
        /// <summary>
        /// Path mapping root to be matched in vitual reference, path string must exist on system
        /// </summary>
        public string SourcePath
        {
            get
            {
                return strSourceRoot;
            }
            set
            {
                if (bReadOnly)
                    throw new InvalidOperationException("FileMapping is read only.");

				// If the directory does not exist, the source root is left empty rather than an
				// exception being thrown.
				string strWorking = LocalPath.FullPath(value);

                if (Directory.Exists(strWorking))
                {
                    strSourceRoot = CleanPath(strWorking);
                }
                else
                {
                    strSourceRoot = String.Empty;
                }
            }
        }

        /// <summary>
        /// Path destination root to output in vitual reference, path string does not need to exist
        /// </summary>
        public string DestinationPath
        {
            get
            {
                return strDestRoot;
            }
            set
            {
                if (bReadOnly)
                    throw new InvalidOperationException("FileMapping is read only.");
              
                strDestRoot = CleanPath(value);
            }
        }
        #endregion

        /// <summary>
        /// Returns a copy of the mapping object in a read only state
        /// </summary>
        /// <returns></returns>
        public FileMapping ReadOnly()
        {
            return new FileMapping(this, true);
        }

        /// <summary>
        /// Converts a local path to a full local source path in the mapping
        /// </summary>
        /// <param name="strLocalPath"></param>
        /// <returns>String form of the mapping source path</returns>
        public string MakeFullSourcePath(string strLocalPath)
        {
            if (strLocalPath.Length > 0)
            {
                // The separator is '\' while the root uses '/', so a joined path mixes both. For
                // example, root "C:/data" and "sub" give "C:/data\sub".
                return strSourceRoot + Path.DirectorySeparatorChar + 
                       strLocalPath.Trim(LocalPath.DirSeps);
            }
            else
                return strSourceRoot;
        }

        /// <summary>
        /// Converts a full local source path to the equivelent mapping source path
        /// </summary>
        /// <param name="strFullPath"></param>
        /// <returns></returns>
        public string MakeLocalSourcePath(string strFullPath)
        {
            // This matches anywhere in the string and is case-sensitive. An empty root matches at
            // 0 and returns the input unchanged. Roots use '/', so the path is matched in the same
            // cleaned form (see CleanPath).
            int nFound = CleanPath(strFullPath).IndexOf(strSourceRoot);

            if (nFound >= 0)
            {
                return strFullPath.Remove(0, nFound + strSourceRoot.Length);
            }
            else
                return strFullPath;
        }

        /// <summary>
        /// Converts a local path to a full local destination path in the mapping
        /// </summary>
        /// <param name="strLocalPath"></param>
        /// <returns>String form of the mapping destination path</returns>
        public string MakeFullDestinationPath(string strLocalPath)
        {
            if (strLocalPath.Length > 0)
            {
                return strDestRoot + Path.DirectorySeparatorChar + 
                       strLocalPath.Trim(LocalPath.DirSeps);
            }
            else
                return strDestRoot;
        }

        /// <summary>
        /// Converts a full local destination path to the equivelent mapping destination path
        /// </summary>
        /// <param name="strFullPath"></param>
        /// <returns></returns>
        public string MakeLocalDestinationPath(string strFullPath)
        {
            int nFound = CleanPath(strFullPath).IndexOf(strDestRoot);

            if (nFound >= 0)
            {
                return strFullPath.Remove(0, nFound + strDestRoot.Length);
            }
            else
                return strFullPath;
        }

        /// <summary>
        /// Converts a full local path to a local path in the mapping, using either the source or dest mapping root
        /// </summary>
        /// <param name="strFullPath"></param>
        /// <returns></returns>
        public string MakeLocalPath(string strFullPath)
        {
            // The source root is tried first. A path under both roots is made relative to the
            // source.
            int nFound = CleanPath(strFullPath).IndexOf(strSourceRoot);

            if (nFound >= 0)
            {
                return strFullPath.Remove(0, nFound + strSourceRoot.Length);
            }
            else
            {
                nFound = CleanPath(strFullPath).IndexOf(strDestRoot);

                if (nFound >= 0)
                {
                    return strFullPath.Remove(0, nFound + strDestRoot.Length);
                }
                else
                    return strFullPath;
            }
        }

        /// <summary>
        /// Map a source path to a destination path
        /// </summary>
        /// <param name="strSourcePath"></param>
        /// <returns>String path to the destination representation of the source path</returns>
        public string SourceToDestinationPath(string strSourcePath)
        {
            string      strNewPath;

            // Build the new path
            strNewPath  = strDestRoot + MakeLocalSourcePath(strSourcePath);

            // Clean the path
            strNewPath  = strNewPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            // Done
            return strNewPath;
        }

        /// <summary>
        /// Map a destination path to a source path
        /// </summary>
        /// <param name="strDestPath"></param>
        /// <returns>String path to the source representation of the destination path</returns>
        public string DestinationToSourcePath(string strDestPath)
        {
            string      strNewPath;

            // Build the new path
            strNewPath  = strSourceRoot + MakeLocalDestinationPath(strDestPath);

            // Clean the path
            strNewPath  = strNewPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            // Done
            return strNewPath;
        }

        // Cleans up a path, makes it consistant for local method use
        private string CleanPath(string strSource)
        {
            // Only the end is trimmed: "/a/b/" becomes "/a/b", so Unix and UNC roots keep their start.
            string      strOut = strSource.TrimEnd(LocalPath.DirSeps);

            strOut = strOut.Replace('\\', '/');

            return strOut;
        }
	}
}
