using System;

namespace GalroRo.Interior.Text.Parser
{
	/// <summary>
	/// The tokens of a tabular text grammar, one string per TokenID; null or empty is not set.
	/// </summary>
	public class TokenArray
	{
		public enum TokenID
		{
			DataOpen,
			DataClose,
			RecordOpen,
			RecordClose,
			FieldOpen,
			FieldClose,
			FieldSeparate
		}

		private string[] _astrTokens;

		private TokenArray()
		{
			_astrTokens = new string[Enum.GetValues(typeof(TokenID)).Length];
		}

		/// <summary>
		/// Copies another array; with bDeepCopy false the two share one token list.
		/// </summary>
		public TokenArray( TokenArray taSource, bool bDeepCopy )
		{
			_astrTokens = bDeepCopy ? (string[])taSource._astrTokens.Clone() : taSource._astrTokens;
		}

		/// <summary>
		/// Comma separated values: one record a line, fields may be quoted, a doubled quote
		/// inside a quoted field stands for one quote.
		/// </summary>
		public static TokenArray CreateCSVArray()
		{
			TokenArray taCSV = new TokenArray();
			taCSV[TokenID.RecordClose] = "\n";
			taCSV[TokenID.FieldOpen] = "\"";
			taCSV[TokenID.FieldClose] = "\"";
			taCSV[TokenID.FieldSeparate] = ",";
			return taCSV;
		}

		public string this[ TokenID tiIndex ]
		{
			get
			{
				return _astrTokens[(int)tiIndex];
			}
			private set
			{
				_astrTokens[(int)tiIndex] = value;
			}
		}

		public bool IsTokenSet( TokenID tiIndex )
		{
			return !string.IsNullOrEmpty(_astrTokens[(int)tiIndex]);
		}
	}
}
