using System;
using System.Collections.Generic;
using System.Text;

namespace GalroRo.Interior.Text.Parser
{
    //  
    /// <summary>
    /// Buffered scanner that reports each enabled break it finds in the data.</summary>
    /// <remarks>
    /// While Buffering is on, the characters between breaks are collected in Buffer; the
    /// characters of a matched break are not. A break may span calls to ParseData.</remarks>
    public abstract class BlockParser : IDisposable
    {
        //  
        /// <summary>
        /// Construct a parser with no breaks</summary>
        protected BlockParser()
        {
            _bcBreaks = new BreakCollection();
        }
        //  
        /// <summary>
        /// Free resources allocated by the object</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        //  
        /// <summary>
        /// Free resources allocated by the object</summary>
        protected virtual void Dispose(bool bDisposing)
        {
            ResetBuffer();
        }
        //  
        /// <summary>
        /// Breaks looked for in the data</summary>
        public BreakCollection Breaks
        {
            get { return _bcBreaks; }
        }
        //  
        /// <summary>
        /// True to collect the characters between breaks in Buffer</summary>
        public bool Buffering
        {
            get { return _bBuffering; }
            set { _bBuffering = value; }
        }
        //  
        /// <summary>
        /// Characters collected since the last ResetBuffer</summary>
        public StringBuilder Buffer
        {
            get { return _sbBuffer; }
        }
        //  
        /// <summary>
        /// Characters scanned so far, up to and including the last matched break</summary>
        public int CharsProcessed
        {
            get { return _nCharsProcessed; }
        }
        //  
        /// <summary>
        /// Empty the collected characters</summary>
        public void ResetBuffer()
        {
            _sbBuffer.Length = 0;
        }
        //  
        /// <summary>
        /// Scan characters, calling OnBreakMatch for each break found</summary>
        /// <param name="objState">
        /// Passed on to OnBreakMatch</param>
        /// <returns>
        /// Position after the break where OnBreakMatch stopped the scan, else nPos + nCount</returns>
        public int ParseData(char[] acData, int nPos, int nCount, object objState)
        {
            int nEnd = nPos + nCount;
            while (nPos < nEnd)
            {
                char cNext = acData[nPos++];
                _nCharsProcessed++;
                _bcBreaks.CompileEnabled(_lstEnabled);

                // The longest break ending at this character wins
                Break brkMatch = null;
                foreach (Break brkTest in _lstEnabled)
                {
                    if (brkTest.Advance(cNext) && (brkMatch == null || brkTest.Length > brkMatch.Length))
                        brkMatch = brkTest;
                }
                if (brkMatch == null)
                {
                    if (_bBuffering)
                        _sbBuffer.Append(cNext);
                    continue;
                }

                // Take the break's leading characters back out of the buffer
                if (_bBuffering)
                    _sbBuffer.Length -= brkMatch.Length - 1;
                foreach (Break brkReset in _lstEnabled)
                    brkReset.Reset();
                if (!OnBreakMatch(brkMatch, objState))
                    break;
            }
            return nPos;
        }
        //  
        /// <summary>
        /// Parser responce to a break</summary>
        /// <returns>
        /// True to continue scanning, false to return from ParseData</returns>
        protected virtual bool OnBreakMatch(Break brkMatch, object objState)
        {
            return true;
        }
        // Breaks looked for
        BreakCollection _bcBreaks;
        // Enabled breaks, rebuilt by the collection after a change
        List<Break> _lstEnabled = new List<Break>();
        // Collect characters between breaks
        bool _bBuffering = false;
        // Collected characters
        StringBuilder _sbBuffer = new StringBuilder();
        // Characters scanned
        int _nCharsProcessed = 0;
    }
}
