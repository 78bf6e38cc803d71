using System;
using Events = BatchFileRename.Engine.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BatchFileRename.Engine.Processor;
using GalroRo.Interior.IO.FileTags;
using GalroRo.Interior.Events;
using GalroRo.BatchFileRename.Engine.Rules;
using GalroRo.BatchFileRename.Engine.Job;
using GalroRo.Interior.Threading.Managment;
using System.Collections;

namespace GalroRo.BatchFileRename.Engine
{
    /// <summary>
    /// Owns the physical and rename file collections, the attached rule set and the tag
    /// descriptors, and routes rule changes into name recalculation and tag loading. Without
    /// threading, the background methods do nothing and only the Direct methods do work.
    /// </summary>
    public class FileSet
    {
        #region member variables

        //Modified Events
        private event Events.RuleSetChangedEventHandler m_evntRuleSetAttatched = null;
        private event Events.RuleSetChangedEventHandler m_evntRuleSetDetatched = null;
        private event Events.DetectRenameFileEventHandler m_evntRenameFilterFile = null;

        //Storage Collections
        private PhysicalFileCollection m_pfcPhysical = null;
        private RenameFileCollection m_rfcRename = null;
        private RenameFileConflict m_recConflict = null;

        //Attatched Items
        private RuleSet m_rcRules = null;

        //Tag Data
        private GalroRo.Interior.IO.FileTags.TagDescriptorCollection _tdcTagsAvailable = new GalroRo.Interior.IO.FileTags.TagDescriptorCollection();
        private GalroRo.Interior.IO.FileTags.TagDescriptorCollection _tdcTagsSelected = new GalroRo.Interior.IO.FileTags.TagDescriptorCollection();

        //Dispatching
        private BackgroundProcessor m_dispProcessor = null;

        //Refresh Hold
        private GalroRo.Interior.Events.HoldState m_hsRefresh = new GalroRo.Interior.Events.HoldState();
        private GalroRo.Interior.Events.HoldState m_hsNameUpdates = new GalroRo.Interior.Events.HoldState(); 

        //Flags
        private bool m_bLongFileName = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor - starts the background processor when threading is enabled
        /// </summary>
        public FileSet(bool bEnableThreaded, bool bLongFileName)
        {
            m_bLongFileName = bLongFileName;

            // The collections are handed this instance, so the constructor creates them before any
            // refresh or rule attachment can reach them.
            m_pfcPhysical = new PhysicalFileCollection(this);
            m_rfcRename = new RenameFileCollection(this);
            m_recConflict = new RenameFileConflict();

            //Set Up File Tag Collection
            _tdcTagsAvailable.AddStandardAudioTags();
            _tdcTagsAvailable.AddStandardImageTags();

            //Set Up the Background Processor        
            if (bEnableThreaded)
            {
                // When threading is off the processor stays null, and every background entry point
                // checks for that and returns early.
                m_dispProcessor = new BackgroundProcessor(this);
            }
        }

        #endregion

        #region External Accessors

        /// <summary>
        /// Gets the PhysicalFileCollection object that the FileSet encapsulates
        /// </summary>
        public PhysicalFileCollection PhysicalFiles
        {
            get { return m_pfcPhysical; }
        }

        /// <summary>
        /// Gets the RenameFileCollection object that the FileSet encapsulates
        /// </summary>
        public RenameFileCollection RenameFiles
        {
            get { return m_rfcRename; }
        }

        /// <summary>
        /// Gets the Collection of Descriptor for File Tags that are available to the file set
        /// </summary>
        public GalroRo.Interior.IO.FileTags.TagDescriptorCollection TagsAvailable
        {
            get { return _tdcTagsAvailable; }
        }

        /// <summary>
        /// Gets the Collection of Descriptor for File Tags that are selected for the file set
        /// </summary>
        internal GalroRo.Interior.IO.FileTags.TagDescriptorCollection TagsSelected
        {
            get { return _tdcTagsSelected; }
        }

        /// <summary>
        /// Gets / Sets a RuleSet object to drive the renaming process
        /// </summary>
        public RuleSet RuleSet
        {
            get { return m_rcRules; }
            set
            {
                // Setting the same rule set again is skipped, so handlers are never subscribed
                // twice and attach/detach events do not fire for a no-op.
                if (!object.Equals(m_rcRules, value))
                {
                    // The old rule set is fully unhooked and told it no longer belongs to this set
                    // before the new one is stored, so it no longer drives name updates here.
                    if (m_rcRules != null)
                    {
                        //Disconnect the Event stream from the Rules
                        m_rcRules.Rules.RuleAdded -= new RuleCollection.ChangeEventHandler(RuleSet_RuleAdded);
                        // RuleRemoved, the event raised after removal, is the one wired to the
                        // removed handler; the subscribe block below must keep the same pairing or
                        // this unsubscribe will not match.
                        m_rcRules.Rules.RuleRemoved -= new RuleCollection.ChangeEventHandler(RuleSet_RuleRemoved);
                        m_rcRules.Rules.RuleChanged -= new RuleCollection.ChangeEventHandler(RuleSet_RuleChanged);
                        m_rcRules.Rules.RulesClearing -= new RuleCollection.ChangeEventHandler(RuleSet_RulesClearing);
                        m_rcRules.Rules.RulesCleared -= new RuleCollection.ChangeEventHandler(RuleSet_RulesCleared);
                        m_rcRules.TagsLoad -= new EventHandler(Rules_TagsLoad);

                        // Detach listeners get the old rule set while it still refers to this file
                        // set.
                        if (m_evntRuleSetDetatched != null)
                        {
                            m_evntRuleSetDetatched(this, new Events.RuleSetChangedEventArgs(m_rcRules));
                        }

                        //Tell It that it is no longer related to the File Set
                        m_rcRules.FileSet = null;
                    }

                    m_rcRules = value;

                    // Order matters: the rule set needs its FileSet before it works out used tags,
                    // names are recalculated against the new rules, and only then does the tag
                    // load start for the selected tags.
                    if (m_rcRules != null)
                    {
                        //Reference the File Set
                        m_rcRules.FileSet = this;

                        //Connect the Event stream to the Rules
                        m_rcRules.Rules.RuleAdded += new RuleCollection.ChangeEventHandler(RuleSet_RuleAdded);
                        m_rcRules.Rules.RuleRemoved += new RuleCollection.ChangeEventHandler(RuleSet_RuleRemoved);
                        m_rcRules.Rules.RuleChanged += new RuleCollection.ChangeEventHandler(RuleSet_RuleChanged);
                        m_rcRules.Rules.RulesClearing += new RuleCollection.ChangeEventHandler(RuleSet_RulesClearing);
                        m_rcRules.Rules.RulesCleared += new RuleCollection.ChangeEventHandler(RuleSet_RulesCleared);
                        m_rcRules.TagsLoad += new EventHandler(Rules_TagsLoad);

                        if (m_evntRuleSetAttatched != null)
                        {
                            m_evntRuleSetAttatched(this, new Events.RuleSetChangedEventArgs(m_rcRules));
                        }

                        //Cause the RuleSet to check for File Tag changes 
                        m_rcRules.UpdateUsedTags(true);

                        //Update Renaming Progress
                        m_rfcRename.RulesChanged();

                        //Get The required file tags
                        LoadTagsStart();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the if the file set is handling Windows Long File Names
        /// </summary>
        public bool LongFileName
        {
            get { return m_bLongFileName; }
        }

        /// <summary>
        /// Gets the process that is currently running on the thread, 
        /// or null of no process is running
        /// </summary>
        public IMonitored CurrentTask
        {
            get 
            {
                // Without a background processor no task can be running, so null is returned
                // instead of throwing.
                if (m_dispProcessor == null) return null;
                return m_dispProcessor.CurrentTask; 
            }
        }

        public static MemberList<RenameFile> RenameFileSortMembers
        {
            get 
            {
                // Built lazily and shared by every instance. The first entry has a null member and
                // stands for no sorting; the others are property paths on RenameFile.
                if (m_mlRenameFileSortMembers == null)
                {
                    m_mlRenameFileSortMembers = new MemberList<RenameFile>();
                    m_mlRenameFileSortMembers.Add(null, "<Not Sorted>");
                    m_mlRenameFileSortMembers.Add("CurrentName", "Name");
                    m_mlRenameFileSortMembers.Add("Physical.LocalPath", "Path");
                    m_mlRenameFileSortMembers.Add("Physical.Depth", "Path Depth");
                    m_mlRenameFileSortMembers.Add("Physical.Size", "Size");
                    m_mlRenameFileSortMembers.Add("Physical.LastModified", "Date Modified");
                    m_mlRenameFileSortMembers.Add("Physical.Created", "Date Created");
                    m_mlRenameFileSortMembers.Add("Physical.LastAccessed", "Date Last Access");
                }
                return m_mlRenameFileSortMembers;
            }
        }

        #endregion

        #region Public Event Definitions

        /// <summary>
        /// Occurs when a rule set has been attatched to the file set
        /// </summary>
        public event Events.RuleSetChangedEventHandler RuleSetAttatched
        {
            add { m_evntRuleSetAttatched += value; }
            remove { m_evntRuleSetAttatched -= value; }
        }

        /// <summary>
        /// Occurs when a rule set will of been detached from the set
        /// </summary>
        public event Events.RuleSetChangedEventHandler RuleSetDetatched
        {
            add { m_evntRuleSetDetatched += value; }
            remove { m_evntRuleSetDetatched -= value; }
        }

        /// <summary>
        /// Occurs when clients are deciding which files will be renamed
        /// </summary>
        public event Events.DetectRenameFileEventHandler RenameFilterFile
        {
            add { m_evntRenameFilterFile += value; }
            remove { m_evntRenameFilterFile -= value; }
        }

        #endregion

        #region Rules Updates
        /// <summary>
        /// Holds nest with EndRuleUpdates. While held, rule events do not recalculate names, and
        /// only the release that clears the hold triggers one recalculation.
        /// </summary>
        public void BeginRuleUpdates()
        {
            m_hsNameUpdates.Hold();
            if (m_rcRules != null)
            {
                m_rcRules.TagUpdateHold();
            }
        }

        public void EndRuleUpdates()
        {
            // The tag hold is released before the name hold, so the single recalculation below
            // sees the final set of used tags.
            if (m_rcRules != null)
            {
                m_rcRules.TagUpdateRelease();
            }
            if (m_hsNameUpdates.Release())
            {
                m_rfcRename.RulesChanged();
            }
        }
        #endregion 

        #region FileInfo Exposure

        /// <summary>
        /// Prevent refreshing the file set
        /// </summary>
        public void RefreshHold()
        {
            m_hsRefresh.Hold();
        }

        /// <summary>
        /// Starts the background loading of file data for PhysicalFile objects
        /// this function is thread safe and will load files in the background from any thread
        /// </summary>
        public void RefreshStart()
        {
            // Background refresh needs the processor. Without threading, RefreshDirect must be
            // used.
            if (m_dispProcessor == null) return;

            // While RefreshHold is in effect no refresh starts here, and RefreshRelease starts one
            // when its release returns true.
            if (m_hsRefresh.EventTest())
            {
                // The collection is told a refresh is beginning before the job is queued, so the
                // background job never runs ahead of that state.
                m_pfcPhysical._RefreshBegin();
                m_dispProcessor.StartRefresh(m_pfcPhysical, m_bLongFileName);
            }
        }

        /// <summary>
        /// Releases the hold on refreshing and performs an update
        /// </summary>
        public void RefreshRelease()
        {
            if (m_dispProcessor == null) return;

            if (m_hsRefresh.Release())
            {
                m_pfcPhysical._RefreshBegin();
                m_dispProcessor.StartRefresh(m_pfcPhysical, m_bLongFileName);
            }
        }

        /// <summary>
        /// Performs a file refresh on the main thread using this thread
        /// </summary>
        public void RefreshDirect()
        {
            // Runs on the calling thread with an inline monitor and blocks until the refresh
            // completes. It also works when threading is off.
            PhysicalFileRefresh prJob = new PhysicalFileRefresh(m_pfcPhysical, m_bLongFileName);
            prJob.ExecuteRefresh(new MonitorInline());
        }

        public void RefreshBlock(IEnumerable<PhysicalFile> pfcFiles)
        {
            m_pfcPhysical.RefreshBlock(pfcFiles);
        }

        /// <summary>
        /// Starts the loading process required to load all required file tags
        /// into file information classes
        /// </summary>
        public void LoadTagsStart()
        {
            if (m_dispProcessor == null) return;

            // Directory-only sets carry no file tags, so tag reading is neither started nor
            // stopped for them.
            if (m_pfcPhysical.SystemFilter != PhysicalFileCollection.FileSystemFilter.Directories)
            {
                // With no selected tags, any tag reading already running is stopped rather than
                // left going.
                if (_tdcTagsSelected.Count > 0)
                {
                    m_dispProcessor.StartReadingTags(m_pfcPhysical);
                }
                else
                {
                    m_dispProcessor.StopReadingTags();
                }
            }
        }

        /// <summary>
        /// Gets if the file set is loading tags
        /// </summary>
        public bool IsLoadingTags()
        {
            if (m_dispProcessor == null) return false;
            // True only while the current task is a tag read that is still executing. A finished
            // tag task or any other task gives false.
            return (m_dispProcessor.CurrentTask is TaskReadFileTags &&
                    m_dispProcessor.CurrentTask.IsExecuting());
        }

        /// <summary>
        /// Performs the file tag loading process on the main
        /// thread using this thread
        /// </summary>
        public void LoadTagsDirect()
        {
            if (m_pfcPhysical.SystemFilter != PhysicalFileCollection.FileSystemFilter.Directories)
            {
                if (_tdcTagsSelected.Count > 0)
                {
                    PhysicalFileReadTags ttTask = new PhysicalFileReadTags(m_pfcPhysical); 
                    ttTask.ExecuteReadTags(new MonitorInline());
                }
            }
        }
        #endregion

        #region Process Files

        /// <summary>
        /// Gets a list of rename jobs to be used for the rename process or a rename preview
        /// </summary>
        public RenameJobCollection GetRenameJobList()
        {
            // Only files whose name will change are offered to filter listeners, and every file
            // whose Rename flag stays set after them becomes a job.
            RenameJobCollection rjcNewItems = new RenameJobCollection();

            int iItem = 0;
            // One argument object is reused for every file, and SetState moves it to the current
            // index before listeners run.
            Events.DetectRenameFileEventArgs drfDetectArguments = new Events.DetectRenameFileEventArgs(m_rfcRename);

            while (iItem < m_rfcRename.Count)
            {
                if (m_rfcRename[iItem].WillChange())
                {
                    drfDetectArguments.SetState(iItem);

                    if (m_evntRenameFilterFile != null)
                    {
                        m_evntRenameFilterFile(this, drfDetectArguments);
                    }

                    if (drfDetectArguments.Rename)
                    {
                        rjcNewItems.Add(m_rfcRename[iItem]); 
                    }
                }
                iItem++;
            }

            return rjcNewItems;
        }

        /// <summary>
        /// Starts the renaming process in the background according to the queued jobs
        /// </summary>
        public IMonitored StartRename(RenameJobCollection rjcSource, bool bRollback)
        {
            // Without a background processor no rename is started, and callers get null rather
            // than a monitor.
            if (m_dispProcessor == null) return null;
            return m_dispProcessor.StartRename(rjcSource, bRollback);
        }
        #endregion

        #region Conflict Manager
        internal RenameFileConflict _Conflicts
        {
            get { return m_recConflict; }
        }

        #endregion

        #region Private Event Handlers

        private void RuleSet_RulesClearing(object sender, int e)
        {
            //Unhandled
        }

        /// <summary>
        /// Each rule change recalculates names right away unless BeginRuleUpdates holds it, and the
        /// change is then covered when the hold is released.
        /// </summary>
        private void RuleSet_RulesCleared(object sender, int e)
        {
            if (m_hsNameUpdates.EventTest())
            {
                m_rfcRename.RulesChanged();
            }
        }

        private void RuleSet_RuleRemoved(object sender, int e)
        {
            if (m_hsNameUpdates.EventTest())
            {
                m_rfcRename.RulesChanged();
            }
        }

        private void RuleSet_RuleChanged(object sender, int e)
        {
            if (m_hsNameUpdates.EventTest())
            {
                m_rfcRename.RulesChanged();
            }
        }

        private void RuleSet_RuleAdded(object sender, int e)
        {
            if (m_hsNameUpdates.EventTest())
            {
                m_rfcRename.RulesChanged();
            }
        }

        private void Rules_TagsLoad(object sender, EventArgs e)
        {
            LoadTagsStart();
        }

        #endregion

        #region Private Members

        private static MemberList<RenameFile> m_mlRenameFileSortMembers = null; 

        #endregion

    }
}
