using System;
using System.Collections.Generic;
using System.IO;

using GalroRo.Interior.Threading.Managment;
using GalroRo.Interior.Logging;
using GalroRo.Interior.IO;

using GalroRo.Interior.IO.MIMETypes;

namespace GalroRo.BatchFileRename.Engine.Job
{
    /// <summary>
    /// A private linking class to fill in the queue object refreshing a direcotories file list
    /// </summary>
    public class PhysicalFileRefresh
    {
        /// <summary>
        /// Collection that receives the finished list in one step, only when a scan completes.
        /// </summary>
        private PhysicalFileCollection m_pfcTarget = null;
        /// <summary>
        /// Temporary buffer for the current scan; it is null outside ExecuteRefresh.
        /// </summary>
        private List<PhysicalFile> m_lstFiles = null;
        private String m_strRootDir = String.Empty;
        private Boolean m_bLongFileName = false;
        /// <summary>
        /// Maximum recursion depth taken from the collection; values below zero are treated as
        /// zero, which means the root folder only.
        /// </summary>
        private int m_intTargetDeapth = -1;
        private PhysicalFileCollection.FileSystemFilter m_fsfFilter = PhysicalFileCollection.FileSystemFilter.Files;
        private MIMETypeCollection m_mtcMIMETypes = new MIMETypeCollection();

        /// <summary>
        /// Constructor sets which physical file collection to populate, 
        /// which local drive and other file processing settings
        /// </summary>
        /// <param name="pfcSource">Physical file collection to populate</param>
        /// <param name="bLongFileName">Use the long path library</param>
        internal PhysicalFileRefresh(PhysicalFileCollection pfcSource, Boolean bLongFileName)
        {
            m_bLongFileName = bLongFileName;
            m_pfcTarget = pfcSource;
            m_strRootDir = m_pfcTarget.RootDirectory;
            m_intTargetDeapth = m_pfcTarget.SubDirectoryDeapth;
            m_fsfFilter = m_pfcTarget.SystemFilter;
        }
        

        /// <summary>
        /// Execute refresh of the physical file system
        /// </summary>
        public void ExecuteRefresh(IMonitor imTask)
        {
            // Each refresh our temporary buffer, we will swap it
            // in after all files are processed.

            m_lstFiles = new List<PhysicalFile>();

            // Each scan fills a new buffer, so the target never sees a partly built list.
            imTask.UpdateProgress("Refreshing files");
            
            // We are going to recurse each directory structure.
            // If an unhandled exception is raised then we should clear all the
            // processed directories.
            try
            {
                // The long-path variant enumerates entries through the long-path library instead
                // of DirectoryInfo.
                if (m_bLongFileName == true)
                    this.Directory_AddL(imTask, m_strRootDir, 0);
                else
                    this.Directory_AddS(imTask, m_strRootDir, 0);
                   
            }
            catch (Exception exErr) // Problems caught here
            {
                // write log
                Logging.WriteError("Refreshing files", exErr);

                // clear the local list
                m_lstFiles.Clear();
            }
            // after we finish recursing we need to 
            // swap the buffer into its parents class buffer.
            // this prevents reprocessing partial information
            List<PhysicalFile> lstFiles = m_lstFiles;
            // Any failure inside the recursion empties the buffer, so the target receives an empty
            // list rather than a partial one.
            m_lstFiles = null;
            
            //if we are asked to stop processing does not refresh.
            if ( imTask.IsExecuting() == false ) return;
            
            // A cancelled task returns before this call and leaves the collection's current files
            // unchanged.
            m_pfcTarget._SetRefreshedFiles(lstFiles);
        }

        #region Majority of code for the short name process is only file IO methods
        /// <summary>
        /// Recursive function that queries files and directories.
        /// </summary>
        /// <param name="imTask">Task monitor</param>
        /// <param name="strPath">Path to query</param>
        /// <param name="intDepth">Deapth of recursion</param>
        private void Directory_AddS(IMonitor imTask, String strPath, int intDepth)
        {
            DirectoryInfo infoDir = new DirectoryInfo(strPath);

            int n = 0;
            FileInfo[] filInfo = null;
            DirectoryInfo[] dirInfo = null;
            PhysicalFile pfTemp = null;
            // For example a depth setting of 1 scans the root at depth 0 and its subfolders at
            // depth 1.
            int intMaxDepth = m_intTargetDeapth < 0 ? 0 : m_intTargetDeapth;

            // This processes files
            if (imTask.IsExecuting() == false) return;
            if (m_fsfFilter == PhysicalFileCollection.FileSystemFilter.Files)
            {
                try
                {
                    // An unreadable folder is logged and skipped, so the scan carries on with its
                    // subfolders.
                    filInfo = infoDir.GetFiles();
                }
                catch (Exception exErr)
                {
                    // We cannot get information to add
                    Logging.WriteError("Refreshing files - get files", exErr);
                }
            }

            if (filInfo != null)
            {
                for (n = 0; n < filInfo.Length && imTask.IsExecuting(); n++)
                {
                    pfTemp = new PhysicalFile(m_strRootDir, intDepth, filInfo[n]);
                    // Files are classified by MIME main type from their name; folders get no
                    // category.
                    pfTemp.FileCategory = m_mtcMIMETypes.FromFileName(pfTemp.FileName).MainType;
                    m_lstFiles.Add(pfTemp);
                }
            }

            // We has wish to have a maximum depth for <files> <directory> but all will be recursed
            if (imTask.IsExecuting() == false) return;
            // Subfolders are listed only while the current depth is within the limit, and failures
            // here are also logged and skipped.
            if ((m_fsfFilter == PhysicalFileCollection.FileSystemFilter.Files && intDepth <= intMaxDepth) ||
                (m_fsfFilter == PhysicalFileCollection.FileSystemFilter.Directories && intDepth <= intMaxDepth))
            {
                try
                {
                    dirInfo = infoDir.GetDirectories();
                }
                catch (Exception exErr)
                {
                    Logging.WriteError("Refreshing files - get directories", exErr);

                }
            }
            // Process directories
            if (dirInfo != null)
            {
                for (n = 0; n < dirInfo.Length && imTask.IsExecuting(); n++)
                {
                    // In directory mode only folders found at the deepest allowed level are added,
                    // each tagged with the depth of its parent.
                    if (m_fsfFilter == PhysicalFileCollection.FileSystemFilter.Directories && intDepth == intMaxDepth)
                    {
                        pfTemp = new PhysicalFile(m_strRootDir, intDepth, dirInfo[n]);
                        m_lstFiles.Add(pfTemp);
                    }

                    // Recursion stops at the limit, so files deeper than it are not listed.
                    if ((intDepth < intMaxDepth))
                    {
                        // Directory recursion
                        this.Directory_AddS(imTask, dirInfo[n].FullName, intDepth + 1);
                    }
                }
            }
        }
        #endregion

        #region Copy of Directory_AddS, but utilizes long path .net library for reading files

        /// <summary>
        /// Recursive function to query FileSystemEntries.
        /// </summary>
        /// <param name="imTask">Task monitor</param>
        /// <param name="strPath">Path to query</param>
        /// <param name="intDepth">Deapth of recursion</param>
        private void Directory_AddL(IMonitor imTask, String strPath, int intDepth)
        {
            PhysicalFile pfTemp = null;
            // As in the short-path variant, files deeper than the limit are never added and
            // recursion stops at the limit.
            int intMaxDepth = m_intTargetDeapth < 0 ? 0 : m_intTargetDeapth;

            if (imTask.IsExecuting() == false) return;

            Boolean bProcessFile = false;
            Boolean bProcessDir = false;

            if (m_fsfFilter == PhysicalFileCollection.FileSystemFilter.Files && intDepth <= intMaxDepth)
                bProcessFile = true;
            else if (m_fsfFilter == PhysicalFileCollection.FileSystemFilter.Directories && intDepth <= intMaxDepth)
                bProcessDir = true;
                       

            try
            {
                // An exception in any entry stops the rest of this folder, but the error is logged
                // and the parent folder keeps going.
                foreach (GalroRo.Interior.IO.LongPath.FileInfo curFile in GalroRo.Interior.IO.LongPath.Directory.EnumerateFileSystemEntries(strPath))
                {
                    // A cancel check runs per entry, so a stop takes effect in the middle of a
                    // large folder.
                    if (imTask.IsExecuting() == false) return;

                    if ( curFile.IsDirectory() )
                    {
                        if (bProcessDir == true && intDepth == intMaxDepth)
                        {
                            pfTemp = new PhysicalFile(m_strRootDir, intDepth, curFile);
                            m_lstFiles.Add(pfTemp);
                        }
                        // Uses a strict less-than test, so nesting stops at the limit rather than
                        // one level beyond it.
                        if (intDepth < intMaxDepth)
                        {
                            Directory_AddL(imTask, curFile.FileName, intDepth + 1);
                        }
                    }
                    else
                    {
                        if (bProcessFile == true)
                        {
                            pfTemp = new PhysicalFile(m_strRootDir, intDepth, curFile);
                            pfTemp.FileCategory = m_mtcMIMETypes.FromFileName(pfTemp.FileName).MainType;
                            m_lstFiles.Add(pfTemp);
                        }
                    }
                }
            }
            catch (Exception exErr) // will catch directory not found execptions and unauthorized attempts (and all other directory exceptions)
            {
                // write to log
                Logging.WriteError("Refreshing files - get files", exErr);
            }
        }
        #endregion
    }
}
