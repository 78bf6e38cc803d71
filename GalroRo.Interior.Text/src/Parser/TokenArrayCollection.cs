/*
 * Maps string labels to TokenArray objects in a Dictionary. Add throws on a label already present
 * while the setter adds or replaces, the getter throws for an unknown label, and Remove of an
 * unknown label does nothing.
 */
using System.Collections.Generic;

namespace GalroRo.Interior.Text.Parser
{
	public class TokenArrayCollection
	{
		private Dictionary<string,TokenArray> _dictContainer = null;

		internal TokenArrayCollection()
		{
			_dictContainer = new Dictionary<string, TokenArray>();
		}

		public int Count
		{
			get
			{
				return _dictContainer.Count;
			}
		}

		public TokenArray this[ string strLabel ]
		{
			get
			{
				return _dictContainer[strLabel];
			}
			set
			{
				_dictContainer[strLabel]=value;
			}
		}

		public void Add( string strLabel, TokenArray value )
		{
			_dictContainer.Add( strLabel, value );
		}

		public bool Contains( string strLabel )
		{
			return _dictContainer.ContainsKey(strLabel);
		}

		public void Remove( string strLabel )
		{
			_dictContainer.Remove(strLabel);
		}

		public void Clear()
		{
			_dictContainer.Clear();
		}
	}
}
