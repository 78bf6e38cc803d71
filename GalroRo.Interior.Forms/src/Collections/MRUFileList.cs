using System.Collections.Generic;

namespace GalroRo.Interior.Forms.Collections
{
    /// <summary>
    /// The most recently used files, the latest first; an entry added again moves to the front.
    /// </summary>
    public class MRUFileList
    {
        private List<string> m_lstEntries = new List<string>();

        public int Count { get { return m_lstEntries.Count; } }

        public string this[int intIndex] { get { return m_lstEntries[intIndex]; } }

        public void Clear() { m_lstEntries.Clear(); }

        /// <summary>
        /// Puts the file at the front.
        /// </summary>
        public void AddEntry(string strFile)
        {
            m_lstEntries.Remove(strFile);
            m_lstEntries.Insert(0, strFile);
        }
    }
}
