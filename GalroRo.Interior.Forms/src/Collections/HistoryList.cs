/*
 * Keeps an ordered list of string entries with a cursor that starts at -1. AddEntry, MoveForward
 * and MoveBack all move the cursor through Position_Set, which clamps the target into the list.
 * AddEntry appends the entry and jumps the cursor to it. The move methods step one place and
 * report whether the cursor actually moved, so together with IsFirst and IsLast they can drive
 * back and forward buttons. In unique mode, re-adding a string moves it to the end instead of
 * storing it twice.
 */
using System;
using System.Collections.Generic;

namespace GalroRo.Interior.Forms.Collections
{
    ///<summary>A list that maintains a current focus. Has methods for going forward or back and you can see if able to do both too.</summary>
    internal class HistoryList
    {
        #region object members
        private List<string> m_lstItems = new List<string>();
        /// <summary>
        /// -1 means there is no current entry; the cursor stays there only while the list is empty,
        /// since Position_Set cannot reach -1 once an item exists.
        /// </summary>
        private int m_nPosition = -1;
        private bool m_bUnique = false;
        private int m_nSizeLimit = 100;
        private bool m_bAllowAdd = true;

        public HistoryList() { }
        public HistoryList(bool bUnique) { m_bUnique = bUnique; }

        public bool AllowAdd
        {
            get { return m_bAllowAdd; }
            set { m_bAllowAdd = value; }
        }
        public string CurrentEntry
        {
            get
            {
                return Position_IsValid() ?
                    this.m_lstItems[this.m_nPosition] : string.Empty;
            }
        }
        public int EntryCount { get { return m_lstItems.Count; } }

        public void AddEntry(string strNewEntry)
        {
            if (m_bAllowAdd)
            {
                if (m_bUnique)
                    m_lstItems.Remove(strNewEntry);

                // Trimming happens before the append, and entries are dropped from the front,
                // which shifts the rest down; the cursor is then reset to the end just below.
                while (m_lstItems.Count > m_nSizeLimit)
                    m_lstItems.RemoveAt(0);

                m_lstItems.Add(strNewEntry);
                Position_Set(m_lstItems.Count - 1);
            }
        }

        public bool IsFirst()
        {
            return m_nPosition == 0 && m_lstItems.Count > 0;
        }
        public bool IsLast()
        {
            return m_nPosition == m_lstItems.Count - 1 && m_lstItems.Count > 0;
        }
        public bool MoveForward()
        {
            return Position_Set(m_nPosition + 1);
        }
        public bool MoveBack()
        {
            return Position_Set(m_nPosition - 1);
        }
        #endregion
        #region private members
        private bool Position_Set(int nNewPos)
        {
            // On an empty list Max gives 0 and Min(0, -1) gives -1, so the cursor stays at -1 and
            // false is returned. With 3 items and the cursor at 2, MoveForward gives Min(3, 2) =
            // 2, unchanged, so it returns false.
            nNewPos = Math.Max(nNewPos, 0);
            nNewPos = Math.Min(nNewPos, m_lstItems.Count - 1);
            if (m_nPosition != nNewPos)
            {
                m_nPosition = nNewPos;
                return true;
            }
            else
                return false;
        }
        private bool Position_IsValid() { return m_nPosition >= 0 && m_nPosition < m_lstItems.Count; }
        #endregion
    }
}
