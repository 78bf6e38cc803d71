using System;
using System.IO;
using System.Text;

namespace GalroRo.Interior.IO
{
	/// <summary>
	/// public class to handle local paths
	/// these are manipilation steps that are sometimes required in C#
	/// </summary>

	public class LocalPath
	{

		/// <summary>
		/// Checks if directory structure exists for a path.
		/// </summary>
		/// <param name="strPath">May be a relative path no current is assumed</param>

		public static bool Exists(string strPath)
		{
			// A relative path resolves against the process current directory.
			return (Directory.Exists(LocalPath.FullPath(strPath)));
		}

        /// <summary>
        /// Checks if the parent directories indicated exist or could be created
        /// </summary>
        /// <remarks>
        /// Most commonly tested as second condition is Create - this will allow the remaining directories to be created with
        /// a single recursive command
        /// </remarks>
        public static bool CouldExist(string strPath)
        {

            bool bExist = false;

            string strFullPath = LocalPath.FullPath(strPath);

            // Only paths that do not exist yet are probed. The whole path is created to prove it
            // can be made, then deleted from the first new directory down.
            if (!Directory.Exists(strFullPath))
            {
                // Any failure, such as an illegal name or denied access, leaves the result false.
                try
                {

                    string[] strDirs;
                    string strAddDir = "";

                    int intIndex = 0;

                    strDirs = strFullPath.Split(Path.DirectorySeparatorChar);

                    // could exist if we find directory below directory structure
                    // note: this switches for illegal instance when described directory structure does exist - we test for this explicitly in the step below

                    if (strDirs.Length > 0)
                    {
                        // Finds the first component that does not exist. For example, if C:\a
                        // exists but C:\a\b\c does not, strAddDir ends as C:\a\b, and that subtree
                        // is removed after the test. Each part is tested with a separator after it,
                        // so the empty first part of /a/b names the root.
                        strAddDir = strDirs[intIndex++];

                        while (Directory.Exists(strAddDir + Path.DirectorySeparatorChar))
                        {
                            strAddDir += Path.DirectorySeparatorChar + strDirs[intIndex++];
                        }

                    }

                    Directory.CreateDirectory(strFullPath);
                    Directory.Delete(strAddDir,true);

                    bExist = true;

                }
                catch (Exception)
                {
                }
            }
            else
            {
                bExist = true;
            }

            return (bExist);
        }

		/// <summary>
		/// Return the directory or file path converted to a consistent path which works with Directory.Greate, Directory.Exists etc.
		/// </summary>
        /// <remarks>
        /// Handles relative paths and provides a valid path even if files or directories do not exist
        /// </remarks>
		public static string FullPath(string strPath)
		{

			// An empty path means the current directory.
			if (strPath.Length == 0)
			{
				strPath = Directory.GetCurrentDirectory();
			}

			string strFullPath;

			try
			{

				// Trailing separators are trimmed so that C:\a\ and C:\a give the same string. A
				// path that GetFullPath rejects with ArgumentException is returned as given, only
				// trimmed.
				strFullPath = Path.GetFullPath(strPath).TrimEnd(DirSeps);
			}
			catch (ArgumentException)
			{
				strFullPath = strPath.TrimEnd(DirSeps);
			}

			return (strFullPath);
		}

		/// <summary>
		/// Locally changes the path so that full path can be resolved.
		/// </summary>

		public static string FullPath(string strAnchor, string strPath)
		{

			string strFullPath;

			string strCurrentDir = Directory.GetCurrentDirectory();

			// GetFullPath resolves against the process current directory, so the anchor is made
			// current for the call and the previous directory is restored afterwards. The change
			// is process-wide while it lasts.
			Directory.SetCurrentDirectory(strAnchor);

			try
			{
			if (strPath.Length == 0)
			{
				strPath = Directory.GetCurrentDirectory();
			}

			try
			{

				strFullPath = Path.GetFullPath(strPath).TrimEnd(DirSeps);
			}
			catch (ArgumentException)
			{
				strFullPath = strPath.TrimEnd(DirSeps);
			}
			}
			finally
			{
				Directory.SetCurrentDirectory(strCurrentDir);
			}

			return (strFullPath);
		}



		static public char[] DirSeps = new char[] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar };


		/// <summary>
		/// Returns a relative path from the current directory to the target path
		/// </summary>
		public static string RelativePath(string strPath)
		{
			return (RelativePath(Directory.GetCurrentDirectory(), strPath));
		}

		/// <summary>
		/// Given a source file and a target file returns a relative path from the source file to the target file
		/// </summary>
		public static string RelativePath(string strAnchor, string strPath)
		{
			// skip over the common parent pathed that are appended to the results

			int intAnchor = 0;
			int intPath = 0;

			if (strPath.Length == 0)
			{
				return (string.Empty);
			}

			if (strAnchor.Length == 0)
			{
				// With no anchor, the full path is returned instead of a relative one.
				return (Path.GetFullPath(strPath));
			}

			string strFullPath = Path.GetFullPath(strPath);

			string[] strAnchors = Path.GetFullPath(strAnchor).TrimEnd(DirSeps).Split(DirSeps);

			string[] strPaths = strFullPath.Split(LocalPath.DirSeps);

			while ((intAnchor < strAnchors.Length) && (intPath < strPaths.Length))
			{
				// Components are compared case-insensitively.
				if (string.Compare(strAnchors[intAnchor], strPaths[intPath], true) != 0)
				{
					break;
				}
				intAnchor++;
				intPath++;
			}

			// Nothing is shared, for example different drives, so the full path is returned.
			if (intAnchor == 0)
			{
				return (strFullPath);
			}
			else
			{
				StringBuilder sb = new StringBuilder();

				// For example, anchor C:\a\b and path C:\a\c\d share C: and a. One ".." is added
				// for b, then c and d follow, giving ..\c\d.
				while (intAnchor < strAnchors.Length) // parent pathing
				{
					sb.Append("..");
					sb.Append(Path.DirectorySeparatorChar);

					intAnchor++;
				}

				while (intPath < strPaths.Length)
				{

					if (sb.Length > 0)
					{
						// A separator is added only when the previous piece did not end with one,
						// so separators after ".." entries are not doubled.
						if (sb[sb.Length - 1] != Path.DirectorySeparatorChar) sb.Append(Path.DirectorySeparatorChar);
					}

					sb.Append(strPaths[intPath]);

					intPath++;
				}

				return (sb.ToString());
			}
		}

	}


}
