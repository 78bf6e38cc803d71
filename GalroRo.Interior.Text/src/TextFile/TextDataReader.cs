using System;
using System.IO;
using System.Text;
using System.Collections;

namespace GalroRo.Interior.Text.TextFile
{
	/// <summary>
	/// Reads fields straight from a byte stream through a 4096-byte buffer. Lines must end in LF or
	/// CRLF and the data must be ASCII, since Encoding.ASCII turns any byte above 0x7F into '?'.
	/// </summary>
	public class TextDataReader : IDisposable
	{
		// Typed collection for TDR Column objects.
		public class ColumnCollection : IEnumerable
		{
			private class ColumnEnumerator : IEnumerator
			{
				private ColumnCollection ccOwner;
				private int nPos = -1;

				public ColumnEnumerator( ColumnCollection ccOwner )
				{
					this.ccOwner = ccOwner;
				}

				public bool MoveNext()
				{
					if( nPos < ccOwner.acColumns.Length - 1 )
					{
						nPos++;
						return true;
					}
					return false;
				}

				public void Reset()
				{
					nPos = -1;
				}

				public object Current
				{
					get
					{
						return ccOwner.acColumns[nPos];
					}
				}
			}

			private TextDataReader trOwner;
			private Column[] acColumns = null;
			private Hashtable htMappings = null;

			public ColumnCollection( TextDataReader trOwner, int nColumnCount )
			{
				this.trOwner = trOwner;
				acColumns = new Column[nColumnCount];
				for( int i = 0; i < acColumns.Length; i++ )
				{
					acColumns[i] = new Column( this, string.Format("Column {0:D2}",i) );
				}
			}

			public ColumnCollection( TextDataReader trOwner, ArrayList alstrColumns )
			{
				this.trOwner = trOwner;
				acColumns = new Column[alstrColumns.Count];
				for( int i = 0; i < acColumns.Length; i++ )
				{
					acColumns[i] = new Column( this, (string)alstrColumns[i] );
				}
			}

			public int Count
			{
				get
				{
					return acColumns.Length;
				}
			}

			public string Name( int nColumn )
			{
				// A non-null alias replaces the name for both GetName and ordinal lookup.
				string strAlias = acColumns[nColumn].Alias;
				if( strAlias == null )
				{
					strAlias = acColumns[nColumn].Name;
				}
				return strAlias;
			}

			public int Ordinal( string strName )
			{
				int nColumn = -1;
				EnsureMappings();
				if( htMappings != null )
				{
					if( htMappings.Contains(strName) )
					{
						nColumn = (int)htMappings[strName];
					}
				}
				return nColumn;
			}

			public Column this[ int nColumn ] { get { return acColumns[nColumn]; } }
			public Column this[ string strColumn ] { get { return acColumns[Ordinal(strColumn)]; } }

			public void UpdateMappings()
			{
				htMappings = null;
			}

			public IEnumerator GetEnumerator()
			{
				return new ColumnEnumerator( this );
			}

			private void EnsureMappings()
			{
				if( htMappings == null )
				{
					htMappings = new Hashtable();
					for( int i = 0; i < acColumns.Length; i++ )
					{
						// A repeated name keeps its first column.
						if( !htMappings.Contains( Name(i) ) )
						{
							htMappings.Add( Name(i), i );
						}
					}
				}
			}
		}

		// Blackbloxish class to manage buffered input
		private const int nBufferSize = 4096;
		private Stream stSource;
		private bool m_bDisposed = false;

		// Columns
		private ColumnCollection ccHeaders = null;
		private ArrayList alLine = null;
		private int nLineNumber = 0;
		private bool bUseHeader = false;
		private ArrayList alPending = null;

		// Buffer...
		private byte[] abBuffer = null;
		private int nBufferFilled = 0;
		private int nBufferPos = 0;

		private char cFieldOpen = '\0';
		private char cFieldClose = '\0';
		private char cFieldSeperator = ',';
		private char[] acOpen;
		private char[] acClose;
		private char[] acSep;
		private char[] acEOL;

		/// <summary>
		/// Constructor.
		/// Creates an open TextDataReader from an Open Stream.
		/// </summary>
		/// <param name="stSource">Takes a reference to an OPEN stream (FileStream,NetworkStream, etc).  Must Support Read and be Kosher ASCII-only.</param>
		/// <param name="bUseHeader">True if the reader should use the first read-in line as the header row, else false to use an internal numbered set.</param>
		public TextDataReader( Stream stSource, bool bUseHeader )
		{
			// The reader takes ownership of the stream: Dispose and Close also dispose it.
			this.stSource = stSource;
			this.bUseHeader = bUseHeader;
			ResetDelimeters();
		}

		/// <summary>
		/// Constructor.
		/// Creates an open TextDataReader from a file name.
		/// </summary>
		/// <param name="strFileName">Takes the name of a file to open for reading.  Must be Kosher ASCII-only.</param>
		/// <param name="bUseHeader">True if the reader should use the first read-in line as the header row, else false to use an internal numbered set.</param>
		public TextDataReader( string strFileName, bool bUseHeader )
		{
			// FileShare.ReadWrite lets other processes keep the file open for writing while it is
			// read.
			stSource = new FileStream( strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
			this.bUseHeader = bUseHeader;
			ResetDelimeters();
		}

		#region IDisposable Members

		public void Dispose()
		{
			DisposeObject(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// On the finalizer path (bDisposing false) the stream is left alone, since it may already
		/// have been finalized. The flag is set on both paths.
		/// </summary>
		protected virtual void DisposeObject( bool bDisposing )
		{
			if (!m_bDisposed)
			{
				if (bDisposing)
				{
					if (stSource != null)
					{
						stSource.Dispose();
						stSource = null;
					}
					ResetObject();
				}
			}
			m_bDisposed = true;
		}

		protected bool Disposed
		{
			get
			{
				return m_bDisposed;
			}
		}

		// Use ( Disposed == false ) else throw.
		protected void _CheckDisposed()
		{
			if (m_bDisposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		~TextDataReader()
		{
			DisposeObject(false);
		}

		/// <summary>
		/// Ends access to the stream.  This will Dispose the internal stream.
		/// </summary>
		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// Retrieves the source Stream of this TDR.  Does not Close this TDR.
		/// </summary>
		public virtual Stream BaseStream
		{
			get
			{
				_CheckDisposed();
				return stSource;
			}
		}
		#endregion

		/// <summary>
		/// Gets or Sets the Column Field Open Delimeter.  If set to ''(NUL), will cause Qoutes to be disabled.
		/// If FieldOpen is set to a value and FieldClose is NOT set, FieldClose will equal FieldOpen.
		/// Changing the values of FieldOpen, FieldClose or FieldSeperator will reset the 
		/// token array internally.
		/// </summary>
		public char FieldOpen
		{
			get
			{
				_CheckDisposed();
				return cFieldOpen;
			}
			set
			{
				_CheckDisposed();
				if( cFieldOpen != value )
				{
					cFieldOpen = value;
					// Only a real change resets the arrays. They are rebuilt on the next line
					// read, so the change applies from the next field on.
					ResetDelimeters();
				}
			}
		}

		/// <summary>
		/// Gets or Sets the Column Field Close Delimeter.  If FieldOpen is set to ''(NUL) FieldClose will not be
		/// honored when scanning for tokens.
		/// If FieldOpen is set to a value and FieldClose is NOT set, FieldClose will equal FieldOpen.
		/// Changing the values of FieldOpen, FieldClose or FieldSeperator will reset the 
		/// token array internally.
		/// </summary>
		public char FieldClose
		{
			get
			{
				_CheckDisposed();
				return cFieldClose;
			}
			set
			{
				_CheckDisposed();
				if( cFieldClose != value )
				{
					cFieldClose = value;
					ResetDelimeters();
				}
			}
		}

		/// <summary>
		/// Gets or Sets the Column Field Seperator.  This character must be set.
		/// Changing the values of FieldOpen, FieldClose or FieldSeperator will reset the 
		/// token array internally.
		/// </summary>
		public char FieldSeperator
		{
			get
			{
				_CheckDisposed();
				return cFieldSeperator;
			}
			set
			{
				_CheckDisposed();
				if( cFieldSeperator != value )
				{
					cFieldSeperator = value;
					ResetDelimeters();
				}
			}
		}

		/// <summary>
		/// Confirms whether or not the TDR is using the first row as a Header Row.
		/// </summary>
		public bool UseHeader
		{
			get
			{
				_CheckDisposed();
				return bUseHeader;
			}
		}

		/// <summary>
		/// Retrieves the number of the line currently being read.
		/// Line numbering starting at 1.
		/// </summary>
		public int Line
		{
			get
			{
				_CheckDisposed();
				return nLineNumber;
			}
		}

		/// <summary>
		/// Confirms that the TDR is closed.  True == Closed.
		/// </summary>
		/// <returns></returns>
		private bool IsClosed()
		{
			return stSource == null;
		}

		/// <summary>
		/// Confirms that all bytes in the specified Source Stream have been read.
		/// </summary>
		/// <returns>True if nothing to read, else False.</returns>
		public bool IsEOS()
		{
			_CheckDisposed();
			return abBuffer != null && nBufferFilled == 0;
		}

		/// <summary>
		/// Retrieves all Columns in the current read line.  Columns will default to field indexes if no header is used.
		/// Columns() method will cause a line read if one has not already been made, so be careful if using
		/// manual line reading.
		/// </summary>
		public ColumnCollection Columns
		{
			get
			{
				_CheckDisposed();
				EnsureHeader();
				return ccHeaders;
			}
		}

		/// <summary>
		/// Maps to ADO.Net.DataReader
		/// </summary>
		/// <returns></returns>
		public bool Read()
		{
			// EnsureHeader consumes the first line on the first call. When bUseHeader is false
			// that line also sizes the numbered columns and is returned as the first row.
			_CheckDisposed();
			bool bIsValid = false;

			// Make sure headers are enabled
			if( IsEOS() == false || alPending != null )
			{
				EnsureHeader();
				if( alPending != null )
				{
					alLine = alPending;
					alPending = null;
					nLineNumber++;
					bIsValid = true;
				}
				else try
				{
					// Harvest next available line...
					if( alLine == null ) //not currently using this line set
					{
						alLine = new ArrayList();
					}
					alLine.Clear();

					// If line wasn't 0 length...
					if( ReadNextLine(alLine) > 0 )
					{
						// Counts data rows only. The header line is not counted, so the first row
						// is 1.
						nLineNumber++;
						bIsValid = true;
					}
				}
				catch
				{
					alLine = null;
					throw;
				}
			}
			return bIsValid;
		}

		/// <summary>
		/// Retrieves the name of a field from a column index, if possible.  This will return null if
		/// the column does not exist.  The header line is read if it has not been read yet.
		/// Mirrors IDataReader.GetName()
		/// </summary>
		/// <param name="nColumn">The 0-based column number of the column being looked up.</param>
		/// <returns></returns>
		public string GetName( int nColumn )
		{
			_CheckDisposed();
			EnsureHeader();
			try
			{
				return ccHeaders.Name(nColumn);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the index of a column by it's field name, if possible.  This will return -1 if
		/// no column has that name.  The header line is read if it has not been read yet.
		/// This method is not case-insensitive.
		/// </summary>
		/// <param name="strColumn">The name of the column</param>
		/// <returns></returns>
		public int GetOrdinal( string strColumn )
		{
			_CheckDisposed();
			EnsureHeader();
			try
			{
				return ccHeaders.Ordinal(strColumn);
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Returns the field count in the current (or latest) line.
		/// </summary>
		public int FieldCount
		{
			get
			{
				_CheckDisposed();
				// The current line's field count can differ from the header count.
				if( alLine != null )
				{
					return alLine.Count;
				}
				else
				{
					EnsureHeader();
					return ccHeaders.Count;
				}
			}
		}

		/// <summary>
		/// Indexes into the reader to retreive the String value of a field in the current line.
		/// </summary>
		public string this[ int nColumn ]
		{
			get
			{
				_CheckDisposed();
				return GetValue(nColumn);
			}
		}

		/// <summary>
		/// Indexes into the reader to retreive the String value of a field in the current line.
		/// </summary>
		public string this[ string strColumn ]
		{
			get
			{
				_CheckDisposed();
				return GetValue(strColumn);
			}
		}

		/// <summary>
		/// Retrieves the column value of the current row by a 0-based index into the string array.
		/// </summary>
		/// <param name="nColumn">The 0-based index of the column to get from the current row.</param>
		/// <returns></returns>
		public string GetValue( int nColumn )
		{
			try
			{
				_CheckDisposed();
				return (string)alLine[nColumn];
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Retrieves the column value of the current row by the associated header name.
		/// </summary>
		/// <param name="strColumn">The header column name of the value to return.</param>
		/// <returns></returns>
		public string GetValue( string strColumn )
		{
			_CheckDisposed();
			try
			{
				// An unknown name gives ordinal -1, which makes the index throw and return null.
				return (string)alLine[GetOrdinal(strColumn)];
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Fills a supplied array with the values of the the current row.
		/// The idea is that you can allocate an array once with a count (0..Cnt-1) and then use
		/// that array to stream values without allocating new arrays every line...
		/// this is NOT THREAD-SAFE
		/// </summary>
		/// <param name="astrValues"></param>
		/// <returns></returns>
		public int GetValues( string[] astrValues )
		{
			_CheckDisposed();
			int nPos;
			// Copies min(array length, field count): a 3-slot array on a 5-field row gets fields 0
			// to 2. Slots past the row's field count keep their old values. Needs a current row.
			int nLen = Math.Min( astrValues.Length, alLine.Count );
			for( nPos = 0; nPos < nLen; nPos++ )
			{
				astrValues[nPos] = (string)alLine[nPos];
			}
			return nPos;
		}

		public bool IsEmpty( int nColumn )
		{
			_CheckDisposed();
			string strValue = GetValue(nColumn);
			return strValue == null || strValue.Length == 0;
		}

		public bool IsEmpty( string strColumn )
		{
			_CheckDisposed();
			string strValue = GetValue(strColumn);
			return strValue == null || strValue.Length == 0;
		}

		/// <summary>
		/// These Parse calls use the current culture. They throw ArgumentNullException when the
		/// column or row is missing.
		/// </summary>
		public bool GetBoolean( int nColumn )
		{
			_CheckDisposed();
			return bool.Parse(GetValue(nColumn));
		}

		public bool GetBoolean( string strColumn )
		{
			_CheckDisposed();
			return bool.Parse(GetValue(strColumn));
		}

		public byte GetByte( int nColumn )
		{
			_CheckDisposed();
			return byte.Parse(GetValue(nColumn));
		}

		public byte GetByte( string strColumn )
		{
			_CheckDisposed();
			return byte.Parse(GetValue(strColumn));
		}

		public char GetChar( int nColumn )
		{
			_CheckDisposed();
			return char.Parse(GetValue(nColumn));
		}

		public char GetChar( string strColumn )
		{
			_CheckDisposed();
			return char.Parse(GetValue(strColumn));
		}

		public DateTime GetDateTime( int nColumn )
		{
			_CheckDisposed();
			return DateTime.Parse(GetValue(nColumn));
		}

		public DateTime GetDateTime( string strColumn )
		{
			_CheckDisposed();
			return DateTime.Parse(GetValue(strColumn));
		}

		public decimal GetDecimal( int nColumn )
		{
			_CheckDisposed();
			return decimal.Parse(GetValue(nColumn));
		}

		public decimal GetDecimal( string strColumn )
		{
			_CheckDisposed();
			return decimal.Parse(GetValue(strColumn));
		}

		public double GetDouble( int nColumn )
		{
			_CheckDisposed();
			return double.Parse(GetValue(nColumn));
		}

		public double GetDouble( string strColumn )
		{
			_CheckDisposed();
			return double.Parse(GetValue(strColumn));
		}

		public float GetFloat( int nColumn )
		{
			_CheckDisposed();
			// Parsed as double and narrowed, so values beyond float range become infinity.
			return (float)double.Parse(GetValue(nColumn));
		}

		public float GetFloat( string strColumn )
		{
			_CheckDisposed();
			return (float)double.Parse(GetValue(strColumn));
		}

		public Int16 GetInt16( int nColumn )
		{
			_CheckDisposed();
			return Int16.Parse(GetValue(nColumn));
		}

		public Int16 GetInt16( string strColumn )
		{
			_CheckDisposed();
			return Int16.Parse(GetValue(strColumn));
		}

		public Int32 GetInt32( int nColumn )
		{
			_CheckDisposed();
			return Int32.Parse(GetValue(nColumn));
		}

		public Int32 GetInt32( string strColumn )
		{
			_CheckDisposed();
			return Int32.Parse(GetValue(strColumn));
		}

		public Int64 GetInt64( int nColumn )
		{
			_CheckDisposed();
			return Int64.Parse(GetValue(nColumn));
		}

		public Int64 GetInt64( string strColumn )
		{
			_CheckDisposed();
			return Int64.Parse(GetValue(strColumn));
		}

		public string GetString( int nColumn )
		{
			_CheckDisposed();
			return GetValue(nColumn);
		}

		// Collection of column information which is built internally..
		public class Column : IDisposable
		{
			private ColumnCollection ccOwner;
			private string strName;
			private string strAlias;
			private Type typData;

			internal Column( ColumnCollection ccOwner, string strName )
			{
				this.ccOwner = ccOwner;
				this.strName = strName;
				this.strAlias = null;
				this.typData = typeof(string);
			}

			~Column()
			{
				Release();
			}

			#region IDisposable Members
			public void Dispose()
			{
				Release();
				GC.SuppressFinalize(this);
			}

			#endregion

			public string Name
			{
				get
				{
					return strName;
				}
			}

			public string Alias
			{
				get
				{
					return strAlias;
				}
				set
				{
					// Clearing the name cache lets Ordinal find the column by its new alias; the
					// old name then no longer maps.
					ccOwner.UpdateMappings();
					strAlias = value;
				}
			}

			public Type DataType
			{
				get
				{
					return typData;
				}
				set
				{
					typData = value;
				}
			}

			private void Release()
			{
				// Do release...
				ccOwner = null;
				strName = null;
				strAlias = null;
			}
		}

		private void ResetObject()
		{
			stSource = null;
			ccHeaders = null;
			alLine = null;
			bUseHeader = false;
			ResetDelimeters();
		}

		/// <summary>
		/// acOpen holds the characters that end an unquoted scan. acClose alone ends a quoted
		/// field, so a quoted field may hold separators and line breaks. acSep is where scanning
		/// resumes after the close.
		/// </summary>
		private void EnsureDelimeters()
		{
			if( acOpen == null )
			{
				bool bComplete = false;
				if( cFieldSeperator != '\0' )
				{
					if( cFieldOpen != '\0' )
					{
						// Complex
						cFieldClose = cFieldClose == '\0' ? cFieldOpen : cFieldClose;
						acOpen = new char[]{ cFieldOpen, cFieldSeperator, '\r', '\n' };
						acClose = new char[]{ cFieldClose };
						acSep = new char[]{ cFieldSeperator, '\n' };
						acEOL = new char[]{ '\n' };
						bComplete = true;
					}
					else
					{
						// Basic
						acOpen = new char[]{ cFieldSeperator, '\r', '\n' };
						acClose = null;
						acSep = null;
						acEOL = new char[]{ '\n' };
						bComplete = true;
					}
				}
				// With no separator each line is read as one field.
				if( !bComplete )// Default
				{						
					acOpen = new char[]{ '\r', '\n' };
					acClose = null;
					acSep = null;
					acEOL = new char[]{ '\n' };
				}
			}
		}

		private void ResetDelimeters()
		{
			acOpen = null;
			acClose = null;
			acSep = null;
			acEOL = null;
		}

		private void EnsureHeader()
		{
			if( ccHeaders == null )
			{
				// Read Header line
				ArrayList alstrFields = new ArrayList();
				ReadNextLine(alstrFields);

				// Build Columns
				if( bUseHeader )
				{
					// From Header
					ccHeaders = new ColumnCollection( this, alstrFields );
				}
				else
				{
					// Index...
					ccHeaders = new ColumnCollection( this, alstrFields.Count );
					if( alstrFields.Count > 0 )
					{
						alPending = alstrFields;
					}
				}
			}
		}

		private int ReadNextLine( ArrayList alstrFields )
		{
			int nFieldCount = 0;
			EnsureDelimeters();
			string strField;
			bool bEOL;
			for( strField = ReadNextField( out bEOL ); strField != null; strField = ReadNextField( out bEOL ) )
			{
				alstrFields.Add(strField);
				nFieldCount++;
				if( bEOL )
					break;
			}
			return nFieldCount;
		}

		/// <summary>
		/// With quote '"' and separator ',': ab"cd"x,e then LF gives "cd" and then "e". Text before
		/// the open quote and between the close quote and the separator is dropped. There is no
		/// escape for the close character, so "a""b" gives "a".
		/// </summary>
		private string ReadNextField( out bool bEOL )
		{
			string strReturn = null;
			bEOL = false;
			strReturn = ReadToChars(acOpen);
			// Null means the stream ended with no text left. A last field with no line break
			// after it ends at the end of the stream.
			if( strReturn != null )
			{
				// After a successful scan the position is on the delimiter, so CurrentChar returns
				// a real byte. At the end of the stream it returns NUL, which must not match a NUL
				// cFieldOpen.
				if( IsEOS() == false && CurrentChar() == cFieldOpen )
				{
					ShiftToOffset(1);
					strReturn = ReadToChars(acClose);
					if( strReturn != null )
					{
						ShiftToChars(acSep);
						// acSep holds LF but not CR, so in CRLF files the CR after the close is
						// skipped and the LF ends the line.
						if( CurrentChar() == '\n' )
						{
							bEOL = true;
						}
						ShiftToOffset(1);
					}
				}
				else
				{
					char cChar = CurrentChar();
					if( cChar == '\r' || cChar == '\n' )
					{
						// For CR this moves on to the next LF. A CR not followed by LF swallows
						// the text up to the next LF.
						ShiftToChars(acEOL);
						bEOL = true;
					}
					ShiftToOffset(1);
				}
			}
			return strReturn;
		}

		private bool ShiftToOffset( int nOffset )
		{
			nBufferPos += nOffset;
			return BufferEnsure();
		}

		private bool ShiftToChars( char[] acTokens )
		{
			int nPos = -1;
			while( nPos == -1 && BufferEnsure() )
			{
				nPos = Buffer_FindChars( abBuffer, nBufferPos, acTokens );
				if( nPos != -1 )
				{
					// Still looking...
					nBufferPos = nPos;
				}
				else
				{
					// Try again...
					nBufferPos = nBufferFilled;
				}
			}
			return nPos == -1 ? false : true;
		}

		/// <summary>
		/// Returns the text from the current position up to, but not including, the first token,
		/// joining pieces across buffer refills. The position is left on the token. When the
		/// stream ends first, returns the text up to its end, or null if there was none.
		/// </summary>
		private string ReadToChars( char[] acTokens )
		{
			string strReturn = null;
			string strOverflow = null;
			while( strReturn == null && BufferEnsure() )
			{
				int nPos = Buffer_FindChars( abBuffer, nBufferPos, acTokens );
				if( nPos != -1 )
				{
					if( strOverflow == null )
					{
						strReturn = Encoding.ASCII.GetString(abBuffer, nBufferPos, nPos - nBufferPos );
					}
					else
					{
						strReturn = strOverflow + Encoding.ASCII.GetString(abBuffer, nBufferPos, nPos - nBufferPos );
					}
					nBufferPos = nPos;
				}
				else
				{
					if( strOverflow == null )
					{
						strOverflow = Encoding.ASCII.GetString(abBuffer, nBufferPos, nBufferFilled - nBufferPos );
					}
					else
					{
						strOverflow += Encoding.ASCII.GetString(abBuffer, nBufferPos, nBufferFilled - nBufferPos );
					}
					nBufferPos = nBufferFilled;
				}
			}
			return strReturn != null ? strReturn : strOverflow;
		}

		private char CurrentChar()
		{
			// Returns NUL past the filled end.
			return nBufferPos < nBufferFilled ? (char)abBuffer[nBufferPos] : (char)0;
		}

		/// <summary>
		/// Bytes are compared as chars, so tokens must be below 0x100. The scan stops at the first
		/// position holding any token.
		/// </summary>
		private int Buffer_FindChars( byte[] abSearch, int nStart, char[] acFind )
		{
			int nFound = -1;
			while( nStart < nBufferFilled && nFound == -1 )
			{
				for( int i = 0; i < acFind.Length; i++ )
				{
					if( abSearch[nStart] == acFind[i] )
					{
						nFound = nStart; // No need to break;  Max length to find is len(acFind);
					}
				}
				nStart++;
			}
			return nFound;
		}

		/// <summary>
		/// Refills from offset 0 once the position passes the filled end, and rebases the position.
		/// For example, filled 4096 and position 4097 become position 1 after the refill. The loop
		/// repeats if a short read still leaves the position beyond the new data.
		/// </summary>
		private bool BufferEnsure()
		{
			if( abBuffer == null ) // Allocate Buffer
			{
				abBuffer = new byte[nBufferSize];
				nBufferPos = 0;
				nBufferFilled = stSource.Read( abBuffer, 0, nBufferSize ); // Read Initial Data
			}
			else // Buffer Exists
			{ // Read to pos > filled
				while( nBufferPos >= nBufferFilled && nBufferFilled > 0 )
				{
					int nConsumed = nBufferFilled;
					nBufferFilled = stSource.Read( abBuffer, 0, nBufferSize );
					nBufferPos -= nConsumed;
				}
			}
			// Once a read returns 0 the buffer stays empty, which is what IsEOS reports.
			return nBufferFilled > 0;
		}
	}
}
