using System;

using System.Text.RegularExpressions;

namespace GalroRo.Interior.IO.FileSystem
{
	/// <summary>
	/// A wildcard filter, used in filtering collections
	/// </summary>
	public class Filter : IComparable, ICloneable
	{
        // Data members
        private string              strExpression   = null;
        private int                 nWeighting      = 0;
        private Regex               rgexExpression  = null;
        private FilterCollection    fcOwner         = null;

        // Constructors
        public Filter(string strExpression)
        {
            this.strExpression = strExpression;
        }

        #region IComparable Implementation
        public int CompareTo(object obj)
        {
            Filter      fThatOne = (Filter)obj;
            int         nResult;

            // Compare weighting first
            UpdateWeighting();
            fThatOne.UpdateWeighting();
            nResult = nWeighting.CompareTo(fThatOne.nWeighting);

            if (nResult == 0)
            {
                // Weighting ties fall back to an ordinal-culture string comparison of the
                // expressions, so the order is deterministic.
                nResult = strExpression.CompareTo(fThatOne.Expression);
            }

            return nResult;
        }
        #endregion

        #region ICloneable Implementation
        public object Clone()
        {
            Filter filtNew = new Filter(strExpression);

            // Copy necessary data members
            filtNew.nWeighting  = nWeighting;

            // Done
            return filtNew;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Wildcard expression, supports '*' and '?'
        /// </summary>
        public string Expression
        {
            get
            {
                return strExpression;
            }
            set
            {
                if (value.Length == 0)
                    throw new ArgumentOutOfRangeException("Expression", "Cannot have an empty expression");

                // A changed expression drops the cached regex and weighting and bumps the owner's
                // version, so the sorted arrays held by FilterAcceptReject get rebuilt.
                if (strExpression != value)
                {
                    rgexExpression  = null;
                    nWeighting      = 0;

                    NotifyCollection();
                }

                strExpression = value;
            }
        }

        /// <summary>
        /// Accepts or rejects matches from the filter
        /// </summary>
        public bool Accept
        {
            get
            {
                if (fcOwner != null)
                {
                    return fcOwner._Accept;
                }
                else
                {
                    // An unowned filter counts as accepting.
                    return true;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Tests file names against the filter to determin if there is a match
        /// </summary>
        /// <param name="fileTest">Test file</param>
        /// <returns>True if the files name matches</returns>
        public bool IsMatch(File fileTest)
        {
            // Update the Regex
            UpdateExpression();

            // Return a match
            return rgexExpression.IsMatch(fileTest.Name);
        }

        /// <summary>
        /// Tests file names against the filter to determin if there is a match
        /// </summary>
        /// <param name="strFileName">Test file name</param>
        /// <returns>True if the files name matches</returns>
        public bool IsMatch(string strFileName)
        {
            // Update the Regex
            UpdateExpression();

            // Return a match
            return rgexExpression.IsMatch(strFileName);
        }
        #endregion

        #region Private data manipulation
        private void UpdateExpression()
        {
            if (rgexExpression == null)
            {
                string      strRegEx = Regex.Escape(strExpression);

                // Escape the "."
                strRegEx = strRegEx.Replace(@"\.", "[.]");

                // Transform the "?" into "."
                strRegEx = strRegEx.Replace(@"\?", ".");

                // Transform the "*" into ".*"
                strRegEx = strRegEx.Replace(@"\*", ".*");

                // Enclose the expression in line start and end
                strRegEx = "^" + strRegEx + "$";

                // Generate a new expression
                rgexExpression = new Regex(strRegEx, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            }
        }

        /// <summary>
        /// Weighting is 100 times the share of '*' plus 10 times the share of '.'. For example,
        /// "*.txt" has length 5 and gives 20 + 2 = 22. Zero means "not yet computed", so a pattern
        /// whose true weighting is 0 is recomputed on every call.
        /// </summary>
        private void UpdateWeighting()
        {
            if (nWeighting == 0)
            {
                char[]      carrChars = strExpression.ToCharArray();
                int         nStars = 0;
                int         nDots = 0;

                for (int x = 0; x < carrChars.Length; x++)
                {
                    if (carrChars[x] == '*')
                    {
                        nStars++;
                    }

                    if (carrChars[x] == '.')
                    {
                        nDots++;
                    }
                }

                // The value truncates toward zero. An empty expression divides 0 by 0 in float,
                // giving NaN.
                nWeighting = (int)((((float)nStars / (float)carrChars.Length) * 100d)
                                 + (((float)nDots / (float)carrChars.Length) * 10d));

                // Negative weightings for reject
                if (!Accept)
                {
                    // The value is negated for filters in a reject collection, so those sort ahead
                    // of the accept filters.
                    nWeighting *= -1;
                }
            }
        }
        #endregion

        // Internal use members
        internal FilterCollection _Owner
        {
            get
            {
                return fcOwner;
            }
            set
            {
                if (fcOwner != value)
                {
                    // Update the owner
                    nWeighting = 0;
                }

                fcOwner = value;
            }
        }

        // Notify the owner that we have changed
        private void NotifyCollection()
        {
            if (fcOwner != null)
            {
                fcOwner.OnItemChanged(this);
            }
        }
	}
}
