using System;
using System.Collections.Generic;

namespace GalroRo.ApplicationCore.Common.ErrorHandling
	{
	/// <summary>
	/// List of error handlers for the core.
	/// </summary>
	public class ErrorHandlerCollection
		{
		#region Public Methods

		/// <summary>
		/// Adds the specified new error handler.
		/// </summary>
		/// <param name="lsNew">
		/// new handler.
		/// </param>
		public void Add( IErrorHandler lsNew )
			{
			// One lock guards every list change and Process, so handlers never see the list
			// modified while they run.
			lock( _objLock )
				{
				// Add the new sink
				_lstSinks.Add( lsNew );
				}
			}

		/// <summary>
		/// Removes the specified error handler.
		/// </summary>
		/// <param name="lsDelete">
		/// The handler to remove.
		/// </param>
		public void Remove( IErrorHandler lsDelete )
			{
			// The Contains check is redundant with Remove but harmless. A missing handler is a
			// no-op, and only the first occurrence of a duplicate is removed.
			lock( _objLock )
				{
				// Remove the sink
				if( _lstSinks.Contains(lsDelete) )
					{
					_lstSinks.Remove(lsDelete);
					}
				}
			}

		/// <summary>
		/// Clears all the error handlers from the list.
		/// </summary>
		public void Clear()
			{
			// Blocks until any running Process call finishes.
			lock( _objLock )
				{
				// Clear all the sinks
				_lstSinks.Clear();
				}
			}

		/// <summary>
		/// Processes the specified exception.
		/// </summary>
		/// <param name="expError">
		/// The exception to process.
		/// </param>
		internal void Process( Exception expError )
			{
			// Handlers run in registration order while the lock is held. A handler that calls Add
			// or Remove on this collection from another thread would deadlock.
			lock( _objLock )
				{
				// Process each of the sinks in turn
				for( int iSink = 0; iSink < _lstSinks.Count; iSink ++ )
					{
					// Wrap in a try/catch to prevent error loop
					try
						{
						// Get the current sink
						_lstSinks[iSink].ProcessError( expError );
						}
					catch { }
					}
				}
			}

		#endregion Public Methods

		#region Private Data

		/// <summary>The thread lock object.</summary>
		private readonly object				_objLock	= new object();
		/// <summary>The list of registered sinks.</summary>
		private readonly List<IErrorHandler>	_lstSinks	= new List<IErrorHandler>();

		#endregion Private Data
		}
	}
