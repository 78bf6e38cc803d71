using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace GalroRo.Interior.Forms.Collections
{
    /// <summary>
    /// This class receives a combobox field and maintains a list of 15 most Recently entered Values [MRU 
    /// = Most Recently Used]. 
    /// </summary>
    public class MRUList
    {
        /// <summary>
        /// Items are joined with this separator into one stored string. An entry containing it
        /// would split into several entries on reload.
        /// </summary>
        private const String c_strSeperator = "%|%"; // Some unique set of characters
        private ComboBox m_cbUse;


        public MRUList(ComboBox cbUse, string strValues)
        {
            m_cbUse = cbUse;
            SetList(strValues);
        }

        public MRUList(ComboBox cbUse) : this(cbUse, String.Empty) { }

        public ComboBox ComboBox
        {
            get { return m_cbUse; }
        }

        private int m_nMaxItems = 15;
        public int MaxItems 
        {
            get { return m_nMaxItems; }
            set
            {
                m_nMaxItems = value;
                // Clamped to 5..100. Existing items are trimmed only on the next StoreCurrent or
                // SetList.
                m_nMaxItems = Math.Max(m_nMaxItems, 5);
                m_nMaxItems = Math.Min(m_nMaxItems, 100);
            }
        }
   
        /// <summary>
        /// Stores the current entry so it is added to the top of the stack.
        /// Call this when the user clicks the button.
        /// </summary>
        public void StoreCurrent()
        {
            string strEntry = m_cbUse.Text.Trim();
            if (!String.IsNullOrEmpty(strEntry))
            {
                // Items are matched by exact, case-sensitive string. Index 0 means it is already
                // the most recent entry, so nothing changes.
                int nIndex = m_cbUse.Items.IndexOf(strEntry);
                if (nIndex != 0)
                {
                    if (nIndex != -1)
                    {
                        m_cbUse.Items.RemoveAt(nIndex);
                    }

                    // The entry is inserted before trimming, so the new entry survives and the
                    // oldest ones drop off.
                    m_cbUse.Items.Insert(0, strEntry);
                    TrimToMax();
                    SetCurrentEntry(strEntry);
                }
            }
        }

        #region Getting / Setting Item Lists / First Item

        public void SetList(string strList)
        {
            SetList(strList, true);
        }

        public void SetList(string strList, bool bSetFirst)
        {
            m_cbUse.Items.Clear();

            // Without this check an empty string would split into one empty item.
            if (strList.Length > 0)
            {
                // Regex.Escape is required because "|" in the separator is regex alternation.
                m_cbUse.Items.AddRange(Regex.Split(strList, Regex.Escape(c_strSeperator)));
                TrimToMax();

                if (bSetFirst && m_cbUse.Items.Count > 0)
                {
                    SetCurrentEntry((string)m_cbUse.Items[0]);
                }
            }
        }

        /// <summary>
        /// Used to create a list of items to be stored. 
        /// </summary>
        /// <returns></returns>
        public string GetList()
        {
            StringBuilder sbItems = new StringBuilder();
            for (int i = 0; i < m_cbUse.Items.Count; i++)
            {
                // The separator goes between items only, so GetList output round-trips through
                // SetList and GetTop.
                if (i > 0) sbItems.Append(c_strSeperator);
                sbItems.Append(m_cbUse.Items[i]);
            }
            return sbItems.ToString();
        }

        /// <summary>
        /// This static function gets the first item in the list. 
        /// </summary>
        /// <param name="strList">The list to get the item from</param>
        /// <returns>The first (most recent) value in the list.</returns>
        public static string GetTop(string strList)
        {
            string strTop = String.Empty;
            if (strList.Length > 0)
            {
                // Reads the most recent entry from a stored string without needing a combo box.
                int nIndex = strList.IndexOf(c_strSeperator);
                if (nIndex > -1)
                {
                    strTop = strList.Substring(0, nIndex);
                }
                else
                {
                    strTop = strList;
                }
            }
            return strTop;
        }

        #endregion

        // Trims the list to have no more than max items in it.
        private void TrimToMax()
        {
            while (m_cbUse.Items.Count > m_nMaxItems)
            {
                // Removes from the end, where the oldest entries are.
                m_cbUse.Items.RemoveAt(m_cbUse.Items.Count-1);
            }
        }

        // Sets the selected item in the field so it shows up in the textbox.
        private void SetCurrentEntry(string strValue)
        {
            // Text is set first so the box shows the value even if selection fails. The fallback
            // FindString matches the start of an item, ignoring case.
            m_cbUse.Text = strValue;
            int nIndex;
            try
            {
                m_cbUse.SelectedItem = strValue;
            }
            catch 
            {
                nIndex = m_cbUse.FindString(strValue);
                if (nIndex != -1)
                {
                    m_cbUse.SelectedIndex = nIndex;
                }
            }
        }
    }
}
