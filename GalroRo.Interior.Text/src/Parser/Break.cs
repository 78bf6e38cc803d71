using System;

namespace GalroRo.Interior.Text.Parser
{
	/// <summary>
	/// Something a BlockParser looks for in its data, reported by ID.
	/// </summary>
	public abstract class Break
	{
		internal BreakCollection _bcOwner = null;
		private int _nID;
		private bool _bEnabled = true;

		protected Break( int nID )
		{
			_nID = nID;
		}

		public int ID
		{
			get
			{
				return _nID;
			}
		}

		/// <summary>
		/// Only enabled breaks are looked for; a change makes the owner rebuild its enabled list.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return _bEnabled;
			}
			set
			{
				if( _bEnabled != value )
				{
					_bEnabled = value;
					if( _bcOwner != null )
						_bcOwner.Recompile();
				}
			}
		}

		/// <summary>
		/// Characters the break spans.
		/// </summary>
		internal abstract int Length { get; }

		/// <summary>
		/// Takes the next character; true when it completes the break.
		/// </summary>
		internal abstract bool Advance( char cNext );

		/// <summary>
		/// Forgets any partial match.
		/// </summary>
		internal abstract void Reset();
	}

	/// <summary>
	/// Break on a fixed string. The string may arrive split over several calls to ParseData.
	/// </summary>
	public class BreakToken : Break
	{
		private string _strToken;
		// Matched length to fall back to after a mismatch at each position
		private int[] _anFallback;
		private int _nMatched = 0;

		public BreakToken( int nID, string strToken ) : base(nID)
		{
			_strToken = strToken;
			_anFallback = new int[strToken.Length];
			for( int i = 1, k = 0; i < strToken.Length; i++ )
			{
				while( k > 0 && strToken[i] != strToken[k] )
					k = _anFallback[k];
				if( strToken[i] == strToken[k] )
					k++;
				if( i + 1 < strToken.Length )
					_anFallback[i + 1] = k;
			}
		}

		internal override int Length
		{
			get
			{
				return _strToken.Length;
			}
		}

		internal override bool Advance( char cNext )
		{
			while( _nMatched > 0 && _strToken[_nMatched] != cNext )
				_nMatched = _anFallback[_nMatched];
			if( _strToken[_nMatched] == cNext )
				_nMatched++;
			if( _nMatched < _strToken.Length )
				return false;
			_nMatched = 0;
			return true;
		}

		internal override void Reset()
		{
			_nMatched = 0;
		}
	}
}
