using System;
using System.IO;

using GalroRo.ApplicationCore.Common.Local;
using GalroRo.ApplicationCore.Common.Maintenance;
using GalroRo.ApplicationCore.Common.Tasks;
using GalroRo.ApplicationCore.Common.ErrorHandling;

namespace GalroRo.ApplicationCore.Common.ErrorHandlers
	{
	/// <summary>
	/// Class Environment Capture that saves the state of the application code block.
	/// </summary>
	public class EnvironmentCapture : IErrorHandler
		{
		#region IErrorHandler Members

		/// <summary>
		/// Writes the compiled error report to a timestamped Environment.htm in the error report
		/// folder. Current must be set, or this throws NullReferenceException.
		/// </summary>
		void IErrorHandler.ProcessError( Exception expError )
			{
			// Make the path to the exception reports
			string	strOutFile	= string.Empty;

			// Get the location of the report file
			strOutFile = ExecutionContextCommon.Current.MakeErrorReportLocation( "Environment.htm" );

			// Compile and open a writer
			using( StreamWriter swtOut = new StreamWriter(strOutFile, false) )
				{
				// Create the error report
				ErrorReport	erReport	= new ErrorReport( expError );

				// Compile it and write it to the file
				erReport.Compile();
				// Overwrites the file if it exists, which can only happen when two reports share
				// the same millisecond timestamp.
				swtOut.Write( erReport.GetBody() );
				}
			}

		#endregion
		}
	}
