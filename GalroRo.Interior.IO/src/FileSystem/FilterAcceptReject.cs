using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalroRo.Interior.IO.FileSystem
{
    /// <summary>
    /// A file filter accept/reject class, used to navigate collections of files
    /// </summary>
    [Serializable]
    public class FilterAcceptReject : ISerializable
    {
        // Vaious data members
        private FilterCollection    scFilterAccept;
        private FilterCollection    scFilterReject;
        private int                 nVerAccept = -1;
        private int                 nVerReject = -1;
        /// <summary>
        /// afTest is a merged and sorted copy of both filter lists. It is rebuilt only when either
        /// collection's Version changes.
        /// </summary>
        private Filter[]            afTest = null;

        // Constructors
        public FilterAcceptReject()
        {
            scFilterAccept = new FilterCollection(true);
            scFilterReject = new FilterCollection(false);
        }

        #region ISerializable
        /// <summary>
        /// The version fields keep their -1 initialisers, so the first test after loading rebuilds
        /// the array.
        /// </summary>
        protected FilterAcceptReject(SerializationInfo info, StreamingContext context)
        {
            scFilterAccept = (FilterCollection)info.GetValue("Accept", typeof(FilterCollection));
            scFilterReject = (FilterCollection)info.GetValue("Reject", typeof(FilterCollection));
        }

        // ISerializable Methods
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Accept", scFilterAccept);
            info.AddValue("Reject", scFilterReject);
        }
        #endregion

        // Value members
        public FilterCollection AcceptFilter
        {
            get
            {
                return scFilterAccept;
            }
        }
        public FilterCollection RejectFilter
        {
            get
            {
                return scFilterReject;
            }
        }

        // Useful methods

        /// <summary>
        /// Tests a file against it's filters
        /// </summary>
        /// <param name="fileTest">File type to test, must be type File, not type Directory</param>
        /// <returns>True if the file passes the testing criteria</returns>
        public bool TestFile(File fileTest)
        {
            // Test the file
            if (UpdateTestArray())
            {
                // Directories always pass once any filter exists.
                if (fileTest.IsDirectory())
                {
                    return true;
                }
                else
                {
                    // The first filter that matches in sorted order decides. A name that no filter
                    // matches is rejected.
                    for (int x = 0; x < afTest.Length; x++)
                    {
                        if (afTest[x].IsMatch(fileTest))
                        {
                            return afTest[x].Accept;
                        }
                    }

                    // No match
                    return false;
                }
            }
            else
                return true;
        }

        /// <summary>
        /// Tests a file name against it's filters
        /// </summary>
        /// <param name="strFileName">File name to test</param>
        /// <returns>True if the file passes the testing criteria</returns>
        public bool TestFile(string strFileName)
        {
            // Test the file
            if (UpdateTestArray())
            {
                for (int x = 0; x < afTest.Length; x++)
                {
                    if (afTest[x].IsMatch(strFileName))
                    {
                        return afTest[x].Accept;
                    }
                }

                // No match
                return false;
            }
            else
                return true;
        }

        // Update the testing array
        private bool UpdateTestArray()
        {
            // With no filters at all, both TestFile methods accept everything.
            if (scFilterAccept.Count > 0 || scFilterReject.Count > 0)
            {
                if (nVerAccept != scFilterAccept.Version || nVerReject != scFilterReject.Version)
                {
                    // Create a new testing array
                    afTest = new Filter[scFilterAccept.Count + scFilterReject.Count];

                    // Copy the accept filters into the testing array
                    scFilterAccept.CopyTo(afTest, 0);

                    // Copy the reject filters into the testing array
                    scFilterReject.CopyTo(afTest, scFilterAccept.Count);

                    // Sort into heirarchy
                    Array.Sort(afTest);

                    // Update current version
                    nVerAccept = scFilterAccept.Version;
                    nVerReject = scFilterReject.Version;
                }

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
