using System; 
using System.Collections.Generic; 
using System.IO; 
using System.Threading;
using System.Security.Permissions;
using System.Diagnostics;
using System.Runtime;
using System.Text;

namespace GalroRo.Interior.Text.TextFile
{
    //  
    /// <summary> 
    /// Implements ITextSource by watching a text file and loading its lines on demand </summary>
    public class TextFileMonitor : ITextSource
    {
        //
        /// <summary>
        /// Create a monitor, use Start to set the file</summary>
        public TextFileMonitor()
        {
            m_lstLines = new List<_Line>(); 
            m_blkLinesTotal = new _Block();
            m_blkLinesLoaded = new _Block();
            m_blkSafeZone = new _Block();
        }
        //
        /// <summary>
        /// Dispose</summary>
        public void Dispose()
        {
            // The thread is stopped before taking the lock: its last act, ResetLines, takes the
            // lock too, so stopping it under the lock would wait for ever.
            Stop();
            lock (m_objLock)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        //
        /// <summary>
        /// Called by the destructor and Dispose</summary>
        /// <param name="bDisposing">
        /// True to kill all resources</param>
        protected virtual void Dispose(bool bDisposing)
        {
            if (m_lstLines != null)
            {
                if (bDisposing)
                {
                    // No other resources, discard them
                    Stop();
                    if (m_lstLines != null)
                        m_lstLines.Clear();
                    m_lstLines = null;
                }
            }
            // Purge unmanaged resources here
            m_lstLines = null;
        }
        //
        /// <summary>
        /// Destructor, called if unmanaged resources might need release</summary>
        ~TextFileMonitor() 
        {
            lock (m_objLock)
                Dispose(false);
        }
        //
        /// <summary>
        /// Start watching a file</summary>
        /// <param name="strFileName">
        /// Name of file to watch</param>
        /// <returns>
        /// True if the watch will be watching a (possibly non-existent) file</returns>
        public bool Start(string strFileName)
        {
            bool bOK = false;

            // Only act on a new file name
            if (strFileName != m_strFileName)
            {
                // Remember the new file
                m_strFileName = strFileName;

                // Start thread if needed
                bOK = CheckThread();
            }
            else
                bOK = true;
            // Done
            return bOK;
        }
        //
        /// <summary>
        /// Stop watching the file</summary>
        public void Stop()
        {
            // Stop the thread
            StopThread();
            
            // Kill references
            m_strFileName = null;
        }
        //
        /// <summary>
        /// Set for closing or opening a file</summary>
        public string FileName
        {
            // The one being watched
            get { return m_strFileName; }

            // Start or Stop watching files
            set 
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Not using this file
                    Stop();
                }
                else
                {
                    // Watch a new file
                    Start(value);
                }
            }
        }
        #region ITextSource Members

        public event TextSourceEvent Changed;

        public int Count
        {
            get 
            {
                lock (m_objLock)
                {
                    return m_lstLines.Count;
                }
            }
        }

        public string this[int nIndex]
        {
            get
            {
                lock (m_objLock)
                {
                    CheckLoaded(nIndex);
                    return m_lstLines[nIndex].m_strData ?? "## Error - line not loaded ##";
                }
            }
        }

        #endregion

        protected virtual void OnChanged(TextSourceChange.Action actChange, int nFirstLine, int nLastLine)
        {
            // Notify if anyone cares
            if (Changed != null)
                Changed(this, new TextSourceChange(actChange, nFirstLine, nLastLine));
        }

        /// <summary>
        /// Makes sure the line at nIndex holds text before it is read, loading from the file by
        /// offset and freeing lines outside a window of m_nMaxLinesLoaded lines. Callers hold
        /// m_objLock, since the monitor thread changes m_lstLines and the blocks under the same
        /// lock.
        /// </summary>
        private void CheckLoaded(int nIndex)
        {
            // Lines that must be loaded for nIndex
            _Block blkLoadLines = new _Block();

            // Check normal case - no expensive unloading required
            if (m_blkLinesTotal.Size < m_nMaxLinesLoaded)
            {
                // All lines already in memory
                blkLoadLines = m_blkLinesLoaded.Overhang(m_blkLinesTotal);
                // While the file has fewer lines than the limit, the loaded block simply follows
                // the total block, so only the newly appended lines are read and nothing is ever
                // unloaded.
                m_blkLinesLoaded = m_blkLinesTotal;
            }
            else if (!m_blkSafeZone.Contains(nIndex))
            {
                // Specific case - expensive unload required
                _Block blkLoadCenter = new _Block(m_nMaxLinesLoaded);
                _Block blkLinesToKill = new _Block();
                // The window is centred on the requested line; with the default limit of 1000 and
                // nIndex 5000 it starts as lines 4500 to 5499.
                blkLoadCenter.Shift(nIndex - m_nMaxLinesLoaded / 2);
                // FitTo only shifts and never shrinks, so a window near either end of the file
                // slides back inside it at full size. The else-if above guarantees the total has
                // at least m_nMaxLinesLoaded lines.
                blkLoadCenter.FitTo(m_blkLinesTotal);
                
                // Determine what to unload and what to load
                if (blkLoadCenter.Overlaps(m_blkLinesLoaded))
                {
                    // Overlapping windows only unload the part of the old window that lies outside
                    // the new one and only load the part of the new window that is not already
                    // present.
                    blkLinesToKill = blkLoadCenter.Overhang(m_blkLinesLoaded);
                    blkLoadLines = m_blkLinesLoaded.Overhang(blkLoadCenter);
                }
                else
                {
                    // Disjoint windows: the whole old window is freed and the whole new one is
                    // read.
                    blkLinesToKill = m_blkLinesLoaded;
                    blkLoadLines = blkLoadCenter;
                }
                
                // Commit data changes
                m_blkLinesLoaded = blkLoadCenter;
                
                // Update data to remove the loaded state
                int nSafeRadius = Math.Min(m_blkLinesLoaded.Size / 2, m_nMaxLinesLoaded / 3) / 2; 
                
                // Maintain the safe zone
                if (m_blkLinesLoaded.Top > 0)
                    m_blkSafeZone.Top = m_blkLinesLoaded.Top + nSafeRadius; 
                else
                    m_blkSafeZone.Top = m_blkLinesLoaded.Top;

                // No margin is taken at an edge that touches the top or bottom of the file,
                // because the window cannot move any further in that direction.
                if (m_blkLinesLoaded.Bottom < m_blkLinesTotal.Bottom)
                    m_blkSafeZone.Bottom = m_blkLinesLoaded.Bottom - nSafeRadius; 
                else
                    m_blkSafeZone.Bottom = m_blkLinesLoaded.Bottom;

                // Delete overhanging lines
                if (!blkLinesToKill.IsEmpty())
                {
                    // Only the text is dropped. The _Line keeps its offset and length so the line
                    // can be read again later.
                    for (int nIndexKill = blkLinesToKill.Top; nIndexKill < blkLinesToKill.Bottom; nIndexKill++)
                        m_lstLines[nIndexKill].m_strData = null;
                }
            }

            // Load any outstanding lines now
            if (!blkLoadLines.IsEmpty())
            {
                // Load the lines as needed
                FileStream fsInput = new FileStream(m_strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The stream is opened with FileShare.ReadWrite because the file being watched is
                // normally still open for writing elsewhere.
                BinaryReader sbinInput = new BinaryReader(fsInput);
                int nIndexLoad;
                for (nIndexLoad = blkLoadLines.Top; nIndexLoad < blkLoadLines.Bottom; nIndexLoad++)
                {
                    _Line lLine = m_lstLines[nIndexLoad];
                    if (lLine.m_strData == null)
                    {
                        // Offsets and lengths are UTF-8 byte counts from _FileState; a byte order
                        // mark before the first line is not part of its text.
                        fsInput.Seek(lLine.m_lnOffset, SeekOrigin.Begin);
                        lLine.m_strData = Encoding.UTF8.GetString(sbinInput.ReadBytes(lLine.m_nLength)).TrimStart('\uFEFF');
                    }
                }
                fsInput.Close();
            }
        }
        /// <summary>
        /// Replaces any running monitor thread with a fresh one; returns false if the thread could
        /// not be created or started.
        /// </summary>
        private bool StartThread()
        {
            bool bOk = true;

            // Kill running thread
            StopThread();

            try
            {
                // Kick off new thread
                m_thrMonitor = new Thread(new ThreadStart(ThreadMain));
                m_thrMonitor.Start();
            }
            catch
            {
                // Thread could not be started
                m_thrMonitor = null;
                bOk = false;
            }
            return bOk;
        }
        /// <summary>
        /// Aborts the monitor thread and waits for it to end, so that its finally block has run
        /// ResetLines before this method returns.
        /// </summary>
        private void StopThread()
        {
            if (m_thrMonitor != null)
            {
                // Stop the old thread
                if ((m_thrMonitor.ThreadState & (System.Threading.ThreadState.AbortRequested | System.Threading.ThreadState.Aborted)) == 0)
                    m_thrMonitor.Abort();
                // Join waits for the aborted thread to finish unwinding, so no further appends
                // happen after Stop returns.
                m_thrMonitor.Join();
            }
            // Close the old thread
            m_thrMonitor = null;
        }
        private bool CheckThread()
        {
            if (m_thrMonitor == null)
                return StartThread();
            else
                return true;
        }
        /// <summary>
        /// Polling loop on the monitor thread. It appends new lines while the file grows, resets
        /// everything when the file shrinks, disappears or reports a change, and switches files
        /// when m_strFileName changes. It leaves only through Abort.
        /// </summary>
        private void ThreadMain()
        {
            try
            {
                // Initialize for watching files
                FileInfo fileOpen = null;
                // Starts empty so the first pass always fills in the file and watcher settings.
                string strPrevFile = string.Empty;
                FileSystemWatcher fswWatcher = new FileSystemWatcher();
                WaitForChangedResult wfcResult;
                // Changes
                _FileState fsLoader = new _FileState();
                bool bChange = true;
                bool bWaitForChange = false;
                bool bLoadNewLines = false;
                // File size tracking
                long nfSize = -1;

                // Start the main loop
                while (true)
                {
                    try
                    {
                        if (fileOpen == null)
                        {
                            fileOpen = new FileInfo(m_strFileName);
                            strPrevFile = m_strFileName;
                            // Watch the new file
                            fswWatcher.Path = fileOpen.DirectoryName;
                            fswWatcher.Filter = fileOpen.Name;
                            // Full count required
                            bChange = true;
                        }

                        // See if we need to watch for changes
                        if (bChange)
                        {
                            // A reset clears the list and tells listeners; the size of -1 and the
                            // closed loader then make the next pass read the file again from the start.
                            ResetLines();
                            fsLoader.Close();
                            nfSize = -1;
                            bChange = false;
                        }

                        // Update file parameters
                        fileOpen.Refresh();

                        // See if we stopped watching the last file to watch a new file
                        if (string.Compare(strPrevFile, m_strFileName, true) != 0)
                        {
                            fileOpen = null;
                        }
                        else
                        {

                            // Check for change due to size
                            if (fileOpen.Exists)
                            {
                                // Detect changes, but initial state is unknown
                                if (fileOpen.Length > nfSize)
                                    bLoadNewLines = true;
                                else if (fileOpen.Length < nfSize)
                                    bChange = true;
                                else 
                                    bWaitForChange = true;
                            }
                            else
                            {
                                // A file that existed and then vanished resets the lines; a file
                                // that has not existed yet just keeps waiting.
                                if (nfSize != -1)
                                    bChange = true;
                                else
                                    bWaitForChange = true;
                            }

                            // Do watch if no change detected from size
                            if (bWaitForChange)
                            {
                                // The one-second timeout keeps the loop polling the size even when
                                // no watcher event arrives.
                                wfcResult = fswWatcher.WaitForChanged(WatcherChangeTypes.All, 1000);
                                // Any content change forces a full re-read, not only an append,
                                // because the size alone cannot show an edit in place.
                                if ((wfcResult.ChangeType & WatcherChangeTypes.Changed) > 0)
                                   bChange = true;
                                if ((wfcResult.ChangeType & WatcherChangeTypes.Renamed) > 0)
                                {
                                    // Rename
                                    m_strFileName = fswWatcher.Path + @"\" + wfcResult.Name; ;
                                    // On a rename the monitor follows the file under its new name.
                                    fileOpen = new FileInfo(m_strFileName);
                                }
                                // Clear out flag
                                bWaitForChange = false;
                            }
                                
                            // See if we need to load new lines
                            if (bLoadNewLines)
                            {
                                // Load the lines
                                fsLoader.Open(fileOpen.FullName);
                                // Lines are read five at a time so that listeners receive Added
                                // events in small steps while a large file is loading.
                                _Line[] alNewLines = fsLoader.ReadNewLines(5);

                                // Send updates to fire an event                                
                                while (alNewLines.Length > 0)
                                {
                                    AppendLines(alNewLines);
                                    alNewLines = fsLoader.ReadNewLines(5);
                                }

                                // Check for new size
                                fileOpen.Refresh();
                                // The size is taken after reading, so data written during the read
                                // shows up as further growth on the next pass.
                                nfSize = fileOpen.Length;
                                bLoadNewLines = false; 
                            }
                        }
                    }
                    catch(ArgumentException)
                    {
                        // ArgumentException arises if the requested path is not found, or something else is wrong
                        bChange = true;
                    }
                    catch (InvalidOperationException)
                    {
                        // Mono's watcher wraps an abort that lands while it starts its wait; the
                        // abort is still pending and ends the thread through the finally below
                    }
                    catch (IOException eIO)
                    {
                        // IOException has a special subclass called FileLoadException that arises 
                        // when watching a file that another program is using
                        if (eIO is FileLoadException)
                        {
                            // Just miss this for now
                        }
                        else
                        {
                            // This is one of probably several reasons, but rarely must a thread
                            // that never crashes deal with another file system
                            bChange = true;
                        }
                    }
                }
            }
            finally
            {
                // Runs when the thread is aborted, so that listeners are always told the lines are
                // gone.
                ResetLines();
            }
        }
        /// <summary>
        /// The list is appended under the lock, but the event is raised outside it so that handlers
        /// can read lines without blocking the monitor thread. The range passed to listeners is
        /// half-open, from the first new index to the new count.
        /// </summary>
        private void AppendLines(_Line [] alNewLines)
        {
            int nFirstChanged, nLastChanged;
            lock (m_objLock)
            {
                nFirstChanged = m_lstLines.Count;
                m_lstLines.AddRange(alNewLines);
                m_blkLinesTotal.Bottom = m_lstLines.Count;
                nLastChanged = m_lstLines.Count; 
            }
            // Notify anyone about the change
            OnChanged(TextSourceChange.Action.Added, nFirstChanged, nLastChanged);
        }
        /// <summary>
        /// The Reset event carries the old count as a half-open range and is only raised when there
        /// were lines to discard.
        /// </summary>
        private void ResetLines()
        {
            // Lock the thread
            int nChanged;
            lock (m_objLock)
            {
                // Notify change
                nChanged = m_lstLines.Count;
                
                // Reset line data totals
                m_lstLines.Clear();
                m_blkLinesTotal.Reset();
                m_blkLinesLoaded.Reset();
                m_blkSafeZone.Reset();
            }

            // Notify clients
            if (nChanged > 0)
                OnChanged(TextSourceChange.Action.Reset, 0, nChanged);
        }
        //
        /// <summary>
        /// Internal locking</summary>
        private object m_objLock = new object();
        //
        /// <summary>
        /// Maximum lines of the file to keep in RAM</summary>
        private int m_nMaxLinesLoaded = 1000;
        //
        /// <summary>
        /// Block for internal logic</summary>
        private struct _Block
        {
            // Get arguments
            public _Block(int nTop, int nBottom)
            {
                m_nTop = nTop;
                m_nBottom = nBottom;
            }
            // Size preset
            public _Block(int lnSize)
            {
                m_nTop = 0;
                m_nBottom = lnSize;
            }
            // Top
            public int Top
            {
                get { return m_nTop; }
                set 
                {
                    // Additional logic on set is needed to have these be a synced block
                    m_nTop = value;
                    // Setting Top past Bottom drags Bottom along, so Size never goes negative.
                    // Bottom does the same in reverse.
                    if (m_nTop > m_nBottom)
                        m_nBottom = m_nTop;
                }
            }
            // Bottom
            public int Bottom
            {
                get { return m_nBottom; }
                set
                {
                    m_nBottom = value;
                    if (m_nBottom < m_nTop)
                        m_nTop = m_nBottom;
                }
            }
            // Size
            public int Size
            {
                get { return m_nBottom - m_nTop; }
            }
            // Shift
            public void Shift(int nOffset)
            {
                // Adjust boundaries
                m_nTop += nOffset;
                m_nBottom += nOffset;
            }
            // Fit
            public void FitTo(_Block blkFit)
            {
                // Check on Top
                if (m_nTop < blkFit.m_nTop)
                    Shift(blkFit.m_nTop - m_nTop);
                
                // Check on Bottom
                if (m_nBottom > blkFit.m_nBottom)
                    Shift(blkFit.m_nBottom - m_nBottom);
            }
            //  
            /// <summary>
            /// Return the section of the compare block that lies beyond this block</summary>
            /// <returns>
            /// A portion of the compare block, normally</returns>
            public _Block Overhang(_Block blkCompare)
            {
                // Create block appropriately
                if (m_nTop <= blkCompare.m_nTop)
                {
                    // This block starts at or before the compare block and ends inside it, so the
                    // result is the compare block's tail that lies past this block's end.
                    if (m_nBottom <= blkCompare.m_nBottom)
                    {
                        // Case 4: Overlaps only one end
                        return new _Block(m_nBottom, blkCompare.m_nBottom);
                    } 
                    else
                    {
                        // Case 1: blkCompare fits entirely within this block, none of it lies beyond
                        return new _Block(); 
                    }
                }
                else
                {
                    // This block starts after the compare block and reaches its end, so the result
                    // is the compare block's head that lies before this block's start.
                    if (m_nBottom >= blkCompare.m_nBottom)
                    {
                        // Case 3: Overlaps only one end
                        return new _Block(blkCompare.m_nTop, m_nTop); 
                    }
                    else 
                    {
                        // Case 2: This block fits entirely within blkCompare
                        return blkCompare;
                    }
                }
            } 
            //  
            /// <summary>
            /// Zero block coordinates</summary>
            public void Reset()
            {
                m_nTop = 0;
                m_nBottom = 0;
            }
            //  
            /// <summary>
            /// Determine if a block contains a line number</summary>
            public bool Contains(int nTest)
            {
                // Line number is Top or greater and less than Bottom
                return nTest >= m_nTop && nTest < m_nBottom;
            }
            //  
            /// <summary>
            /// Determine if a block overlaps another block</summary>
            public bool Overlaps(_Block blkCompare)
            {
                // Either end of the other block is within our block
                return Contains(blkCompare.m_nTop) || Contains(blkCompare.m_nBottom - 1);
            }
            //  
            /// <summary>
            /// Determine whether or not the size is zero</summary>
            public bool IsEmpty()
            {
                // Blocks are half-open, from Top up to but not including Bottom, so equal ends
                // mean no lines.
                return m_nTop == m_nBottom;
            }
            //  
            /// <summary>
            /// Create a debug string</summary>
            public override string ToString()
            {
                return "Top: " + m_nTop.ToString() + " , Bottom: " + m_nBottom.ToString();
            }
            // Top of Block
            private int m_nTop; 
            // Bottom of Block
            private int m_nBottom; 
        }
        //
        /// <summary>
        /// Data for a single line</summary>
        private class _Line
        {
            //
            /// <summary>
            /// Stored value of the offset, must set at creation</summary>
            public long m_lnOffset;
            //
            /// <summary>
            /// Stored value of the length, must set at creation</summary>
            public int m_nLength;
            //
            /// <summary>
            /// Loaded data, null while the line is not loaded</summary>
            public string m_strData = null;
            //
            /// <summary>
            /// Constructor</summary>
            /// <param name="lnOffset">
            /// Offset to the line in the file</param>
            /// <param name="nLength">
            /// Length of the line in UTF-8 bytes, excluding CR+LF</param>
            public _Line(long lnOffset, int nLength)
            {
                // The offset and length index the line in the file; the text itself is loaded
                // later by CheckLoaded.
                m_lnOffset = lnOffset; 
                m_nLength = nLength; 
            }
        }
        //
        /// <summary>
        /// State of the monitor thread for reading new lines from the file</summary>
        private class _FileState
        {
            public _FileState()
            {
                // Initialization
                m_acBuffer = new char[TextFileMonitor.m_nBufferSize];
                m_lstNewLines = new List<_Line>();
                Reset();
            }
            //
            /// <summary>
            /// Open a file for read access</summary>
            /// <param name="strFileName">
            /// File to open</param>
            public void Open(string strFileName)
            {
                // See if wrong file
                if (m_fsInput != null)
                {
                    // The name comparison ignores case, and a different name closes the old stream
                    // and resets all positions so reading starts again at offset zero.
                    if (string.Compare(m_fsInput.Name, strFileName, true) != 0)
                    {
                        // Wrong file
                        Close();
                    }
                }
                if (m_fsInput == null)
                {
                    // Old instance closed, no file currently
                    m_fsInput = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    // No byte order mark is skipped, so every byte of the file is counted
                    m_stmTextFile = new StreamReader(m_fsInput, new UTF8Encoding(false), false);
                }
                // Otherwise, we already have the correct file open
            }
            //
            /// <summary>
            /// Close the input file</summary>
            public void Close()
            {
                if (m_stmTextFile != null) m_stmTextFile.Close();
                if (m_fsInput != null) m_fsInput.Close();
                m_fsInput = null;
                m_stmTextFile = null;
                Reset();
            }
            //
            /// <summary>
            /// Read an array of new lines</summary>
            ///<param name="nMaxLines">
            /// Request the first n lines from the text file starting with the open point</param>
            ///<return>
            /// Array of newly read in lines, empty if none read</return>
            ///<remarks>
            /// Call repeatedly until no lines are read</remarks>
            public _Line[] ReadNewLines(int nMaxLines)
            {
                // This class requires a persistent open file
                _Line[] alLines = null;
                int nLines = 0;
                CheckBuffer();
                while (nLines < nMaxLines && m_nBufferPos < m_nBufferSize)
                {
                    // Lines are split at '\r' or '\n'. The LF of a CR LF pair ends an empty line,
                    // which AppendLine skips.
                    int nSearchFrom = m_nBufferPos;
                    m_nBufferPos = Array.FindIndex<char>(m_acBuffer, m_nBufferPos, m_nBufferSize - m_nBufferPos, c => c == '\r' || c == '\n');
                    if (m_nBufferPos != -1)
                    {
                        // Appended a new line. Bytes are counted from where the search began: just
                        // after the last line end, at m_lnLineStart, or at the start of a new buffer.
                        long lnLineEnd = (nSearchFrom > 0 ? m_lnLineStart : m_lnBufferOffset) + Encoding.UTF8.GetByteCount(m_acBuffer, nSearchFrom, m_nBufferPos - nSearchFrom);
                        if (AppendLine(m_lnLineStart, lnLineEnd))
                            nLines++;
                        // Start the next line, after the one-byte line end
                        m_lnLineStart = lnLineEnd + 1;
                        // Searching resumes one character after the line end.
                        m_nBufferPos++;
                    }
                    else
                    {
                        // No line end left in the buffer, read the next one
                        m_nBufferPos = m_nBufferSize;
                        // At end of file the read returns 0, the buffer size becomes 0 and the
                        // loop ends. A tail with no line end is held back until more data arrives.
                        CheckBuffer();
                    }
                }
                // Summarize what just got read
                alLines = m_lstNewLines.ToArray();
                m_lstNewLines.Clear();
                return alLines;
            }
            //  
            /// <summary>
            /// Reset the state</summary>
            private void Reset()
            {
                m_lnBufferOffset = 0;
                m_nBufferSize = 0;
                m_lnLineStart = 0;
                m_nBufferPos = 0;
            }
            //  
            /// <summary>
            /// Check the buffer to see if a new one must be acquired</summary>
            private void CheckBuffer()
            {
                // Do we need to refresh the buffer
                if (m_nBufferPos >= m_nBufferSize)
                {
                    // Jump ahead past the current buffer
                    m_lnBufferOffset += Encoding.UTF8.GetByteCount(m_acBuffer, 0, m_nBufferSize);
                    // Offsets count the UTF-8 bytes of the characters decoded so far, so they are
                    // file positions across successive buffers.
                    m_nBufferSize = m_stmTextFile.Read(m_acBuffer, 0, TextFileMonitor.m_nBufferSize);

                    // Be ready to read the buffer next
                    m_nBufferPos = 0;
                }
            }
            //  
            /// <summary>
            /// Check data and commit it to the set of new lines</summary>
            private bool AppendLine(long lnStart, long lnEnd)
            {
                // Make sure there really are characters there
                if (lnStart < lnEnd)
                {
                    // Add the line, lines are assumed shorter than 65536 bytes
                    m_lstNewLines.Add(new _Line(lnStart, (ushort)(lnEnd - lnStart)));
                    return true;
                }
                return false;
            } 
            //
            /// <summary>
            /// Underlying data buffer being read</summary>
            private FileStream m_fsInput = null;
            //
            /// <summary>
            /// Text buffer overlaying the FileStream</summary>
            private StreamReader m_stmTextFile = null;
            //  
            /// <summary>
            /// Offset into file of the next unread line</summary>
            long m_lnLineStart;
            //  
            /// <summary>
            /// Buffer of characters</summary>
            char[] m_acBuffer;
            //  
            /// <summary>
            /// Offset to the start of the buffer</summary>
            long m_lnBufferOffset;
            //  
            /// <summary>
            /// Number of chars in the buffer</summary>
            int m_nBufferSize;
            //  
            /// <summary>
            /// Zero-base index of the current char in the buffer</summary>
            int m_nBufferPos;
            //  
            /// <summary>
            /// Shared buffer of new lines</summary>
            List<_Line> m_lstNewLines;
        } 
        //
        /// <summary>
        /// Current filename</summary>
        private string m_strFileName;
        //  
        /// <summary>
        /// List of lines loaded for clients</summary>
        private List<_Line> m_lstLines;
        //  
        /// <summary>
        /// Block containing all the lines in the database</summary>
        private _Block m_blkLinesTotal;
        //  
        /// <summary>
        /// Block containing all the lines actually loaded</summary>
        private _Block m_blkLinesLoaded;
        //  
        /// <summary>
        /// Block representing our current safe operation zone for data in RAM</summary>
        private _Block m_blkSafeZone;
        //  
        /// <summary>
        /// Thread class</summary>
        private Thread m_thrMonitor = null;
        // 
        /// <summary>
        /// Size of buffer to read in on demand</summary>
        private const int m_nBufferSize = 4096; 
    }
}
