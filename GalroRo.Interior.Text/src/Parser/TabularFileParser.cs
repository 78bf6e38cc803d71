using System; 
using System.Collections.Generic; 
using System.Text; 
using System.IO;

namespace GalroRo.Interior.Text.Parser
{
    //  
    /// <summary>
    /// Parser for table-structured file-based text data.</summary>
    /// <remarks>
    /// This file format supports character-separated Values (CSV), certain XML files,
    /// tab-delimited Values files, and several database formats stored as text.
    /// <para />
    /// The file format can be described as a series of opening and closing blocks of
    /// field data.  An optional, outermost block may encompass all the data.  This is
    /// followed by an optional row block, which consists of one or more field blocks
    /// divided by separator tokens.  The input must appear mostly in this order:
    /// <code>
    /// Data Open
    /// [Stuff to skip...]
    /// [[Stuff to skup...]
    ///  [Row Open
    ///  [Stuff to skip...]
    ///  ([Field Open [Stuff to skip...] Field Close] 
    ///   [Field Separator [Stuff to skip...]])...
    ///  [Stuff to skip...]
    ///  Row Close
    ///  [Stuff to skip...]][...]]
    /// [Stuff to skips ...]
    /// Data Close 
    /// [Stuff to skip...]
    /// </code>
    /// The file format's components are as follows, in details described below:
    ///     Data open indicator
    ///     Row open indicator
    ///     Field open indicator
    ///     Stuff to skip between field open indicator and field data
    ///     Field data
    ///     Stuff to skip between field data and field close indicator
    ///     Row or Field Separator 
    ///     Stuff to be skipped
    ///     (Optional pairs of Field Open, field data and Field close)... likely a large amount of data
    ///     Stuff to be skipped
    ///     Row close indicator
    ///     Stuff to be skipped
    ///     ([[other] row spans])... may be discarded
    ///     Stuff to be skipped
    ///     Data close indicator
    ///     [EOF]
    /// </remarks> 
    public class TabularFileParser : BlockParser
    {
        //  
        /// <summary>
        /// Construct a TDV parser for a given file</summary> 
        /// <param name="strFileName">
        /// File to be read. </param>
        public TabularFileParser(string strFileName)
        {
            // Open the file
            _taTokens = TokenArray.CreateCSVArray();
            FileOpen(strFileName);
        }
        public TabularFileParser(string strFileName, TokenArray taUse)
        {
            _taTokens = new TokenArray(taUse, true); 
            FileOpen(strFileName);
        }
        //  
        /// <summary> 
        /// Construct a TDV parser for a given prexisting text reader </summary> 
        /// <param name="srSource">
        /// Reader to read from </param>
        public TabularFileParser(TextReader srSource, TokenArray taUse)
        {
            // Open the file
            _taTokens = new TokenArray(taUse, true);
            FileOpen(srSource);
        }
        //  
        /// <summary> 
        /// Free resources allocated by the object</summary> 
        /// <param name="bDisposing"> 
        /// True to dispose of managed and unmanaaged resources</param> 
        protected override void Dispose(bool bDisposing)
        {
            FileClose(); 
            base.Dispose(bDisposing); 
        }
        //  
        /// <summary> 
        /// Close the file</summary>
        public void Close()
        {
            Dispose();
        }
        //  
        /// <summary>
        /// Source file for the parser</summary>
        public string FileName
        {
            get { return _strFileName; }
        }
        //  
        /// <summary> 
        /// Tokens used by the parser for its grammar</summary>
        public TokenArray Tokens
        {
            get { return _taTokens;  }
        } 
        //  
        /// <summary>
        /// Values read in for the last parsed line </summary> 
        public string[] Values
        {
            get { return _astrValues; } 
        } 
        //  
        /// <summary> 
        /// Read the next line of data</summary> 
        public bool ReadLine()
        {
            // See if this is the first read
            if (Breaks.Count == 0)
                Parser_PreRead();

            // Scan in forward until a complete line has been read
            _bParseComplete = false;
            // Each call starts with no values, so Values is null if nothing was collected.
            ValuesOpen(); 
            if (_srReader != null)
            {
                do
                {
                    // Characters available from previous buffer read
                    if ((_nBufferUsed - _nBufferPos) == 0)
                    {
                        // No more data available
                        if (!FileFillBuffer())
                            FileEODClose(); 
                    }
                    
                    // Parse the buffer for this line
                    if (_acBuffer != null)
                        _nBufferPos = ParseData(_acBuffer, _nBufferPos, (_nBufferUsed - _nBufferPos), null); 
                }
                while (!_bParseComplete);
            }

            // Blank line is valid
            if (_bParseComplete)
                _nCurrentLine++;
            // True only when the record produced at least one value; a record that yielded nothing
            // reads as false.
            return _astrValues != null; 
        }
        //  
        /// <summary> 
        /// Parser responce to a new block </summary> 
        /// <param name="brkMatch"> 
        /// The Break that matched. </param> 
        /// <param name="objState">
        /// State of the parser as it appeared prior to passing this Break.
        /// Holds constant across the whole invocation of OnBreakMatch. </param>
        ///<returns>
        /// Returns true to continue scanning, false to exit the parser immediately. </returns> 
        protected override bool OnBreakMatch(Break brkMatch, object objState)
        {
            // Initialization
            bool bContinue = true;
            TokenArray.TokenID tiMatch = (TokenArray.TokenID)brkMatch.ID;
            switch (tiMatch)
            {
                case TokenArray.TokenID.DataOpen:
                    Parser_InData();
                    break;
                case TokenArray.TokenID.DataClose:
                    FileEODClose(); 
                    bContinue = false;
                    break;
                
                // Record parsing case
                case TokenArray.TokenID.RecordOpen:
                    Parser_InRecord(); 
                    break;
                case TokenArray.TokenID.RecordClose:
                    ValuesAppendBuffer(true); 
                    ValuesClose(); 
                    // With a record open token, wait for it again; otherwise buffering is turned on
                    // straight away so that text following the record close is collected for the next record.
                    if (_taTokens.IsTokenSet(TokenArray.TokenID.RecordOpen))
                        Parser_InData();
                    else
                        Buffering = true;
                    bContinue = false;
                    break;
                
                // Action depends on whether or not we're inside a record
                case TokenArray.TokenID.FieldOpen:
                    // Special handling for same tokens, allow them to appear when the 
                    // close token is taken
                    if (_taTokens[TokenArray.TokenID.FieldOpen] == _taTokens[TokenArray.TokenID.FieldClose])
                    {
                        // See if last seen was the close seen just before
                        if (_tiLastToken == TokenArray.TokenID.FieldClose &&
                            _nLastTokenPos == CharsProcessed - _taTokens[TokenArray.TokenID.FieldClose].Length)
                        {
                            // Emit the doubled token as data
                            Buffer.Append(_taTokens[TokenArray.TokenID.FieldClose]);
                        }
                    }

                    // Continue parsing
                    Parser_InField();
                    _bFieldOpen = true;
                    break;
                case TokenArray.TokenID.FieldClose:
                    // Account for special pathway that omits the open field token but uses the field close to begin 
                    if (_bFieldOpen)
                    {
                        Parser_InRecord();
                        Buffering = false;
                        _bFieldOpen = false;
                    }
                    break;
                case TokenArray.TokenID.FieldSeparate:
                    ValuesAppendBuffer(true); 
                    Parser_InRecord();
                    break;
            }
            _tiLastToken = tiMatch; 
            // The position is recorded for every token so that the doubled-token test can check
            // that the two matches are next to each other.
            _nLastTokenPos = CharsProcessed; 
            return bContinue; 
        }
        //  
        /// <summary> 
        /// Open or create a file</summary>
        private void FileOpen(string strFileName)
        {
            try
            {
                // Initialization
                _strFileName = strFileName; 
                // The file is shared for reading only, so writers are locked out while it is
                // parsed. UTF-8 is the default, with byte-order-mark detection turned on.
                Stream fsStream = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read, _nBufferSize);
                _srReader = new StreamReader(fsStream, Encoding.UTF8, true, _nBufferSize);
                _bOwnReader = true; 
                _acBuffer = new char[_nBufferSize]; 
                _nBufferUsed = _nBufferPos = 0; 
                _nCurrentLine = 0;
            }
            catch (Exception)
            {
                FileClose(); 
                throw; 
            }
        }
        //  
        /// <summary> 
        /// Open or create a file</summary> 
        /// <remarks> 
        /// Sets and empty state for the object, with row index of zero. </remarks>
        private void FileOpen(TextReader srSource)
        {
            try
            {
                // Initialization
                _strFileName = string.Empty;
                _srReader = srSource;
                // A reader supplied by the caller is never closed here.
                _bOwnReader = false; 
                _acBuffer = new char[_nBufferSize]; 
                _nBufferUsed = _nBufferPos = 0;
                _nCurrentLine = 0;
            }
            catch (Exception)
            {
                FileClose(); 
                throw; 
            }
        }
        //  
        /// <summary> 
        /// Fill the buffer with new characters </summary>
        private bool FileFillBuffer()
        {
            _nBufferUsed = _srReader.Read(_acBuffer, 0, _acBuffer.Length); 
            _nBufferPos = 0;
            return _nBufferUsed > 0; 
        }
        //  
        /// <summary> 
        /// Cleanup following an end of file </summary> 
        private void FileEODClose()
        {
            FileClose();
            ValuesAppendBuffer(false); 
            ValuesClose(); 
            _bParseComplete = true; 
        }
        //  
        /// <summary> 
        /// Close the file</summary>
        private void FileClose()
        {
            if (_srReader != null)
            {
                if (_bOwnReader)
                    _srReader.Close();
                _srReader = null;
            }
            _acBuffer = null; 
            _nBufferUsed = 0;
            _nBufferPos = -1;
            _strFileName = string.Empty; 
        }
        //  
        /// <summary> 
        /// Change the token array table before the first read </summary> 
        /// <remarks>
        /// Assumes default token array is valid and the file starts without data open or row open markers.
        /// </remarks>
        private void Parser_PreRead()
        {
            // The breaks are built lazily on the first read, so they reflect the tokens as they
            // are then.
            TokensToBreaks();
            Breaks.EnableAll(false);
            Buffering = false;
            // Start state: wait for the data open token if there is one, otherwise the record open
            // token. With neither, field parsing starts straight away with buffering on.
            if (!TokenEnable(TokenArray.TokenID.DataOpen))
            {
                if (!TokenEnable(TokenArray.TokenID.RecordOpen))
                {
                    TokenEnable(TokenArray.TokenID.FieldOpen);
                    TokenEnable(TokenArray.TokenID.FieldSeparate);
                    TokenEnable(TokenArray.TokenID.RecordClose);
                    Buffering = true;
                }
            }
            // Set true so that, in the shared-token case, the first close match ends a field.
            _bFieldOpen = true;
        }
        //  
        /// <summary> 
        /// Change the tokens listened for when records are open </summary> 
        private void Parser_InData()
        {
            // Turning off everything, StartOnly is akin to a Park state
            Breaks.EnableAll(false);

            // Watch for the close
            TokenEnable(TokenArray.TokenID.DataClose);

            // Check record markers first
            if (!TokenEnable(TokenArray.TokenID.RecordOpen))
            {
                // Turn on appropriate stuff to grab text afterwards
                TokenEnable(TokenArray.TokenID.FieldOpen);
                TokenEnable(TokenArray.TokenID.FieldSeparate);
                Buffering = true;
            } 
            else
                Buffering = false; 
        }
        //  
        /// <summary> 
        /// Change the tokens listened for when records are open </summary>
        private void Parser_InRecord()
        {
            // Turning off everything, StartOnly is akin to a Park state
            Breaks.EnableAll(false); 
            
            // Watch for the close
            TokenEnable(TokenArray.TokenID.RecordClose);

            // Turn on appropriate stuff to grab text afterwards
            TokenEnable(TokenArray.TokenID.FieldOpen);
            TokenEnable(TokenArray.TokenID.FieldSeparate);
            Buffering = true;
        }
        //  
        /// <summary> 
        /// Change the tokens listened for when inside a record </summary>
        private void Parser_InField()
        {
            // Turning off everything, StartOnly is akin to a Park state
            Breaks.EnableAll(false);

            // Looking for the end of the field only
            TokenEnable(TokenArray.TokenID.FieldClose);
            Buffering = true; 
        }
        //  
        /// <summary> 
        /// Open the values collector </summary>
        private void ValuesOpen()
        {
            _astrValues = null;
            _lstValues.Clear();
        }
        //  
        /// <summary> 
        /// Append characters in the buffer to the running values collection </summary> 
        private void ValuesAppendBuffer(bool bAddEmpty)
        {
            // Commit the libe only if there are interesting characters present
            string strValue = Buffer.ToString().Trim(_acClean);
            if (strValue.Length > 0 || bAddEmpty)
                _lstValues.Add(strValue);

            // Reset after analysis
            ResetBuffer();
            
            // Enforce column limit on Values
            if (_lstValues.Count >= _nMaxColumns)
            {
                // Throw an exception, the data format is possibly incorrect
                StringBuilder sbMessage = new StringBuilder();
                int nValuesAdded = 0;
                sbMessage.Append("The TDV parser encountered a row of ");
                sbMessage.Append(_lstValues.Count.ToString());
                sbMessage.Append(" columns at data line ");
                sbMessage.Append((_nCurrentLine + 1).ToString());
                sbMessage.Append(" starting:");
                string strText; 
                for (int nIndex = 0; nIndex < _lstValues.Count && nValuesAdded < 5; nIndex++)
                {
                    // Append the value if it's not an empty string
                    strText = _lstValues[nIndex];
                    if (strText.Length > 0)
                    {
                        // Build up a message
                        if (nValuesAdded > 0)
                            sbMessage.Append(", ");
                        sbMessage.Append("\n\t'");
                        sbMessage.Append(strText);
                        sbMessage.Append("'");
                        nValuesAdded++; 
                    }
                }
                throw new MaxColumnsException(sbMessage.ToString()); 
            }
        }
        //  
        /// <summary> 
        /// Close the values collector </summary> 
        private void ValuesClose()
        {
            if (_lstValues.Count > 0)
            {
                _astrValues = _lstValues.ToArray();
                _lstValues.Clear(); 
            }
            else 
                _astrValues = null;
            _bParseComplete = true; 
        }
        //  
        /// <summary> 
        /// Alters the task list for the parser</summary> 
        /// <param name="tiIndex">
        /// Index set for the parser</param> 
        /// <returns>
        /// True if a break was made for the token and is now enabled</returns> 
        private bool TokenEnable(TokenArray.TokenID tiIndex)
        {
            // Look up the break in the collection by its ID
            if (Breaks.Contains((int)tiIndex))
            {
                Breaks[(int)tiIndex].Enabled = true;
                return true;
            }
            else
                return false;
        } 
        //  
        /// <summary> 
        /// Synchronize the break's list with current tokens</summary>
        private void TokensToBreaks()
        {
            // Add in an appropriate order
            Breaks.Clear();
            // The data tokens are only registered as a pair; if either is missing, neither is
            // used.
            if (_taTokens.IsTokenSet(TokenArray.TokenID.DataOpen) && _taTokens.IsTokenSet(TokenArray.TokenID.DataClose))
            {
                Breaks.Add(new BreakToken((int)TokenArray.TokenID.DataOpen, _taTokens[TokenArray.TokenID.DataOpen]));
                Breaks.Add(new BreakToken((int)TokenArray.TokenID.DataClose, _taTokens[TokenArray.TokenID.DataClose]));
            }

            if (_taTokens.IsTokenSet(TokenArray.TokenID.RecordOpen))
            {
                Breaks.Add(new BreakToken((int)TokenArray.TokenID.RecordOpen, _taTokens[TokenArray.TokenID.RecordOpen]));
            }
            if (_taTokens.IsTokenSet(TokenArray.TokenID.RecordClose))
            {
                Breaks.Add(new BreakToken((int)TokenArray.TokenID.RecordClose, _taTokens[TokenArray.TokenID.RecordClose])); 
            }

            if (_taTokens.IsTokenSet(TokenArray.TokenID.FieldOpen))
            {
                Breaks.Add(new BreakToken((int)TokenArray.TokenID.FieldOpen, _taTokens[TokenArray.TokenID.FieldOpen]));
                if (!_taTokens.IsTokenSet(TokenArray.TokenID.FieldClose))
                {
                    // When only one field token is set, it is used for both open and close.
                    Breaks.Add(new BreakToken((int)TokenArray.TokenID.FieldClose, _taTokens[TokenArray.TokenID.FieldOpen]));
                }
            }
            if (_taTokens.IsTokenSet(TokenArray.TokenID.FieldClose))
            {
                Breaks.Add(new BreakToken((int)TokenArray.TokenID.FieldClose, _taTokens[TokenArray.TokenID.FieldClose]));
                if (!_taTokens.IsTokenSet(TokenArray.TokenID.FieldOpen))
                {
                    Breaks.Add(new BreakToken((int)TokenArray.TokenID.FieldOpen, _taTokens[TokenArray.TokenID.FieldClose]));
                }
            }
            if (_taTokens.IsTokenSet(TokenArray.TokenID.FieldSeparate))
            {
                Breaks.Add(new BreakToken((int)TokenArray.TokenID.FieldSeparate, _taTokens[TokenArray.TokenID.FieldSeparate]));
            }
        } 
        //  
        /// <summary>
        /// Stored values for the parser</summary>
        string _strFileName = string.Empty; 
        //  
        /// <summary> 
        /// Token array members gets the file's grammar</summary>
        TokenArray _taTokens = null; 
        //  
        /// <summary> 
        /// All character read at once, accumulated CSV members</summary> 
        List<string> _lstValues = new List<string>(); 
        //  
        /// <summary> 
        /// Array of character CSV members collected at the last call to ReadLine</summary> 
        string[] _astrValues = null; 
        //  
        /// <summary> 
        /// Array of characters to be removed from the matched token</summary> 
        char[] _acClean = new char[] { '\t' , '\n' , '\r' , ' ' }; 
        //  
        /// <summary> 
        /// True when a full record has been parsed</summary> 
        bool _bParseComplete = false;
        //  
        /// <summary> 
        /// True if parsing from a field close in array mode</summary> 
        bool _bFieldOpen = false; 
        //  
        /// <summary> 
        /// Last token seen by the parser, used to detect double close appearances </summary> 
        TokenArray.TokenID _tiLastToken = TokenArray.TokenID.DataClose; 
        //  
        /// <summary> 
        /// Position at which the last token appeared in the stream </summary> 
        int _nLastTokenPos = -1; 
        #region File management
        // Inputs
        TextReader _srReader = null;
        // True to dispose reader as part of the class
        bool _bOwnReader = false; 
        // Size of the line buffer region
        char[] _acBuffer = null;
        // Default size of buffer to read in on demand
        int _nBufferSize = 32768; 
        // Characters used in buffer
        int _nBufferUsed = 0; 
        // Position in the buffer
        int _nBufferPos = -1;
        // Maximum columns allowed in a data file, frequently if an element containes illegal characters
        // the parser must run to the end of the file.  This limit is set for insurance
        int _nMaxColumns = 256;
        // Last line read by input, used for exceptions 
        int _nCurrentLine = 0; 
        #endregion
    }
}
