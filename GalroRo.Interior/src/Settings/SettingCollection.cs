using System;
using System.Collections;
using System.Collections.Generic;

namespace GalroRo.Interior.Settings
{
	/// <summary>
	/// The named children of a Setting, kept in the order they were added. Names are not case
	/// sensitive.
	/// </summary>
	public class SettingCollection : IEnumerable<KeyValuePair<string, Setting>>
	{
		private readonly List<KeyValuePair<string, Setting>> m_lstOrder = new List<KeyValuePair<string, Setting>>();
		private readonly Dictionary<string, Setting> m_dictNames = new Dictionary<string, Setting>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Returns the child of the given name, creating it on first read.
		/// </summary>
		public Setting this[string strName]
		{
			get
			{
				Setting setChild;

				if (!m_dictNames.TryGetValue(strName, out setChild))
				{
					setChild = new Setting();
					m_dictNames.Add(strName, setChild);
					m_lstOrder.Add(new KeyValuePair<string, Setting>(strName, setChild));
				}
				return setChild;
			}
		}

		/// <summary>
		/// Removes all the children.
		/// </summary>
		public void Clear()
		{
			m_dictNames.Clear();
			m_lstOrder.Clear();
		}

		internal bool TryGetValue(string strName, out Setting setChild)
		{
			return m_dictNames.TryGetValue(strName, out setChild);
		}

		public IEnumerator<KeyValuePair<string, Setting>> GetEnumerator()
		{
			return m_lstOrder.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_lstOrder.GetEnumerator();
		}
	}
}
