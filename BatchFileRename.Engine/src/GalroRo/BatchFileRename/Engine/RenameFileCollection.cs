using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.BatchFileRename.Engine.Job;

using BatchFileRename.Engine.Events;
using GalroRo.Interior.Text;

namespace GalroRo.BatchFileRename.Engine
{
    /// <summary>
    /// Represents a collection of files that should be renamed
    /// </summary>
    public class RenameFileCollection
    {
        private FileSet m_rsOwner = null;               // Rule set being processed
        private List<RenameFile> m_lstFiles = new List<RenameFile>();
        /// <summary>
        /// Maps each physical file ID to its entry so updates and deletes can find it without
        /// scanning the list; it must hold exactly the same entries as m_lstFiles.
        /// </summary>
        private Dictionary<UInt64, RenameFile> m_dictFiles = new Dictionary<ulong, RenameFile>();    // File ID list
        /// <summary>
        /// Built lazily from m_strFileFilter by Filter_Check and reset to null whenever the filter
        /// text changes; null means every file name matches.
        /// </summary>
        private Regex m_reFilter = null;                // Regular expression filter
        private String m_strFileFilter = String.Empty;  // User-specified filter

        // Events
        private event EventHandler m_evntRefreshBegin;      // Refresh begin
        private event FileUpdateEventHandler m_evntRefreshFile;    // Refresh each file
        private event EventHandler m_evntRefreshEnd;        // Refresh end
        private event EventHandler m_evntApplyRulesBegin;   // Apply rule processing begin
        private event RuleAppliedEventHandler m_evntApplyRulesFile; // Apply rule to each file
        private event EventHandler m_evntApplyRulesEnd;     // Apply rule processing end
        /// <summary>
        /// One args object is reused for every RefreshFile notification, so a handler must not keep
        /// it after returning because its state is overwritten by the next file.
        /// </summary>
        private FileUpdateEventArgs m_rfeaRefreshFile = new FileUpdateEventArgs();

        /// <summary>
        /// Counts files whose new name state is Changed or Changed_Conflict after the last full
        /// rule pass; it is reset to zero at refresh start and at the start of every pass.
        /// </summary>
        private int m_intChangeCount = 0;                   // File change (for etc rules)

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rsOwner">Current rule set owner</param>
        internal RenameFileCollection(FileSet rsOwner)
        {
            this.m_rsOwner = rsOwner;
        }

        /// <summary>
        /// Gets or sets current rule set
        /// </summary>
        public FileSet Rules
        {
            get { return this.m_rsOwner; }
            set { this.m_rsOwner = value; }
        }

        /// <summary>
        /// Gets or sets file filter (pipe seperated list of wild cards)
        /// </summary>
        public String FileFilter
        {
            get
            {
                return this.m_strFileFilter;
            }
            set
            {
                if (Object.Equals(this.m_strFileFilter, value) == false)
                {
                    this.m_strFileFilter = value;

                    // Dropping the compiled regex forces Filter_Check to rebuild it from the new
                    // text at the next refresh start, which the local refresh below triggers.
                    this.m_reFilter = null;
                    // Requires a rule set owner; the file list is rebuilt so the new filter takes
                    // effect straight away.
                    this.m_rsOwner.PhysicalFiles._DoLocalRefresh();
                }
            }
        }

        /// <summary>
        /// Gets number of files in the current collection
        /// </summary>
        public int Count
        {
            get { return this.m_lstFiles.Count; }
        }

        /// <summary>
        /// Gets number of changes made to files
        /// </summary>
        public int ChangeCount
        {
            get { return this.m_intChangeCount; }
        }

        /// <summary>
        /// Gets current root directory
        /// </summary>
        internal String _RootDirectory
        {
            get { return this.m_rsOwner.PhysicalFiles.RootDirectory; }
        }

        /// <summary>
        /// Gets FileSet Conflict Class member 
        /// </summary>
        internal RenameFileConflict _Conflicts
        {
            get { return this.m_rsOwner._Conflicts; }
        }
        
        /// <summary>
        /// Gets file object by its index
        /// </summary>
        public RenameFile this[int intIndex]
        {
            get { return this.m_lstFiles[intIndex]; }
        }

        /// <summary>
        /// Apply all rules against this collection of file
        /// </summary>
        public void ApplyRules()
        {
            this.Rules_UpdateAll();
        }

        /// <summary>
        /// Finds the RenameFile object that represents the specified file ID
        /// </summary>
        public RenameFile FindID(UInt64 ulID)
        {
            RenameFile rfFile = null;

            m_dictFiles.TryGetValue(ulID, out rfFile);

            return rfFile;
        }

        /// <summary>
        /// Provides notification of the start of a query refresh
        /// </summary>
        public event EventHandler RefreshBegin
        {
            add { this.m_evntRefreshBegin += value; }
            remove { this.m_evntRefreshBegin -= value; }
        }

        /// <summary>
        /// Provides notification of each file's query refresh
        /// </summary>
        public event FileUpdateEventHandler RefreshFile
        {
            add { this.m_evntRefreshFile += value; }
            remove { this.m_evntRefreshFile -= value; }
        }

        /// <summary>
        /// Provides notification of the end of a query refresh
        /// </summary>
        public event EventHandler RefreshEnd
        {
            add { this.m_evntRefreshEnd += value; }
            remove { this.m_evntRefreshEnd -= value; }
        }

        /// <summary>
        /// Provides notification of the start of applying rules
        /// </summary>
        public event EventHandler ApplyRulesBegin
        {
            add { this.m_evntApplyRulesBegin += value; }
            remove { this.m_evntApplyRulesBegin -= value; }
        }

        /// <summary>
        /// Provides notification of each rule iteration of applying rules
        /// </summary>
        public event RuleAppliedEventHandler ApplyRulesFile
        {
            add { this.m_evntApplyRulesFile += value; }
            remove { this.m_evntApplyRulesFile -= value; }
        }

        /// <summary>
        /// Provides notification of the end of applying rules to all files
        /// </summary>
        public event EventHandler ApplyRulesEnd
        {
            add { this.m_evntApplyRulesEnd += value; }
            remove { this.m_evntApplyRulesEnd -= value; }
        }

        /// <summary>
        /// Gets a copy of the local file list
        /// </summary>
        internal RenameFile[] GetFileArray()
        {
            // Returns a snapshot, so callers can iterate it while the live list is changed by
            // refreshes or deletions.
            return this.m_lstFiles.ToArray();
        }

        /// <summary>
        /// Notification of directory refresh start
        /// </summary>
        internal void FileList_ProcessStart()
        {
            if (this.m_evntRefreshBegin != null)
                this.m_evntRefreshBegin(this, EventArgs.Empty);

            // The filter must be ready before any FileList_ProcessFile call, because a null regex
            // lets every file through.
            this.Filter_Check();

            this.m_lstFiles.Clear();
            this.m_dictFiles.Clear();

            // Conflicts are cleared together with the file list, since they are rebuilt from every
            // file seen during this refresh.
            this.m_rsOwner._Conflicts.Clear();

            this.m_intChangeCount = 0;
        }

        /// <summary>
        /// Notification of directory refresh file
        /// </summary>
        /// <param name="pfNew">New physical file</param>
        internal void FileList_ProcessFile(PhysicalFile pfNew)
        {
            // Conflict list --------------
            this.m_rsOwner._Conflicts.AddFile(pfNew.LocalPath + pfNew.FileName);
            
            //Lets process
            if (this.Filter_Matches(pfNew.FileName) == true)
            {
                // The entry's index equals its position in the list at the time it is added, which
                // is what ExecutionContext.MoveTo uses to locate it.
                RenameFile rfNew = new RenameFile(this, this.m_lstFiles.Count, pfNew);

                this.m_lstFiles.Add(rfNew);
                // Dictionary.Add throws on a duplicate ID, so each physical file in one refresh
                // must carry a distinct ID.
                this.m_dictFiles.Add(pfNew.ID, rfNew);

                if (this.m_evntRefreshFile != null)
                {
                    this.m_rfeaRefreshFile.SetState(rfNew, FileUpdateType.PhysicalLoad);
                    this.m_evntRefreshFile(this, this.m_rfeaRefreshFile);
                }
            }
        }

        /// <summary>
        /// Notification of directory refresh stop
        /// </summary>
        internal void FileList_ProcessStop()
        {
            // Rule state is reset after loading so the next rule pass starts with fresh state.
            if (this.Rules.RuleSet != null)
                this.Rules.RuleSet.ResetRulesState();

            if (this.m_evntRefreshEnd != null)
                this.m_evntRefreshEnd(this, EventArgs.Empty);
        }

        /// <summary>
        /// Notification of refresh event completed
        /// </summary>
        internal void FileList_Updated()
        {
            this.Rules_UpdateAll();
        }

        /// <summary>
        /// Re-Applies rules to files
        /// </summary>
        internal void RulesChanged()
        {
            this.Rules_UpdateAll();
        }

        /// <summary>
        /// Notification of file name change
        /// </summary>
        /// <param name="rfChange">File whose name changed</param>
        internal void FileNameChanged(RenameFile rfChange)
        {
            // Only the changed file is reprocessed; other files keep their previous new names and
            // the change count is not updated.
            GalroRo.BatchFileRename.Engine.Rules.ExecutionContext recApply = new GalroRo.BatchFileRename.Engine.Rules.ExecutionContext(this);
            recApply.MoveTo(rfChange.Index);

            // Call rule engine
            if (this.m_rsOwner.RuleSet != null)
                rfChange.NewName = this.m_rsOwner.RuleSet.ApplyRules(recApply);
            else
                rfChange.NewName = rfChange.CurrentName;
        }

       
        /// <summary>
        /// Notification of a file renamed by a rename job: its name no longer changes
        /// </summary>
        internal void FileRenamed()
        {
            this.m_intChangeCount--;
        }

        /// <summary>
        /// Update the physical file and refresh the rename file
        /// </summary>
        /// <param name="pfUpdate">Physical file that was updated</param>
        internal void Physical_FileUpdated(PhysicalFile pfUpdate)
        {
            RenameFile rfUpdate = this.FindID(pfUpdate.ID);

            if (rfUpdate != null)
            {
                // Notify application
                if (this.m_evntRefreshFile != null)
                {
                    this.m_rfeaRefreshFile.SetState(rfUpdate, FileUpdateType.PhysicalRefresh);

                    this.m_evntRefreshFile(this, this.m_rfeaRefreshFile);
                }
            }
        }

        
        /// <summary>
        /// Update the database's phyiscal file, and update the rename file
        /// </summary>
        /// <param name="pfUpdate">Physical file to update</param>
        internal void Physical_FileDeleted(PhysicalFile pfUpdate)
        {
            RenameFile rfUpdate = this.FindID(pfUpdate.ID);

            if (rfUpdate != null)
            {
                // Notify application
                if (this.m_evntRefreshFile != null)
                {
                    this.m_rfeaRefreshFile.SetState(rfUpdate, FileUpdateType.PhysicalDelete);
                    this.m_evntRefreshFile(this, this.m_rfeaRefreshFile);
                }

                // A removed file whose name was to change leaves the change count.
                if (rfUpdate.NewNameState == RenameFile.Status.Changed || rfUpdate.NewNameState == RenameFile.Status.Changed_Conflict)
                {
                    this.m_intChangeCount--;
                }

                // The later entries move up one place, so their stored indexes follow.
                this.m_lstFiles.Remove(rfUpdate);
                this.m_dictFiles.Remove(pfUpdate.ID);
                for (int n = rfUpdate.Index; n < this.m_lstFiles.Count; n++) this.m_lstFiles[n].Index = n;
            }
        }

        /// <summary>
        /// Applies the rules to all files
        /// </summary>
        private void Rules_UpdateAll()
        {
            int n = 0;
            RenameFile rfTemp;
            GalroRo.BatchFileRename.Engine.Rules.ExecutionContext recApply;
            // Records the conflict tracker's last total-change time so a change during this pass
            // can be detected afterwards.
            DateTime dtFirstChange = this.m_rsOwner._Conflicts.LastTotalChange;
            RenameFile.Status origState;

            // notify
            if (this.m_evntApplyRulesBegin != null)
                this.m_evntApplyRulesBegin(this, EventArgs.Empty);

            recApply = new GalroRo.BatchFileRename.Engine.Rules.ExecutionContext(this);

            RuleAppliedEventArgs relArgs = new RuleAppliedEventArgs();

            this.m_intChangeCount = 0;

            for (n = 0; n < this.m_lstFiles.Count; n++)
            {
                rfTemp = this.m_lstFiles[n];

                // Update semantic context
                recApply.MoveTo(n);

                if (this.m_rsOwner.RuleSet != null)
                {
                    // The state before the rules run is captured so listeners can compare the old
                    // and the new state of each file.
                    origState = rfTemp.NewNameState;

                    rfTemp.NewName = this.m_rsOwner.RuleSet.ApplyRules(recApply);

                    switch (rfTemp.NewNameState)
                    {
                        case RenameFile.Status.Changed:
                        case RenameFile.Status.Changed_Conflict:
                            this.m_intChangeCount++;
                            break;
                    }

                }
                else
                {
                    // With no rule set each file keeps its current name and is never counted as a
                    // change.
                    origState = RenameFile.Status.SameName;

                    rfTemp.NewName = rfTemp.CurrentName;
                }

                // notify
                if (this.m_evntApplyRulesFile != null)
                {
                    relArgs.SetState(rfTemp, origState);

                    this.m_evntApplyRulesFile(this, relArgs);
                }
            }

            // if we had a major name change update all the entries to see if we have conflicts
            if (dtFirstChange != this.m_rsOwner._Conflicts.LastTotalChange)
                this.Files_UpdateNewNameStates();

            // notify
            if (this.m_evntApplyRulesEnd != null)
                this.m_evntApplyRulesEnd(this, EventArgs.Empty);

            // A full collection is forced after every pass, which adds a pause on each rule
            // application.
            GC.Collect();
        }

        /// <summary>
        /// Set up filter
        /// </summary>
        private void Filter_Check()
        {
            String strPart = String.Empty;
            StringBuilder bfFormat = new StringBuilder();

            if (this.m_reFilter == null)
            {
                if (String.IsNullOrEmpty(this.m_strFileFilter) == false)
                {
                    // For example "*.jpg | *.png" is split on '|' and trimmed into two wildcards,
                    // and blank parts are skipped.
                    String[] strParts = this.m_strFileFilter.Split('|');

                    for (int n = 0; n < strParts.Length; n++)
                    {
                        strPart = strParts[n].Trim();

                        if (strPart.Length > 0)
                        {
                            if (bfFormat.Length == 0)
                                bfFormat.Append("(");
                            else
                                bfFormat.Append("|");

                            // Each wildcard is converted to a regex fragment and joined as
                            // alternatives inside one group, such as "(a|b)".
                            bfFormat.Append(strPart.WildCardToRegexString());
                        }
                    }

                    if (bfFormat.Length > 0)
                        bfFormat.Append(")");

                    // Matching ignores case. If every part was blank the pattern is empty, and an
                    // empty pattern matches every name.
                    this.m_reFilter = new Regex(bfFormat.ToString(),
                        RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }
            }
        }

        /// <summary>
        /// Bool check, if file matches
        /// </summary>
        /// <param name="strFileName">File name to check</param>
        /// <returns>True if the file name matches the filter</returns>
        private Boolean Filter_Matches(String strFileName)
        {
            if (this.m_reFilter != null)
            {
                return this.m_reFilter.IsMatch(strFileName);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Updates the new name state of all files
        /// </summary>
        private void Files_UpdateNewNameStates()
        {
            // Run when the conflict tracker changed during the pass, so every file's state
            // reflects conflicts that later files introduced.
            for (int n = 0; n < this.m_lstFiles.Count; n++)
            {
                this.m_lstFiles[n]._UpdateNewNameState();
            }
        }
    }
}
