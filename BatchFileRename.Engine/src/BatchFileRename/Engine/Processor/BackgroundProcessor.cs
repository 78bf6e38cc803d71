using GalroRo.Interior.Threading;
using GalroRo.Interior.Threading.Executor;
using GalroRo.Interior.Threading.Managment;
using GalroRo.BatchFileRename.Engine;
using GalroRo.BatchFileRename.Engine.Job;

namespace BatchFileRename.Engine.Processor
{
    /// <summary>
    /// Allows <see cref="FileSet"/> to process tasks asynchronously.
    /// </summary>
    public class BackgroundProcessor : ThreadQueue<TaskBase, ExecutorThread<TaskBase>>
    {
        #region Member Variables
        FileSet _fsOwner = null;
        #endregion

        #region Construction
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="fsOwner">The fileset controlling this background thread.</param>
        internal BackgroundProcessor(FileSet fsOwner)
        {
            _fsOwner = fsOwner;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the background thread's current task.
        /// </summary>
        public IMonitored CurrentTask
        {
            get { return Executor.CurrentTask; }
        }
        #endregion

        #region Task Creation Helper Methods
        /// <summary>
        /// Starts a task that will reload the file set's file information.
        /// </summary>
        /// <param name="pfcSource">The file collection to refresh.</param>
        /// <param name="bLongFileName">If true, sets "\\?\" to the front of each file's full path to increase the max path length to 32,000 characters.</param>
        /// <returns>Monitor percent complete, cancel, etc.</returns>
        public IMonitored StartRefresh(PhysicalFileCollection pfcSource, bool bLongFileName)
        {
            // Each start sets the shared thread's priority, so the most recently started kind of
            // task decides it.
            Thread_Priority = System.Threading.ThreadPriority.AboveNormal;
            // Any queued or running refresh is killed first, so at most one refresh is pending at
            // a time.
            KillTask(test => test is TaskRefreshFiles);

            TaskRefreshFiles trfRefresh = new TaskRefreshFiles(pfcSource, bLongFileName);
            Task_List.Push(trfRefresh);
            Thread_Start();

            return trfRefresh;
        }

        /// <summary>
        /// Starts a task that will load the file information for a file set.
        /// </summary>
        /// <param name="pfcSource">The file collection to load tag and image header information for.</param>
        /// <returns>Monitor percent complete, cancel, etc.</returns>
        public IMonitored StartReadingTags(PhysicalFileCollection pfcSource)
        {
            Thread_Priority = System.Threading.ThreadPriority.BelowNormal;
            // Only earlier tag reads are cancelled; refresh and rename tasks stay queued.
            KillTask(test => test is TaskReadFileTags);

            TaskReadFileTags trfrTask = new TaskReadFileTags(pfcSource);
            Task_List.Push(trfrTask);
            Thread_Start();

            return trfrTask;
        }

        /// <summary>
        /// Stops loading a file set's file information.
        /// </summary>
        public void StopReadingTags()
        {
            KillTask(test => test is TaskReadFileTags);
        }

        /// <summary>
        /// Starts a task that will physically perform a job's rename.
        /// </summary>
        /// <param name="rjcSource">The rename job collection that references the <see cref="PhysicalFileCollection"/> to perform a rename on.</param>
        /// <param name="bRollback">If true, file renames will be performed in reverse when viewed from the job's perspective.</param>
        /// <returns>Monitor percent complete, cancel, etc.</returns>
        public IMonitored StartRename(RenameJobCollection rjcSource, bool bRollback)
        {
            Thread_Priority = System.Threading.ThreadPriority.Normal;
            KillTask(test => test is TaskRenameFiles);

            TaskRenameFiles trf = new TaskRenameFiles(rjcSource, bRollback);
            Task_List.Push(trf);
            Thread_Start();

            return trf;
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the fileset that owns this background processor.
        /// </summary>
        internal FileSet Owner
        {
            get { return _fsOwner; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// see <see cref="ThreadQueue&lt;T,U&gt;"/>
        /// </summary>
        protected override int OnIdle()
        {
            // The worker thread stops itself once the queue is empty; each Start method starts it
            // again.
            if (TasksQueued == 0) { Thread_Stop(); }
            return base.OnIdle();
        }
        #endregion
    }
}
