using System;

using GalroRo.Interior.Logging;

namespace GalroRo.BatchFileRename.Engine.Job
{
	/// <summary>
	/// Defines a job object that can be considered as a transaction
	/// </summary>
	public class RenameJob
	{
		#region Private variables

		private string m_strFrom;
		private string m_strTo;
		private RenameFile m_rfSource = null;
		private bool m_bRenamed = false;
		private Exception m_expError = null;

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Creates an instance of a file rename job
		/// </summary>
		/// <param name="rfSource">
		/// Define a file that will be 'renamed'
		/// </param>
		internal RenameJob(RenameFile rfSource)
		{
			// Both names are captured when the job is created, so rule changes made afterwards do
			// not affect this job.
			m_rfSource = rfSource;
			m_strFrom = m_rfSource.Physical.FileName;
			m_strTo = m_rfSource.NewName;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Source file that's going to be 'renamed'
		/// </summary>
		public RenameFile Source
		{
			get
			{
				return m_rfSource;
			}
		}
		/// <summary>
		/// Name the file is going to be changed 'from'
		/// </summary>
		public string NameFrom
		{
			get
			{
				return m_strFrom;
			}
		}
		/// <summary>
		/// Name the file is going to be changed 'to'
		/// </summary>
		public string NameTo
		{
			get
			{
				return m_strTo;
			}
		}
		/// <summary>
		/// If rename operations failed, gets the exception that occured
		/// </summary>
		public Exception Error
		{
			get
			{
				return m_expError;
			}
		}

		#endregion

		#region Public stuff

		/// <summary>
		/// Performs the 'transaction'. Physically renames the file
		/// </summary>
		/// <returns>
		/// Returns true if the file was renamed ok
		/// </returns>
		public bool Execute()
		{
			try
			{
				RenameFile(m_strFrom, m_strTo);
				
				m_bRenamed = true;

				// The file is told of the rename only after the move succeeds. A failure is logged
				// and kept in Error instead of being thrown.
				m_rfSource._FileRenamed(false);

				return true;
			}
			catch (Exception e)
			{
				Logging.WriteError(@"Renaming file", e);
				m_expError = e;
			}

			return false;
		}
		/// <summary>
		/// Rolls the rename operation back, returns the file back to its original name
		/// </summary>
		/// <returns>
		/// True if the file was renamed back to its original filename ok
		/// </returns>
		public bool Rollback()
		{
			// Rollback is attempted only after a successful Execute. Rollback errors are
			// swallowed, but the file's name state is refreshed either way.
			bool bResult = false;

			if (m_bRenamed)
			{
				try
				{
					RenameFile(m_strTo, m_strFrom);

					m_bRenamed = false;

					bResult = true;
				}
				catch (Exception)
				{
				}
			}

			m_rfSource._UpdateNewNameState();

			return bResult;
		}

		#endregion

		#region Private methods
		
		/// <summary>
		/// Renames a file taisking into account a clash where a file needs name changed in case but not name
		/// </summary>
		private void RenameFile(string strFrom, string strTo)
		{
			string strDestPath;
			// A name that differs only in case goes through an interim "cs_" prefixed name first,
			// so the move is not treated as a move onto itself.
			bool bNewNameSameOriginalDiffCase = string.Compare(strFrom, strTo, true) == 0;
			PhysicalFile pfProcess = m_rfSource.Physical;

			// DirectoryName is concatenated directly, so it must already end with a separator.
			strDestPath = pfProcess.DirectoryName + strTo;

			if (bNewNameSameOriginalDiffCase)
			{
				pfProcess.MoveTo(pfProcess.DirectoryName + @"cs_" + strTo);
			}

			pfProcess.MoveTo(strDestPath);
		}

		#endregion
	}
}
