using GalroRo.Interior.IO.Common;

namespace GalroRo.Interior.IO.FileTags
{
    /// <summary>
    /// Enumerates possible Image tags
    /// </summary>
    public enum ImageTag
    {
        /// <summary>
        /// Date Taken
        /// </summary>
        DateTaken,

        /// <summary>
        /// Values follow position from DateTaken at zero; inserting anywhere but the end shifts
        /// every later value.
        /// </summary>
        Width,

        Height,

        Orientation,

        ResolutionUnit,

        Artist,

        Description,

        Comment,

        /// <summary>
        /// Camera model make
        /// </summary>
        CameraMake,

        /// <summary>
        /// Camera model number
        /// </summary>
        CameraModel,

        FStop,

        ExposureTime,

        ISOSpeed,

        ExposureBias,

        SubjectDistance,

        FocalLength,

        MaxAperture,

        /// <summary>
        /// This member only names the tag; it is separate from the EXIF MeterMode enumeration.
        /// </summary>
        MeterMode,

        LightSource,

        FlashMode
    }
}
