using System.Collections.Generic;

using GalroRo.Interior.IO.Common;
using GalroRo.Interior.Threading.Managment;
using GalroRo.Interior.Threading;

namespace GalroRo.BatchFileRename.Engine.Job
{
    /// <summary>
    /// Container for a list of pending rename jobs.
    /// </summary>
    public class RenameJobCollection
    {
        #region Events

        // ----------------------------------------------------------------------------------------
        /// <summary>Event fired at the start of the RenameFiles() and RollbackFiles() methods.</summary>
        private event System.EventHandler m_evntRenameBegin;

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Event fired from the RenameFiles() method before each individual file is renamed.
        /// </summary>
        /// 
        /// The event can be canceled by the client by setting the Proceed property to false.
        /// If the event is canceled then the current file will remain unrenamed.
        private event RenameFileEventHandler m_evntRenamingFile;

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Event fired from the RenameFiles() method after each individual file is renamed.
        /// </summary>
        private event RenameFileEventHandler m_evntRenamedFile;

        // ----------------------------------------------------------------------------------------
        /// <summary>Event fired at the end of the RenameFiles() and RollbackFiles() methods.</summary>
        private event System.EventHandler m_evntRenameEnd;

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Attaches a callback the that RenameBegin event.
        /// </summary>
        public event System.EventHandler RenameBegin
        {
            add { m_evntRenameBegin += value; }
            remove { m_evntRenameBegin -= value; }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Attaches a callback the that RenamingFile event.
        /// </summary>
        public event RenameFileEventHandler RenamingFile
        {
            add { m_evntRenamingFile += value; }
            remove { m_evntRenamingFile -= value; }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Attaches a callback the that RenamedFile event.
        /// </summary>
        public event RenameFileEventHandler RenamedFile
        {
            add { m_evntRenamedFile += value; }
            remove { m_evntRenamedFile -= value; }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Attaches a callback the that RenameEnd event.
        /// </summary>
        public event System.EventHandler RenameEnd
        {
            add { m_evntRenameEnd += value; }
            remove { m_evntRenameEnd -= value; }
        }
        #endregion Events

        /// <summary>The list of renaming operations.</summary>
        private List<RenameJob> m_lstRenameJobs = new List<RenameJob>();

        // Job Statistics
        private int m_intRenamedCount = 0;
        /// <summary>
        /// Errors count only jobs whose Execute returned false; skipped jobs do not count here.
        /// </summary>
        private int m_intErroredCount = 0;
        /// <summary>
        /// This is reset only by RollbackFiles, so it reports just the latest rollback.
        /// </summary>
        private int m_intRolledBackCount = 0;

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Defaults the collection to have no operations.
        /// </summary>
        internal RenameJobCollection()
        {
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the number of jobs in the collection.
        /// </summary>
        public int Count
        {
            get { return m_lstRenameJobs.Count; }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the job at an index.
        /// </summary>
        public RenameJob this[int intIndex]
        {
            get
            {
                return m_lstRenameJobs[intIndex];
            }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the number of renamed files.
        /// </summary>
        public int RenamedCount
        {
            get
            {
                return m_intRenamedCount;
            }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the number of files with an error.
        /// </summary>
        public int ErroredCount
        {
            get
            {
                return m_intErroredCount;
            }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the number of rolled back files.
        /// </summary>
        public int RolledBackCount
        {
            get
            {
                return m_intRolledBackCount;
            }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Processes all pending rename jobs.
        /// </summary>
        public void RenameFiles(IMonitor imTask)
        {
            RenameJob rjJob;
            // One argument object is reused for every file, with SetState moving it on, so
            // handlers must not keep it after the event.
            RenameFileEventArgs rfEvent = new RenameFileEventArgs(this);

            int intIndex = 0;

            // Reset the job statistics.
            m_intRenamedCount = 0;
            // The rolled-back count is left as it is here.
            m_intErroredCount = 0;

            if (m_evntRenameBegin != null)
                m_evntRenameBegin(this, System.EventArgs.Empty);

            // Iterate through the jobs.
            imTask.UpdateProgress("Renaming files");
            // Cancellation is checked before each job, so jobs after a stop are neither run nor
            // counted.
            while (imTask.IsExecuting() && intIndex < m_lstRenameJobs.Count)
            {
                // Progress is one-based: the third of 10 jobs reports 3 of 10.
                imTask.UpdateProgress(intIndex + 1, m_lstRenameJobs.Count);
                rjJob = m_lstRenameJobs[intIndex];

                // Update the state.
                rfEvent.SetState(intIndex);

                // SetState above sets Proceed back to true, so a file is skipped only if a handler
                // clears it.
                if (m_evntRenamingFile != null)
                    m_evntRenamingFile(this, rfEvent);

                // The client may optionally cancel the event.
                if (imTask.IsExecuting() && rfEvent.Proceed)
                {
                    // Manage the statistics.
                    if (rjJob.Execute())
                        m_intRenamedCount++;
                    else
                        m_intErroredCount++;

                    // This fires only for attempted jobs, whether they succeeded or failed, and
                    // never for skipped ones.
                    if (m_evntRenamedFile != null)
                        m_evntRenamedFile(this, rfEvent);
                }

                intIndex++;
            }

            // The end event fires even when the task was stopped partway.
            if (m_evntRenameEnd != null)
                m_evntRenameEnd(this, System.EventArgs.Empty);

            // Free up resources.
            System.GC.Collect();
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Performs a rollback operation.
        /// </summary>
        public void RollbackFiles(IMonitor imTask)
        {
            RenameJob rjJob;
            RenameFileEventArgs rfEvent = new RenameFileEventArgs(this);

            // Jobs are undone last to first so later renames release their names before earlier
            // ones are put back.
            int intIndex = m_lstRenameJobs.Count - 1;

            // Reset the job statistics.
            m_intRolledBackCount = 0;

            if (m_evntRenameBegin != null)
                m_evntRenameBegin(this, System.EventArgs.Empty);

            // Iterate through the jobs.
            imTask.UpdateProgress("Rolling back files");
            while (imTask.IsExecuting() && intIndex >= 0)
            {
                // Progress counts down here: with 10 jobs the first step reports 10 of 10 and the
                // last reports 1 of 10.
                imTask.UpdateProgress(intIndex + 1, m_lstRenameJobs.Count);
                rjJob = m_lstRenameJobs[intIndex];

                // Update the state.
                rfEvent.SetState(intIndex);

                // Proceed is not checked here, so a handler cannot skip a rollback.
                if (m_evntRenamingFile != null)
                    m_evntRenamingFile(this, rfEvent);

                // The task is checked again after the handler so a stop requested inside it takes
                // effect before the file is touched.
                if (imTask.IsExecuting())
                {
                    // Manage the statistics.
                    if (rjJob.Rollback())
                    {
                        // Each undone file comes off the renamed count, so after a full rollback
                        // it shows what remains renamed.
                        m_intRenamedCount--;

                        if (m_evntRenamedFile != null)
                            m_evntRenamedFile(this, rfEvent);

                        m_intRolledBackCount++;
                    }
                }

                intIndex--;
            }

            if (m_evntRenameEnd != null)
                m_evntRenameEnd(this, System.EventArgs.Empty);

            // Free up resources.
            System.GC.Collect();
        }


        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Adds a file to the list of rename operations.
        /// </summary>
        /// 
        /// <param name="rfAdd">The file to be renamed.</param>
        internal void Add(RenameFile rfAdd)
        {
            // Jobs are kept in the order added, which fixes the order of renaming and of the
            // reverse rollback.
            m_lstRenameJobs.Add(new RenameJob(rfAdd));
        }


        /// <summary>
        /// Defines the object argument passed when renaming a file.
        /// </summary>
        /// 
        /// <see cref="GalroRo.BatchFileRename.Engine.Job.RenameJobCollection.RenamingFile"/>
        public class RenameFileEventArgs : System.EventArgs
        {
            /// <summary>The owner of the event arguments.</summary>
            private RenameJobCollection m_rfcOwner = null;

            /// <summary>The index of the current rename operation.</summary>
            private int m_intIndex = 0;
            /// <summary>Flag to indicate the rename operation can take place.</summary>
            private bool m_bProceed = false;

            // ------------------------------------------------------------------------------------
            /// <summary>
            /// Sets the intial state of the event arguments.
            /// </summary>
            /// 
            /// <param name="rfcOwner">The owner of the event arguments.</param>
            internal RenameFileEventArgs(RenameJobCollection rfcOwner)
                : base()
            {
                // Set the event arguments.
                m_rfcOwner = rfcOwner;
                // Index -1 marks the object as not yet tied to a job, so Item must not be read
                // until SetState gives a real index.
                SetState(-1);
            }

            // ------------------------------------------------------------------------------------
            /// <summary>
            /// Returns the index of the current rename operation.
            /// </summary>
            public int Index
            {
                get { return m_intIndex; }
            }
            
            // ------------------------------------------------------------------------------------
            /// <summary>
            /// Returns the details of the current rename operation.
            /// </summary>
            public RenameJob Item
            {
                // Item reads the live job from the owner, so it follows the index set by the
                // latest SetState.
                get { return m_rfcOwner[m_intIndex]; }
            }

            // ------------------------------------------------------------------------------------
            /// <summary>
            /// Determines whether the event can proceed.
            /// </summary>
            public bool Proceed
            {
                get { return m_bProceed; }
                set { m_bProceed = value; }
            }

            // ------------------------------------------------------------------------------------
            /// <summary>
            /// Updates the state of the event arguments for another use.
            /// </summary>
            /// 
            /// <param name="intNewIndex">The index of the rename operation that is about to commence.</param>
            internal void SetState(int intNewIndex)
            {
                m_intIndex = intNewIndex;
                // Each new file starts with Proceed true, so a cancel from one file never carries
                // over to the next.
                m_bProceed = true;
            }
        }

        /// <summary>
        /// Interface to process a file rename event.
        /// </summary>
        public delegate void RenameFileEventHandler(object sender, RenameFileEventArgs e);

    }
}
