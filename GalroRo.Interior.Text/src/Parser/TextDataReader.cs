/*
 * Reads rows of a tabular text file through the base parser's ReadLine and Values, skipping lines
 * whose fields are all null or empty. The first non-blank line is consumed lazily by
 * EnsureColumns, which Read, Columns, GetName, GetOrdinal or FieldCount can trigger. With
 * bFirstLineColumns its fields become the column names; otherwise it only sets how many numbered
 * columns exist, and Read hands it back as the first row. Field accessors catch exceptions and
 * return null, or -1 for an ordinal, instead of throwing.
 */
using System;
using System.Collections;

namespace GalroRo.Interior.Text.Parser
{
	public class TextDataReader : TabularFileParser
	{
		private ColumnCollection _ccColumns = null;
		/// <summary>
		/// Counts rows returned by Read, so the header line and skipped blank lines are not
		/// counted.
		/// </summary>
		private int _nLineNumber = 0;
		private bool _bFirstLineColumns = false;

		public TextDataReader( string strFileName, bool bFirstLineColumns )
			:base(strFileName)
		{
			_bFirstLineColumns = bFirstLineColumns;
		}

		public TextDataReader( string strFileName, TokenArray taTokens, bool bFirstLineColumns )
			:base(strFileName, taTokens)
		{
			_bFirstLineColumns = bFirstLineColumns;
		}

		public bool FirstLineColumns
		{
			get
			{
				return _bFirstLineColumns;
			}
		}

		public int Line
		{
			get
			{
				return _nLineNumber;
			}
		}

		public ColumnCollection Columns
		{
			get
			{
				EnsureColumns();
				return _ccColumns;
			}
		}

		/// <summary>
		/// On the first call EnsureColumns consumes the first non-blank line to build the columns.
		/// When that line holds no names it is the first row returned here.
		/// </summary>
		public bool Read()
		{
			bool bIsValid = false;

			// Make sure headers are enabled
			EnsureColumns();

			// Read next valid line
			if( (!_bFirstLineColumns && _nLineNumber == 0 && _ccColumns != null) || ReadNextValidLine() )
			{
				_nLineNumber++;
				bIsValid = true;
			}
			return bIsValid;
		}

		public string GetName( int nColumn )
		{
			EnsureColumns();
			try
			{
				return _ccColumns.Name(nColumn);
			}
			catch
			{
				return null;
			}
		}

		public int GetOrdinal( string strColumn )
		{
			EnsureColumns();
			try
			{
				return _ccColumns.Ordinal(strColumn);
			}
			catch
			{
				return -1;
			}
		}

		public int FieldCount
		{
			get
			{
				// Values holds the current line, so its length can differ from the column count
				// built from the first line.
				if( Values != null )
				{
					return Values.Length;
				}
				else
				{
					EnsureColumns();
					return _ccColumns.Count;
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
				return GetValue(strColumn);
			}
		}

		public string GetValue( int nColumn )
		{
			try
			{
				return Values[nColumn];
			}
			catch( Exception )
			{
				return null;
			}
		}

		public string GetValue( string strColumn )
		{
			try
			{
				// An unknown name gives ordinal -1, whose index throws and is caught, so the
				// result is null.
				return Values[GetOrdinal(strColumn)];
			}
			catch( Exception )
			{
				return null;
			}
		}

		public object GetValueAs( int nColumn, Type typeDest )
		{
			try
			{
				return ConvertValue(Values[nColumn], typeDest);
			}
			catch( Exception )
			{
				return null;
			}
		}

		public object GetValueAs( string strColumn, Type typeDest )
		{
			try
			{
				return ConvertValue(Values[GetOrdinal(strColumn)], typeDest);
			}
			catch( Exception )
			{
				return null;
			}
		}

		/// <summary>
		/// A missing column and an empty field both count as empty.
		/// </summary>
		public bool IsEmpty( int nColumn )
		{
			string strValue = GetValue(nColumn);
			return strValue == null || strValue.Length == 0;
		}

		public bool IsEmpty( string strColumn )
		{
			string strValue = GetValue(strColumn);
			return strValue == null || strValue.Length == 0;
		}

		public class Column
		{
			private ColumnCollection ccOwner;
			private string strName;

			internal Column( ColumnCollection ccOwner, string strName )
			{
				this.ccOwner = ccOwner;
				this.strName = strName;
			}

			public string Name
			{
				get
				{
					return strName;
				}
			}
		}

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
					// Numbered names are zero-padded to at least two digits: index 3 gives "Column
					// 03", index 12 "Column 12", index 100 "Column 100".
					acColumns[i] = new Column( this, string.Format("Column {0:D2}",i) );
				}
			}

			public ColumnCollection( TextDataReader trOwner, string[] astrColumns )
			{
				this.trOwner = trOwner;
				acColumns = new Column[astrColumns.Length];
				for( int i = 0; i < acColumns.Length; i++ )
				{
					acColumns[i] = new Column( this, astrColumns[i] );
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
				return acColumns[nColumn].Name;
			}

			/// <summary>
			/// Lookups go through a lazily built Hashtable, which compares names case-sensitively
			/// by default; -1 means no column has that name.
			/// </summary>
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

			/// <summary>
			/// Dropping the table makes the next Ordinal rebuild it from the current names.
			/// </summary>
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
						// A repeated name maps to its first column; a null name is not mapped.
						if( Name(i) != null && !htMappings.Contains(Name(i)) )
						{
							htMappings.Add( Name(i), i );
						}
					}
				}
			}
		}

		private bool IsLineValid( string[] astrFields )
		{
			for( int i = 0; i < astrFields.Length; i++ )
			{
				if( astrFields[i] != null )
				{
					if( astrFields[i].Length > 0 )
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// An empty source gives null for every destination type; otherwise Convert.ChangeType
		/// parses it, so "42" to int gives 42, while "x" to int throws out to GetValueAs, which
		/// returns null.
		/// </summary>
		private object ConvertValue( string strSource, Type typeDest )
		{
			object objDest = null;
			if( strSource.Length > 0 )
			{
				if( typeDest != typeof(string) )
				{
					objDest = Convert.ChangeType( strSource, typeDest );
				}
				else
				{
					objDest = strSource;
				}
			}
			return objDest;
		}

		private void ResetObject()
		{
			_ccColumns = null;
			_bFirstLineColumns = false;
		}

		private void EnsureColumns()
		{
			// If no non-blank line exists, _ccColumns stays null and every later call tries to
			// read a header line again.
			if( _ccColumns == null )
			{
				// Read Header Line
				if( ReadNextValidLine() )
				{
					// Build Columns
					if( _bFirstLineColumns )
					{
						// From Values...
						_ccColumns = new ColumnCollection( this, Values );
					}
					else
					{
						// Index...
						_ccColumns = new ColumnCollection( this, Values.Length );
					}
				}
			}
		}

		private bool ReadNextValidLine()
		{
			// Keeps calling ReadLine until a line with a non-empty field is found, and returns
			// false when ReadLine reports the end first.
			bool bIsValid = false;
			while( !bIsValid && ReadLine() )
			{
				bIsValid = IsLineValid(Values);
			}
			return bIsValid;
		}
	}
}
