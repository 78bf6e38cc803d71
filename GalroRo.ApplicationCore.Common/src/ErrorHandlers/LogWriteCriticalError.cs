/*
 * Logs any exception passed to this error handler as one error-level message under a
 * critical-error heading.
 */
using GalroRo.ApplicationCore.Common.ErrorHandling;
using GalroRo.Interior.Logging;
using System;

namespace GalroRo.ApplicationCore.Common.ErrorHandlers
{
	public class LogWriteCriticalError : IErrorHandler
	{
		void IErrorHandler.ProcessError(Exception expError)
		{
			MessageBuilder mbLog = new MessageBuilder();

			mbLog.WriteLine("A critical application error occured:");
			mbLog.WriteException(expError);
			
			Logging.Write(mbLog, MessageType.ERROR);
		}
	}
}
