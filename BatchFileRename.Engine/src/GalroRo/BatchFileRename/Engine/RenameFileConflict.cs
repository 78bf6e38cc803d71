using System.Collections.Generic;
using System.Text;

namespace GalroRo.BatchFileRename.Engine
{
    /// <summary>
    /// Interface to manage renaming file conflicts.
    /// </summary>
    /// 
    /// <remarks>
    /// This interface intentionally does nothing more than count and record the number of matches against an artitrary lookup mechanism.
    /// Certain inconcistent states can be encountered if this is misused.
    /// </remarks>
    public class RenameFileConflict
    {
        /// <summary>The conflict table.</summary>
        private Dictionary<string, int> m_dictConflict = new Dictionary<string, int>();

        /// <summary>The total conflicts.</summary>
        private int m_intTotalConflicts = 0;
        /// <summary>Timestamp of the last change made to the total number of conflicts.</summary>
        private System.DateTime m_dtLastTotalChange = System.DateTime.Now;

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the total number of file conflicts.
        /// </summary>
        public int TotalConflicts
        {
            // This counts names with two or more entries, not the extra entries: three files
            // sharing one name count as one conflict.
            get { return m_intTotalConflicts; }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the timestamp of the last change made to the total number of conflicts.
        /// </summary>
        public System.DateTime LastTotalChange
        {
            // Callers can compare this timestamp to see whether the conflict total changed since
            // they last looked.
            get { return m_dtLastTotalChange; }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Adds 1 count against the specified file name.
        /// </summary>
        ///
        /// <param name="strFileName">The file name to add to the conflict table.</param>
        /// <returns>True if the file has more than 1 match against it, otherwise false.</returns>
        public bool AddFile(string strFileName)
        {
            // Do nothing.
            if (string.IsNullOrEmpty(strFileName))
                return false;

            // Get the number of matches.
            int intMatches = 0;

            // An unknown name leaves intMatches at 0, so the first add stores 1.
            m_dictConflict.TryGetValue(strFileName, out intMatches);

            // Increment it.
            intMatches++;
            // The count is written back before the conflict check so the table and the total stay
            // in step.
            m_dictConflict[strFileName] = intMatches;

            // The first instance of the file is not a conflict.
            if (intMatches == 2)
            {
                // Increment the global conflict count.
                m_intTotalConflicts++;
                // The total and timestamp move only on the step from 1 to 2; a third or fourth add
                // only raises the per-name count.
                m_dtLastTotalChange = System.DateTime.Now;
            }

            // This is true for the second and every later add, so each duplicate can be flagged.
            return(intMatches > 1);
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Removes 1 count against the specified file name.
        /// </summary>
        ///
        /// <param name="strFileName">The file name to remove from the conflict table.</param>
        public void RemoveFile(string strFileName)
        {
            // Do nothing.
            if (string.IsNullOrEmpty(strFileName))
                return;

            // Removing a name that was never added does nothing, so extra removes cannot drive
            // counts below zero.
            int intMatches = 0;

            // If the file has any matches decrement it.
            if (m_dictConflict.TryGetValue(strFileName, out intMatches))
            {
                // This mirrors AddFile: only the step from 2 down to 1 lowers the total.
                intMatches--;

                // Removing a count from 2 will return it to 1 - no longer being a conflict.
                if (intMatches == 1)
                {
                    m_intTotalConflicts--;
                    m_dtLastTotalChange = System.DateTime.Now;
                }

                // Only record >0 matches.
                if (intMatches > 0)
                {
                    // Only positive counts are stored, so the table never holds zero or negative
                    // entries.
                    m_dictConflict[strFileName] = intMatches;
                }
                else
                {
                    // Dropping the key at zero keeps CountFile and ToString free of names that no
                    // longer apply.
                    m_dictConflict.Remove(strFileName);
                }
            }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the number of instances of the given file name.
        /// </summary>
        /// 
        /// <param name="strFileName">The file name to look up in the conflict table.</param>
        public int CountFile(string strFileName)
        {
            // Do nothing.
            if (string.IsNullOrEmpty(strFileName))
                return 0;

            // Get the number of matches.
            int intMatches = 0;
            // A missing name reads as 0.
            m_dictConflict.TryGetValue(strFileName, out intMatches);

            return intMatches;
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Resets the conflict cache.
        /// </summary>
        public void Clear()
        {
            // This empties the table and resets the total, marking the change with a new timestamp.
            m_dictConflict.Clear();
            m_intTotalConflicts = 0;
            m_dtLastTotalChange = System.DateTime.Now;
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the entire conflict cache as a string.
        /// </summary>
        /// 
        /// <returns>The conflict cache as a string.</returns>
        public override string ToString()
        {
            // Each line is the name, a tab, then its count.
            StringBuilder sbBuilder = new StringBuilder();

            // Dump the hash to a string.
            foreach (System.Collections.Generic.KeyValuePair<string, int> kvpItem in m_dictConflict)
            {
                sbBuilder.Append(kvpItem.Key);
                sbBuilder.Append("\t");
                sbBuilder.Append(kvpItem.Value.ToString());
                sbBuilder.AppendLine();
            }

            return sbBuilder.ToString();
        }
    }
}
