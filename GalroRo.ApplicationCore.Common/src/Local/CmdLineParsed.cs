using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

namespace GalroRo.ApplicationCore.Common.Local
	{
	/// <summary>
	/// Class represents the process command line.
	/// </summary>
	public class CmdLineParsed
		{
		/// <summary>
		/// Constructor initializes the options and unnamed data entries.
		/// </summary>
		/// <param name="astrArgs">
		/// Command line argument array.
		/// </param>
		public CmdLineParsed( string[] astrArgs )
			{
			// Parse the command line
			ProcessArgs( astrArgs );

			// Make the data list only readable
			_rolistEntries = _listEntries.AsReadOnly();
			}

		/// <summary>
		/// The unnamed data entries as entered on the command line.
		/// </summary>
		public ReadOnlyCollection<string> Entries
			{ get { return _rolistEntries; } }

		/// <summary>
		/// Returns a boolean value indicating whether the specified option exists or not.
		/// </summary>
		/// <param name="strOptionName">
		/// The option name to test.
		/// </param>
		/// <returns>
		/// True if the option was found, otherwise false.
		/// </returns>
		public bool HasOption( string strOptionName )
			{
			// Return whether the option exists or not.
			return _dictOptions.ContainsKey( strOptionName );
			}

		/// <summary>
		/// Retrieves the value of the specified option.
		/// </summary>
		/// <param name="strOptionName">
		/// The option name to return.
		/// </param>
		/// <returns>
		/// The value of the option or String.Empty if the option was not present.
		/// </returns>
		public string GetOptionValue( string strOptionName )
			{
			// Default return value
			string	strReturn	= string.Empty;

			// Attempt to retrieve the value, this returns false if the name is not found.
			if( !_dictOptions.TryGetValue( strOptionName, out strReturn ) )
				strReturn = string.Empty;

			// Return the value - this will have been set to string.Empty if the option was not found.
			return strReturn;							
			}

		/// <summary>
		/// Gets the option value converted to a specific type.
		/// </summary>
		/// <typeparam name="T">
		/// The type the value should be converted to.
		/// </typeparam>
		/// <param name="strOptionName">
		/// The name of the option.
		/// </param>
		/// <param name="tDefault">
		/// The value to return of option value could not be converted.
		/// </param>
		/// <returns>
		/// The value of the option converted to the specified type or the default value passed to the
		/// method should an error occur during the retrieval or conversion process.
		/// </returns>
		public T GetOptionValue<T>( string strOptionName, T tDefault )
			{
			// A missing option leaves the string null, and a failed conversion throws; both fall
			// through to the default. For a string T a missing option gives null rather than
			// String.Empty.
			try
				{
				// Default return value
				string	strReturn	= string.Empty;

				// Attempt to get the value and convert it
				_dictOptions.TryGetValue( strOptionName, out strReturn );
				// Convert.ChangeType uses the current culture, so "1,5" and "1.5" parse
				// differently on different machines. "true" converts to bool, but "1" does not and
				// yields the default.
				return (T)Convert.ChangeType( strReturn, typeof(T) );
				}
			catch
				{
				// Any conversion failure, such as a format, overflow or invalid cast, returns the
				// caller's default instead of throwing.
				return tDefault;
				}
			}

		/// <summary>
		/// Processes the array of args passed on the command line.
		/// </summary>
		/// <param name="astrArgs">
		/// The command line arguments array.
		/// </param>
		/// <remarks>
		/// This method break the command line into named options (in the form /option:value) and
		/// unnamed data entries (anything not in the form /option:value). Both lists will contain
		/// the string sections split by the space characters.
		/// </remarks>
		private void ProcessArgs( string[] astrArgs )
			{
			// Initialisation
			Regex	rexOption	= new Regex( @"^/(?<opt>\w+|\?)(:(?<value>.*))?$", RegexOptions.IgnoreCase | RegexOptions.Compiled );

			// Loop through the arguments
			for( int iCount = 1; iCount < astrArgs.Length; iCount++ )
				{
				// Run the expression across the argument.
				Match mchOption = rexOption.Match( astrArgs[iCount] );

				// Figure out which list we are placing the entry in.
				if( mchOption.Success )
					{
					// Named option (has parameters)
					_dictOptions.Add( mchOption.Groups["opt"].Value, mchOption.Groups["value"].Value );
					}
				else
					{
					// Unnamed data
					_listEntries.Add( astrArgs[iCount] );
					}
				}
			}

		/// <summary>The unnamed data entries, readonly access to this collection is given to the user.</summary>
		private readonly ReadOnlyCollection<string>			_rolistEntries;
		/// <summary>The unnamed data entries, access to this collection is given to the user as a readonly collection.</summary>
		private readonly List<string>						_listEntries	= new List<string>();
		/// <summary>The collection of named options.</summary>
		private readonly Dictionary<string, string>			_dictOptions	= new Dictionary<string, string>( StringComparer.InvariantCultureIgnoreCase );
		}
	}
