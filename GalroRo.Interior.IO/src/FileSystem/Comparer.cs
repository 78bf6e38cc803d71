/*
 * Builds an output tree from two directory trees by walking both in step and cloning into it the
 * entries selected by the Newer, Older, Different or Same setting and by the Left, Right or Both
 * source. Compare hands the three directories to IterateDirectory. IterateDirectory pairs children
 * by name, clones every subdirectory seen on either side into the output and recurses into it. It
 * passes file pairs and lone files to ProcessFile, which orders them with File.Compare at the
 * configured depth and adds clones to the current output directory. The settings are read on each
 * call, so changing them between Compare calls changes the next result.
 */
using System;
using System.Collections.Generic;

namespace GalroRo.Interior.IO.FileSystem
{
	/// <summary>
	/// Uses two filesystem nodes describe relationships between Directories and Files
	/// </summary>
	public class Comparer
	{
        // Compare difference required
        public enum Difference
        {
            Newer,
            Older,
            Different,
            /// <summary>
            /// Same alone drops entries that exist on one side only; every other mode passes them
            /// on.
            /// </summary>
            Same
        };

        // Compare source
        public enum Source
        {
            Left,
            Right,
            Both
        };

        // Member data
        private File.CompareDeapth  compDeapth;
        /// <summary>
        /// Sets which side's clone may be emitted; for matched pairs the Same and Different modes
        /// ignore it.
        /// </summary>
        private Source              srcSide;
        private Difference          diffRequired;

        // Default constructor
        public Comparer()
            : base()
        {
            // Set defaults
            compDeapth      = File.CompareDeapth.Shallow;
            // The defaults give a shallow comparison that keeps only files present and equal on
            // both sides.
            srcSide         = Source.Both;
            diffRequired    = Difference.Same;
        }

        // Value member access methods
        public File.CompareDeapth CompareDeapth
        {
            get
            {
                return compDeapth;
            }
            set
            {
                compDeapth = value;
            }
        }

        public Source FileSource
        {
            get
            {
                return srcSide;
            }
            set
            {
                srcSide = value;
            }
        }

        public Difference RelationShip
        {
            get
            {
                return diffRequired;
            }
            set
            {
                diffRequired = value;
            }
        }

        /// <summary>
        /// Compare two directory objects and output a new directory in accordance with the settings of this function
        /// </summary>
        /// <param name="dirOutput">Cloned directory will be filled with new files</param>
        /// <param name="dirLeft">Directory with files/children to test and pass in the output</param>
        /// <param name="dirRight">Directory with files/children to compare include in the output</param>
        /// <returns>Number of files output to the destination directory</returns>
        public int Compare(Directory dirOutput, Directory dirLeft, Directory dirRight)
        {
            // dirOutput must be non-null whenever either input has entries, since clones are added
            // to it directly. The count covers files only, not the directory clones made on the
            // way.
            return IterateDirectory(dirOutput, dirLeft, dirRight);
        }

        private int IterateDirectory(Directory dirDest, Directory dirLeft, Directory dirRight)
        {
            int         nComparedFiles  = 0;
            // -1 marks a null directory, so null and empty both fail the < 1 tests and take the
            // same path.
            int         nLeftCount      = -1;
            int         nRightCount     = -1;

            if (dirLeft != null)
                nLeftCount = dirLeft.Files.Count;
            if (dirRight != null)
                nRightCount = dirRight.Files.Count;

            if (nLeftCount < 1)
            {
                if (nRightCount < 1)
                {
                    // Both directories was empty
                }
                else
                {
                    // Left directory empty
                    for (int x = 0; x < nRightCount; x++)
                    {
                        if (dirRight.Files[x].IsDirectory())
                        {
                            // A right-only subdirectory is cloned into the output before recursing
                            // with a null left side, so its files reach ProcessFile as right-only
                            // entries. The clone stays in the output even when nothing inside it
                            // is emitted.
                            Directory dirNew = (Directory)dirRight.Files[x].Clone();

                            dirDest.Files.Add(dirNew);

                            nComparedFiles += IterateDirectory(dirNew, null, dirRight.Files[x] as Directory);
                        }
                        else
                        {
                            // Right-only files still pass through the source and mode checks in
                            // ProcessFile, so a Left source emits none of them.
                            nComparedFiles += ProcessFile(dirDest, null, dirRight.Files[x]);
                        }
                    }
                }
            }
            else
            {
                if (nRightCount < 1)
                {
                    // Right directory empty
                    for (int x = 0; x < nLeftCount; x++)
                    {
                        if (dirLeft.Files[x].IsDirectory())
                        {
                            // Mirrors the right-only case: the subdirectory is cloned and then
                            // walked with a null right side.
                            Directory dirNew = (Directory)dirLeft.Files[x].Clone();

                            dirDest.Files.Add(dirNew);

                            nComparedFiles += IterateDirectory(dirNew, dirLeft.Files[x] as Directory, null);
                        }
                        else
                        {
                            nComparedFiles += ProcessFile(dirDest, dirLeft.Files[x], null);
                        }
                    }
                }
                else
                {
                    // Both lists are sorted by name without regard to case, so they are merged:
                    // the name that sorts first, or any name left after the other list ends, has
                    // no counterpart and is passed on one-sided while the other side waits.
                    int             nLeftIndex      = 0;
                    int             nRightIndex     = 0;
                    int             nOrder;
                    File            fileLeft;
                    File            fileRight;

                    // Example: left [a, c], right [b, c]. Pass one: 'a' sorts before 'b', so a
                    // goes on alone and only the left index moves. Pass two: 'c' sorts after 'b',
                    // so b goes on alone. Pass three: 'c' matches 'c', the pair is processed
                    // together and both indexes move, ending the loop.
                    while ((nLeftIndex < nLeftCount) || 
                           (nRightIndex < nRightCount))
                    {
                        fileLeft   = nLeftIndex < nLeftCount ? dirLeft.Files[nLeftIndex] : null;
                        fileRight  = nRightIndex < nRightCount ? dirRight.Files[nRightIndex] : null;

                        // A missing side sorts after the present one: 1 keeps only the right entry
                        // and -1 only the left. Names compare ignoring case, so 'A.txt' and
                        // 'a.txt' pair up.
                        nOrder = fileLeft == null ? 1 : fileRight == null ? -1 : String.Compare(fileLeft.Name, fileRight.Name, true);
                        if (nOrder < 0)
                            fileRight = null;
                        if (nOrder > 0)
                            fileLeft = null;

                        // Process matched files, or the one-sided entry
                        if ((fileLeft ?? fileRight).IsDirectory())
                        {
                            // For a matched pair the left entry is cloned, and whether the entry
                            // is a directory is judged from the left side when it is present.
                            Directory dirNew = (Directory)(fileLeft ?? fileRight).Clone();

                            dirDest.Files.Add(dirNew);

                            nComparedFiles += IterateDirectory(dirNew, fileLeft as Directory, fileRight as Directory);
                        }
                        else
                        {
                            nComparedFiles += ProcessFile(dirDest, fileLeft, fileRight);
                        }

                        // Step past the entries just processed
                        if (fileLeft != null)
                            nLeftIndex++;
                        // At least one side is non-null at this point, so each pass moves at least
                        // one index forward and the loop ends.
                        if (fileRight != null)
                            nRightIndex++;
                    }
                }
            }

            return nComparedFiles;
        }

        /// <summary>
        /// Clones into dirDest the side that the Difference and Source settings select. nCompare
        /// &gt; 0 is taken as left newer and &lt; 0 as right newer. A one-sided entry is emitted
        /// for every mode except Same. Returns the number of files added to dirDest.
        /// </summary>
        private int ProcessFile(Directory dirDest, File fileLeft, File fileRight)
        {
            // Measuring the count before and after lets each branch simply add. At most one clone
            // is added per call, so the result is 0 or 1.
            int     nCountBefore    = dirDest.Files.Count;

            // Test for one file or two file comparison
            if (fileLeft != null)
            {
                if (fileRight != null)
                {
                    // Compare files
                    int         nCompare        = File.Compare(fileLeft, fileRight, compDeapth);

                    switch (diffRequired)
                    {
                        case Difference.Newer:
                            {
                                switch (srcSide)
                                {
                                    case Source.Left:
                                    {
                                        if (nCompare > 0)
                                            dirDest.Files.Add((File)fileLeft.Clone());
                                    }
                                    break;

                                    case Source.Right:
                                    {
                                        if (nCompare < 0)
                                            dirDest.Files.Add((File)fileRight.Clone());
                                    }
                                    break;

                                    case Source.Both:
                                    {
                                        if (nCompare > 0)
                                            dirDest.Files.Add((File)fileLeft.Clone());

                                        if (nCompare < 0)
                                            dirDest.Files.Add((File)fileRight.Clone());
                                    }
                                    break;
                                }
                            }
                            break;

                        // Older reverses the signs of Newer: Left keeps the left file when
                        // nCompare < 0, and Right keeps the right file when nCompare > 0.
                        case Difference.Older:
                            {
                                switch (srcSide)
                                {
                                    case Source.Left:
                                    {
                                        if (nCompare < 0)
                                            dirDest.Files.Add((File)fileLeft.Clone());
                                    }
                                    break;

                                    case Source.Right:
                                    {
                                        if (nCompare > 0)
                                            dirDest.Files.Add((File)fileRight.Clone());
                                    }
                                    break;

                                    case Source.Both:
                                    {
                                        if (nCompare < 0)
                                            dirDest.Files.Add((File)fileLeft.Clone());

                                        if (nCompare > 0)
                                            dirDest.Files.Add((File)fileRight.Clone());
                                    }
                                    break;
                                }
                            }
                            break;
                        
                        // Same and Different ignore srcSide and clone the left file of the pair.
                        case Difference.Same:
                            {
                                if (nCompare == 0)
                                    dirDest.Files.Add((File)fileLeft.Clone());
                            }
                            break;

                        case Difference.Different:
                            {
                                if (nCompare != 0)
                                    dirDest.Files.Add((File)fileLeft.Clone());
                            }
                            break;
                    }
                }
                else
                {
                    // Left file only
                    if (
                        srcSide == Source.Left ||
                        srcSide == Source.Both
                        )
                    {
                        // A lone left file is emitted when the source allows Left and the mode is
                        // not Same. In Newer, Older and Different modes it counts as a difference
                        // with nothing to compare against.
                        if (diffRequired != Difference.Same)
                            dirDest.Files.Add((File)fileLeft.Clone());
                    }
                }
            }
            else
            {
                if (fileRight != null)
                {
                    // Right File only
                    if (
                        srcSide == Source.Right ||
                        srcSide == Source.Both
                        )
                    {
                        // The same rule applies to a lone right file, gated on Right or Both.
                        if (diffRequired != Difference.Same)
                            dirDest.Files.Add((File)fileRight.Clone());
                    }
                }
                else
                {
                    // Nothing to do
                }
            }

            return dirDest.Files.Count - nCountBefore;
        }
	}
}
