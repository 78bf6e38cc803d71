/*
 * Holds Break objects keyed by integer ID and keeps each Break's _bcOwner pointing at the
 * collection that holds it, pulling a Break out of another owning collection when it is added or
 * set here. Add, the setter, Remove and Clear set _bNeedsRecompile, and CompileEnabled uses that
 * flag to rebuild a caller's list of enabled breaks only after membership has changed.
 */
using System;
using System.Collections.Generic;

namespace GalroRo.Interior.Text.Parser
{
	public class BreakExistsException : Exception
	{
		public BreakExistsException( string strMessage ) : base(strMessage)
		{
		}
	}

	public class BreakCollection
	{
		private Dictionary<int,Break> _dictContainer = null;
		private bool _bNeedsRecompile = false;

		internal BreakCollection()
		{
			_dictContainer = new Dictionary<int, Break>();
		}

		public int Count
		{
			get
			{
				return _dictContainer.Count;
			}
		}

		public Break this[ int key ]
		{
			get
			{
				return _dictContainer[key];
			}
			// The slot is keyed by key, not by value.ID, so the two can differ; a different Break
			// already in the slot loses its owner before the new one is attached.
			set
			{
				Break bOld;
				if( _dictContainer.TryGetValue(key, out bOld) && bOld != null && bOld != value ) OnRemove(bOld);
				OnSet(value);
				_dictContainer[key]=value;
			}
		}

		public void Add( Break value )
		{
			// Checking first means a duplicate ID throws BreakExistsException before OnInsert can
			// detach the Break from its current owner.
			if( _dictContainer.ContainsKey(value.ID) ) throw new BreakExistsException("A break '" + value.ID + "' already exists in this collection.");
			OnInsert(value);
			_dictContainer.Add( value.ID, value );
		}

		public bool Contains( int value )
		{
			return _dictContainer.ContainsKey(value);
		}

		public bool Contains( Break value )
		{
			return _dictContainer.ContainsKey(value.ID);
		}

		public void Remove( int value )
		{
			// A key that is not present makes the dictionary indexer throw KeyNotFoundException
			// rather than return null.
			Break sRemove = this[value];
			if( sRemove != null )
			{
				Remove( sRemove );
			}
		}

		public void Remove( Break value )
		{
			OnRemove(value);
			_dictContainer.Remove(value.ID);
		}

		internal void Relocate( Break value, int nNewID )
		{
			// The new ID is checked before the old entry is removed, so a clash leaves the
			// collection unchanged; this move touches neither _bcOwner nor the recompile flag.
			if( _dictContainer.ContainsKey(nNewID) ) throw new BreakExistsException( "A break '" + nNewID + "' already exists in this collection." );

			_dictContainer.Remove( value.ID );
			_dictContainer.Add( nNewID, value );
		}

		public void Clear()
		{
			OnClear();
			_dictContainer.Clear();
		}

		public void EnableAll( bool bEnable )
		{
			foreach( var kvp in _dictContainer )
			{
				kvp.Value.Enabled = bEnable;
			}
		}

		internal void Recompile()
		{
			_bNeedsRecompile = true;
		}

		internal void CompileEnabled( List<Break> alEnabled )
		{
			// When nothing has changed, alEnabled is left as it is, so the caller must pass the
			// same list each time to keep its compiled contents.
			if( _bNeedsRecompile )
			{
				alEnabled.Clear();
				foreach( var kvp in _dictContainer )
				{
					if( kvp.Value.Enabled )
						alEnabled.Add( kvp.Value );
				}
				_bNeedsRecompile=false;
			}
		}

		protected virtual void OnClear()
		{
			foreach( var kvp in _dictContainer )
			{
				kvp.Value._bcOwner = null;
			}
			_bNeedsRecompile = true;
		}

		protected virtual void OnInsert( Break value )
		{
			if( value._bcOwner != null )
			{
				if( value._bcOwner != this )
				{
					value._bcOwner.Remove(value);
				}
			}
			value._bcOwner = this;
			_bNeedsRecompile = true;
		}

		protected virtual void OnRemove( Break value )
		{
			value._bcOwner = null;
			_bNeedsRecompile = true;
		}

		protected virtual void OnSet( Break value )
		{
			if( value._bcOwner != null )
			{
				if( value._bcOwner != this )
				{
					value._bcOwner.Remove(value);
				}
			}
			value._bcOwner = this;
			_bNeedsRecompile = true;
		}
	}
}
