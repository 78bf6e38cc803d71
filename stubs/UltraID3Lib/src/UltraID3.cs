// Stand-in for UltraID3Lib (UltraID3): only what BatchFileRename.Engine calls, written from
// those calls. The MP3 file is read by TagLibSharp.
using System;
using System.Collections.Generic;

namespace HundredMilesSoftware.UltraID3Lib
{
    /// <summary>
    /// Reads the ID3 tag and the MPEG audio properties of an MP3 file.
    /// </summary>
    public class UltraID3
    {
        private string _strTitle;
        private string _strArtist;
        private string _strAlbum;
        private string _strGenre;
        private string _strComments;
        private int? _intTrackNum;
        private int? _intTrackCount;
        private int? _intYear;
        private int _intDuration;
        private MPEGFrameInfo _mfiFirst = new MPEGFrameInfo(0);
        private List<ID3MetaDataException> _lstExceptions = new List<ID3MetaDataException>();

        public UltraID3() { }

        public string Title { get { return _strTitle; } }
        public string Artist { get { return _strArtist; } }
        public string Album { get { return _strAlbum; } }
        public string Genre { get { return _strGenre; } }
        public string Comments { get { return _strComments; } }
        /// <summary>Track number, null when the tag has none.</summary>
        public int? TrackNum { get { return _intTrackNum; } }
        /// <summary>Number of tracks, null when the tag has none.</summary>
        public int? TrackCount { get { return _intTrackCount; } }
        /// <summary>Year, null when the tag has none.</summary>
        public int? Year { get { return _intYear; } }
        /// <summary>Play time in whole seconds.</summary>
        public int Duration { get { return _intDuration; } }
        public MPEGFrameInfo FirstMPEGFrameInfo { get { return _mfiFirst; } }

        /// <summary>
        /// Reads the file; throws when it cannot be read as audio. Damage found on the way is kept
        /// for GetExceptions.
        /// </summary>
        public void Read(string strFileName)
        {
            Clear();

            using (TagLib.File tfRead = TagLib.File.Create(strFileName))
            {
                TagLib.Tag tgRead = tfRead.Tag;

                _strTitle = tgRead.Title;
                _strArtist = tgRead.FirstPerformer;
                _strAlbum = tgRead.Album;
                _strGenre = tgRead.FirstGenre;
                _strComments = tgRead.Comment;
                _intTrackNum = NumberOrNull(tgRead.Track);
                _intTrackCount = NumberOrNull(tgRead.TrackCount);
                _intYear = NumberOrNull(tgRead.Year);

                if (tfRead.Properties != null)
                {
                    _intDuration = (int)tfRead.Properties.Duration.TotalSeconds;
                    _mfiFirst = new MPEGFrameInfo(tfRead.Properties.AudioBitrate);
                }

                if (tfRead.PossiblyCorrupt)
                    foreach (string strReason in tfRead.CorruptionReasons)
                        _lstExceptions.Add(new ID3MetaDataException(ID3ExceptionLevels.Error, strReason));
            }
        }

        /// <summary>
        /// Forgets the values and problems of the last file read.
        /// </summary>
        public void Clear()
        {
            _strTitle = _strArtist = _strAlbum = _strGenre = _strComments = null;
            _intTrackNum = _intTrackCount = _intYear = null;
            _intDuration = 0;
            _mfiFirst = new MPEGFrameInfo(0);
            _lstExceptions.Clear();
        }

        /// <summary>
        /// Returns the problems of the last read at the given level or above.
        /// </summary>
        public ID3MetaDataException[] GetExceptions(ID3ExceptionLevels elLevel)
        {
            return _lstExceptions.FindAll(exFound => exFound.Level >= elLevel).ToArray();
        }

        private static int? NumberOrNull(uint uintValue)
        {
            return uintValue == 0 ? (int?)null : (int)uintValue;
        }
    }

    /// <summary>
    /// The properties of an MPEG audio frame.
    /// </summary>
    public class MPEGFrameInfo
    {
        private int _intBitrate;

        internal MPEGFrameInfo(int intBitrate)
        {
            _intBitrate = intBitrate;
        }

        /// <summary>Bit rate in kbit/s.</summary>
        public int Bitrate { get { return _intBitrate; } }
    }
}
