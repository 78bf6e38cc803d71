// Stand-in for UltraID3Lib (ID3MetaDataException, ID3ExceptionLevels): only what
// BatchFileRename.Engine calls, written from those calls.
using System;

namespace HundredMilesSoftware.UltraID3Lib
{
    /// <summary>
    /// How serious a problem found while reading a file is; Warning, the default, takes in all.
    /// </summary>
    public enum ID3ExceptionLevels
    {
        Warning,
        Error
    }

    /// <summary>
    /// A problem found in a file's tag or audio data while reading it.
    /// </summary>
    public class ID3MetaDataException : Exception
    {
        private ID3ExceptionLevels _elLevel;

        public ID3MetaDataException(ID3ExceptionLevels elLevel, string strMessage)
            : base(strMessage)
        {
            _elLevel = elLevel;
        }

        public ID3ExceptionLevels Level
        {
            get { return _elLevel; }
        }
    }
}
