namespace GalroRo.Interior.IO.FileTags.EXIF
{
    /// <summary>
    /// The TIFF field types an EXIF property value is stored as (PropertyItem.Type)
    /// </summary>
    public enum EXIFType
    {
        UnsignedByte = 1,

        /// <summary>
        /// ASCII text ending in a zero byte
        /// </summary>
        String = 2,

        /// <summary>
        /// 16-bit unsigned
        /// </summary>
        UnsignedChar = 3,

        UnsignedInt = 4,

        UnsignedRational = 5,

        SignedByte = 6,

        Undefined = 7,

        /// <summary>
        /// 16-bit signed
        /// </summary>
        SignedChar = 8,

        SignedInt = 9,

        SignedRational = 10,

        Float = 11,

        Double = 12
    }
}
