using System;

using GalroRo.Interior.Logging;
using GalroRo.Interior.Threading;

using GalroRo.ApplicationCore.Common.Maintenance;

namespace GalroRo.ApplicationCore.Common.Tasks
	{
	/// <summary>
	/// Maintenance task that removes old log files.
	/// </summary>
	public class TaskCleanupLogs : MaintenanceTask
		{
		/// <summary>
		/// Executes the log file cleanup.
		/// </summary>
		/// <param name="tmOwner">
		/// The task manager (the maintenance dispatcher) that owns the task.
		/// </param>
		/// <param name="teExecutor">
		/// The executor running the task.
		/// </param>
		public override void Execute( ITaskManager tmOwner, ITaskExecutor teExecutor )
			{
			// The cast assumes the task was queued by the maintenance Dispatcher and throws
			// InvalidCastException otherwise.
			Dispatcher	dispOwner	= (Dispatcher)tmOwner;

			// Flag the task as started
			UpdateStarted();

			// A failure still marks the task complete, with the exception attached, so the
			// dispatcher does not wait forever.
			try
				{
				// The inner catch logs and reports the failure. The outer finally always runs.
				try
					{
					// Logged under the "Maintenance" category, like the other task messages.
					Logging.WriteActivity( "Log file cleanup started", "Maintenance" );

					// Remove the old log files
					int iRemoved = dispOwner.Owner.CleanUpOldLogFiles();

					// CleanUpOldLogFiles removes log files older than 60 days.
					Logging.WriteActivity( "Log file cleanup complete - " + iRemoved + " files removed", "Maintenance" );
					UpdateComplete();
					}
				catch( Exception expError )
					{
					// The exception is logged before being handed to UpdateComplete.
					Logging.WriteError( "Log file cleanup", "Maintenance", expError );
					UpdateComplete( expError );
					}
				}
			finally
				{
				// Takes and releases the shared lock so the method synchronises with Abandon.
				lock( SyncObject )
					{
					}
				}
			}

		/// <summary>
		/// Abandons the task.
		/// </summary>
		public override void Abandon()
			{
			// Waits until any holder of SyncObject releases it.
			lock( SyncObject )
				{
				}
			}
		}
	}
