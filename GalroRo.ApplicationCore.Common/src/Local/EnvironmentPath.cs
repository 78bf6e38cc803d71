using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GalroRo.ApplicationCore.Common.Local
	{
	/// <summary>
	/// Class represents the users environment path.
	/// </summary>
	public class EnvironmentPath : IEnumerable<string>
		{
		/// <summary>
		/// Class constructor that loads the current path.
		/// </summary>
		public EnvironmentPath()
			{
			// Break the path up into its native components
			string[]	astrPaths	= System.Environment.GetEnvironmentVariable("path").Split(';');

			// Add each item that is a valid path
			foreach( string strEntry in astrPaths )
				{
				// Get the trimmed version
				string strPath = strEntry.Trim();

				// Check whether it is a valid entry
				if( IsValidPath(strPath) )
					_hsPaths.Add( strPath );
				}
			}

		/// <summary>
		/// Adds a new path to the global path.
		/// </summary>
		/// <param name="strNewPath">
		/// The path to add.
		/// </param>
		/// <remarks>
		/// If the path added exists already, the path is left in the same position it was the first
		/// time it was added.
		/// </remarks>
		public void Add( string strNewPath )
			{
			// Get the trimmed version
			string strPath = strNewPath.Trim();

			// Check whether it is a valid entry
			if( IsValidPath(strPath) )
				_hsPaths.Add( strPath );
			else
				throw new ArgumentException( "The path '"+strNewPath+"' does not exist." );
			}

		/// <summary>
		/// Adds a new path to the global path adding expansion of environment variables.
		/// </summary>
		/// <param name="strNewPath">
		/// The path to add.
		/// </param>
		/// <remarks>
		/// If the path added exists already, the path is left in the same position it was the first
		/// time it was added.
		/// </remarks>
		public void AddExpanded( string strNewPath )
			{
			// Expansion happens before Add, so the stored entry is the expanded text.
			Add( System.Environment.ExpandEnvironmentVariables(strNewPath) );
			}

		/// <summary>
		/// Removes an entry from the environment path.
		/// </summary>
		/// <param name="strPath">
		/// The path to remove.
		/// </param>
		/// <remarks>
		/// Paths that are not in the path have no adverse affect when user this method.
		/// </remarks>
		public void Remove( string strPath )
			{
			// Remove the path - ignore return value regardless of whether a new value is needed
			_hsPaths.Remove( strPath );
			}

		/// <summary>
		/// Saves the path to the environment path.
		/// </summary>
		public void Save()
			{
			// Make the path string
			StringBuilder	sbdPath	= new StringBuilder();

			// Enumerate the path entries
			foreach( string strEntry in _hsPaths )
				{
				// Include a ; separator
				if( sbdPath.Length > 0 )
					sbdPath.Append( ';' );

				// Add the entry
				sbdPath.Append( strEntry );
				}

			// Write the new path
			System.Environment.SetEnvironmentVariable( "path", sbdPath.ToString() );
			}

		#region Implementation of IEnumerable

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns>
		/// The environment path entry enumerator collection.
		/// </returns>
		public IEnumerator<string> GetEnumerator()
			{ return _hsPaths.GetEnumerator(); }

		/// <summary>
		/// The non-generic enumerator is served by the same set.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
			{ return _hsPaths.GetEnumerator(); }
			#endregion

		/// <summary>
		/// Determines whether the specified string is a path or not.
		/// </summary>
		/// <param name="strPath">
		/// The potential path.
		/// </param>
		/// <returns>
		/// True if the string is a valid path, otherwise false.
		/// </returns>
		private bool IsValidPath( string strPath )
			{
			// Check whether the path exists with conventionally reserved characters
			if( Directory.Exists(strPath) )
				return true;

			// Check whether the path exists having expanded it
			if( Directory.Exists(System.Environment.ExpandEnvironmentVariables(strPath)) )
				return true;

			// Design decision not to check for UNC paths as some access may be protected or barred tested
			// in code

			// Not a valid path
			return false;
			}

			#region Variables
		/// <summary>Collection of the path entries.</summary>
		private readonly HashSet<string>	_hsPaths = new HashSet<string>( System.StringComparer.CurrentCultureIgnoreCase );
			#endregion Variables
		}
	}
