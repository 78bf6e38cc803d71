using System;
using System.IO;

namespace GalroRo.Interior.IO.FileTransform
{
    /// <summary>
    /// FileTransform
    /// </summary>
    public class FileTransform
    {
        #region Variables

        // Locations
        private FileMapping fmLocations;

        // Update period
        private TimeSpan tsUpdateTime = TimeSpan.FromMinutes(120);

        // Disposed
        private bool bDisposed = false;

        #endregion

        #region Construction

        public FileTransform()
        {
            this.fmLocations = new FileMapping();
        }

        public FileTransform(string strSourceRoot)
        {
            this.fmLocations = new FileMapping(strSourceRoot);
        }

        public FileTransform(string strSourceRoot, string strDestRoot)
        {
            this.fmLocations = new FileMapping(strSourceRoot, strDestRoot);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Perform Dispose operation
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs the Dispose
        /// </summary>
        /// <param name="bDisposing">true if disposing</param>
        protected virtual void Dispose(bool bDisposing)
        {
            if (!this.bDisposed)
            {
                if (bDisposing) { }
            }

            this.bDisposed = true;
        }

        /// <summary>
        /// Accessors for Disposed
        /// </summary>
        protected bool Disposed { get { return this.bDisposed; } }

        /// <summary>
        /// Destructor
        /// </summary>
        ~FileTransform()
        {
            // Passes false so derived classes skip releasing managed objects during finalization.
            Dispose(false);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets or sets the root of the source directory
        /// </summary>
        public string SourcePath
        {
            get { return this.fmLocations.SourcePath; }
            set { this.fmLocations.SourcePath = value; }
        }

        /// <summary>
        /// Gets or sets the root of the destination directory
        /// </summary>
        public string DestinationPath
        {
            get { return this.fmLocations.DestinationPath; }
            set { this.fmLocations.DestinationPath = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the updated version of a file
        /// </summary>
        /// <param name="strLocalPath">the path of the file, relative to the root
        /// of the source directory</param>
        /// <returns>the path to the updated file</returns>
        public string GetFile(string strLocalPath)
        {
            string strPath = this.fmLocations.MakeLocalPath(strLocalPath);
            string strPathOut = this.fmLocations.MakeFullDestinationPath(strPath);

            // An expired cached copy is deleted here and reported as false, as is a missing one,
            // so both cases fall through to regeneration.
            bool bValid = this.CheckFile(strPathOut);

            if (!bValid)
            {
                string strPathIn = this.fmLocations.MakeFullSourcePath(strPath);

                // If the source is gone, nothing is written; a still-valid cached copy is
                // returned, otherwise the empty string.
                if (File.Exists(strPathIn))
                {
                    // The copy may sit in nested folders under the destination root that do not
                    // exist yet.
                    Directory.CreateDirectory(Path.GetDirectoryName(strPathOut));
                    this.OnRefresh(strPathIn, strPathOut);

                    // A copy recreated under a recently deleted name can inherit the old creation
                    // time, so the age is restarted from now.
                    if (File.Exists(strPathOut))
                        File.SetCreationTime(strPathOut, DateTime.Now);
                }
            }

            // Returns the empty string rather than null when no copy exists, which is always the
            // case for the base OnRefresh, as it writes nothing.
            if (File.Exists(strPathOut))
                return strPathOut;
            else
                return string.Empty;
        }

        /// <summary>
        /// Removes anything from the destination directory that's older than the
        /// application's update tolerance.
        /// </summary>
        public void RemoveOldFiles()
        {
            string strDir = this.fmLocations.DestinationPath;

            if (Directory.Exists(strDir))
                this.CheckDirectory(strDir, true);
        }

        /// <summary>
        /// Performs the update
        /// </summary>
        /// <param name="strSourcePath">source path</param>
        /// <param name="strDestPath">destination path</param>
        protected virtual void OnRefresh(string strSourcePath, string strDestPath) { }

        /// <summary>
        /// Removes expired files from a directory
        /// </summary>
        /// <param name="strDirPath">path to the diretory</param>
        /// <param name="bRecurse">true to recurse into subdirectories</param>
        private void CheckDirectory(string strDirPath, bool bRecurse)
        {
            string[] astrFiles = Directory.GetFiles(strDirPath);

            foreach (string strFile in astrFiles)
                this.CheckFile(strFile);

            if (bRecurse)
            {
                astrFiles = Directory.GetDirectories(strDirPath);

                foreach (string strDir in astrFiles)
                {
                    // Recursion runs first so the subfolder is already emptied of expired files
                    // before the delete is tried.
                    this.CheckDirectory(strDir, bRecurse);

                    // Non-recursive delete only removes empty folders. A folder still holding
                    // valid copies throws IOException and is kept. The root itself is never
                    // removed.
                    try { Directory.Delete(strDir); }
                    catch (IOException) { }
                }
            }
        }

        /// <summary>
        /// Checks a single file, deleting it if it has expired
        /// </summary>
        /// <param name="strFilePath">path to the file</param>
        /// <returns>true if the file was valid</returns>
        public bool CheckFile(string strFilePath)
        {
            bool bExists = false;

            FileInfo fi = new FileInfo(strFilePath);

            if (fi.Exists)
            {
                // Age counts from creation time, not last write. The limit is 120 minutes, so a
                // copy created 121 minutes ago is removed.
                if (DateTime.Now - fi.CreationTime > this.tsUpdateTime)
                    fi.Delete();
                else
                    bExists = true;
            }

            return bExists;
        }

        #endregion
    }
}
