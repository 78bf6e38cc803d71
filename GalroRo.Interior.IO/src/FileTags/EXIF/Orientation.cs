namespace GalroRo.Interior.IO.FileTags.EXIF
{
    /// <summary>
    /// Enumerates image orientations: where row 0 and column 0 of the stored image lie
    /// </summary>
    public enum Orientation
    {
        Unknown = 0,

        TopLeft = 1,

        TopRight = 2,

        BottomRight = 3,

        BottomLeft = 4,

        LeftTop = 5,

        RightTop = 6,

        RightBottom = 7,

        LeftBottom = 8
    }
}
