/*
 * Contract for components that receive an application exception.
 */
using System;

namespace GalroRo.ApplicationCore.Common.ErrorHandling
{
	public interface IErrorHandler
	{
		void ProcessError(Exception expError);
	}
}
