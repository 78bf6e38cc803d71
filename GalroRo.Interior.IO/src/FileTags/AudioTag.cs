/*
 * Lists audio metadata fields, from descriptive ones such as title and genre to technical ones
 * such as bit rate.
 */
using GalroRo.Interior.IO.Common;

namespace GalroRo.Interior.IO.FileTags
{
    /// <summary>
    /// Enumerates possible Audio tags
    /// </summary>
    public enum AudioTag
    {
        Title,

        Artist,

        Album,

        Track,

        TrackCount,

        Year,

        Genre,

        Comment,

        BitRate,

        Length
    }
}
