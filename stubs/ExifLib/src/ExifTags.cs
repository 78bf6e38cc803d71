// Stand-in for ExifLib (ExifTags): the EXIF tags BatchFileRename.Engine reads, numbered as
// the EXIF standard numbers them. Written from the engine's calls; not the library's source.
namespace ExifLib
{
    /// <summary>
    /// EXIF tags by their standard tag number.
    /// </summary>
    public enum ExifTags
    {
        ImageDescription = 0x010E,
        Make = 0x010F,
        Model = 0x0110,
        Orientation = 0x0112,
        ResolutionUnit = 0x0128,
        DateTime = 0x0132,
        Artist = 0x013B,
        ExposureTime = 0x829A,
        FNumber = 0x829D,
        ISOSpeedRatings = 0x8827,
        ExposureBiasValue = 0x9204,
        MaxApertureValue = 0x9205,
        SubjectDistance = 0x9206,
        MeteringMode = 0x9207,
        LightSource = 0x9208,
        Flash = 0x9209,
        FocalLength = 0x920A,
        UserComment = 0x9286,
        PixelXDimension = 0xA002,
        PixelYDimension = 0xA003
    }
}
