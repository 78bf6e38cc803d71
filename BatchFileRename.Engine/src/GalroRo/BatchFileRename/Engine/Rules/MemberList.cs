using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;

namespace GalroRo.BatchFileRename.Engine.Rules
{
	/// <summary>Lists members to use as BizList IComparers</summary>
	/// <typeparam name="T">The type that is in the bizList.</typeparam>
	public class MemberList<T> : IListSource
	{
		private List<Property>	_lstProperties	= new List<Property>();
		/// <summary>
		/// Version is bumped on every change so holders can tell that the list has changed.
		/// </summary>
		private int				_intVersion		= 0;

		#region Properties
		/// <summary>The number of items in the list.</summary>
		public int Count
		{
			get
			{
				return this._lstProperties.Count;
			}
		}

		/// <summary>The current version of the list.</summary>
		public int Version
		{
			get
			{
				return this._intVersion;
			}
		}

		/// <summary>Gets a Property at the specified index.</summary>
		public Property this[int intIndex]
		{
			get
			{
				return this._lstProperties[intIndex];
			}
		}

		/// <summary>Gets a property at the sepcified name.</summary>
		public Property this[string strName]
		{
			get
			{
				// An unknown name gives index -1, and the list indexer throws
				// ArgumentOutOfRangeException.
				return this._lstProperties[this.IndexOf(strName)];
			}
		}
		#endregion

		/// <summary>Adds a property to the list.</summary>
		public void Add(string strName, string strDescription)
		{
			// An existing name is not duplicated. Its entry gets the new description and moves to
			// the end.
			int intIndex = this.IndexOf(strName);
			Property prop;
			if(intIndex == -1)
			{
				prop = new Property(strName, strDescription);
			}
			else
			{
				prop = this._lstProperties[intIndex];
				prop.Description = strDescription;
				this._lstProperties.RemoveAt(intIndex);
			}
			this._lstProperties.Add(prop);
			this._intVersion++;
		}

		/// <summary>Inserts a property to the specified index.</summary>
		public void Insert(int intIndex, string strName, string strDescription)
		{
			// The old entry is removed before inserting, so intIndex counts positions after
			// removal. For example, inserting "A" at 2 into A,B,C gives B,C,A.
			int intOld = this.IndexOf(strName);
			Property prop;
			if(intOld == -1)
			{
				prop = new Property(strName, strDescription);
			}
			else
			{
				prop = this._lstProperties[intOld];
				prop.Description = strDescription;
				this._lstProperties.RemoveAt(intOld);
			}
			this._lstProperties.Insert(intIndex, prop);
			this._intVersion++;
		}

		/// <summary>Removes the specified property from the list.</summary>
		public void Remove(string strName)
		{
			// This uses the same culture-sensitive, case-sensitive match as IndexOf.
			int intIndex = this._lstProperties.FindIndex(ent => string.Compare(ent.Name, strName) == 0);
			if(intIndex != -1)
			{
				this._lstProperties.RemoveAt(intIndex);
				this._intVersion++;
			}
		}

		/// <summary>Clears the sort properties list.</summary>
		public void Clear()
		{
			this._lstProperties.Clear();
			this._intVersion++;
		}

		/// <summary>Determines the index of a specific Property. Comparison is done only on name(not friendly).</summary>
		/// <returns>The index of item if found in the list, otherwise -1.</returns>
		public int IndexOf(string strName)
		{
			return this._lstProperties.FindIndex(ent => string.Compare(ent.Name, strName) == 0);
		}

		#region IListSource Members
		/// <summary>Indictaes if this instance of IListSource contains a list of collections.</summary>
		public bool ContainsListCollection
		{
			get
			{
				return false;
			}
		}

		/// <summary>Returns an IList that can be bound to a data source from an object that does not itself implement IList.</summary>
		public IList GetList()
		{
			// A copy is returned, so a list bound to it does not see later changes.
			return this._lstProperties.ToArray();
		}
		#endregion

		/// <summary>Seperates the items in the list by commas.</summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for(int intIndex = 0; intIndex < this._lstProperties.Count; intIndex++)
			{
				Property prop = this._lstProperties[intIndex];
				if(intIndex > 0) sb.Append(", ");
				sb.Append(prop.Description);
			}
			return sb.ToString();
		}

		/// <summary>Details of a JobSorting</summary>
		public class Property : IComparable<Property>
		{
			private string _strName;
			private string _strDescription;
			private PropertyInfo[] _apiGet;

			internal Property(string strName, string strDescription)
			{
				this._strName = strName;
				this._strDescription = strDescription;
				// A null name leaves _apiGet null, so GetValue throws for that property.
				if(this._strName != null) ResolveProperty(this._strName);
			}

			/// <summary>Name of the column to look up in the ISorter.</summary>
			public string Name
			{
				get
				{
					return this._strName;
				}
			}

			/// <summary>Display name of the ISorter in default sort details. Defaults to Name if nothing specified.</summary>
			public string Description
			{
				get
				{
					if(string.IsNullOrEmpty(this._strDescription))
					{
						return this._strName;
					}
					else return this._strDescription;
				}
				internal set
				{
					this._strDescription = value;
				}
			}

			/// <summary>Compares the properties by name.</summary>
			public int CompareTo(Property other)
			{
				// This is a culture-sensitive comparison, and null names sort first.
				return string.Compare(this._strName, other._strName);
			}

			internal IComparable GetValue(T tSource)
			{
				Object objCurrent = tSource;
				for(int i = 0; i < this._apiGet.Length; i++)
				{
					objCurrent = this._apiGet[i].GetValue(objCurrent, null);
				}
				// The final value must implement IComparable or the cast throws. A null value
				// partway along the chain makes the next GetValue throw.
				return (IComparable)objCurrent;
			}

			private void ResolveProperty(string strName)
			{
				// A dotted name walks a property chain. "A.B" reads T's property A, then B on A's
				// type.
				string[] astrProps = strName.Split('.');
				int intIndex = 0;
				Type typeCurrent = typeof(T);
				this._apiGet = new PropertyInfo[astrProps.Length];
				while(intIndex < astrProps.Length)
				{
					// An unknown property name makes GetProperty return null, so PropertyType
					// throws during construction.
					this._apiGet[intIndex] = typeCurrent.GetProperty(astrProps[intIndex]);
					typeCurrent = this._apiGet[intIndex].PropertyType;
					intIndex++;
				}
			}
		}
	}
}
