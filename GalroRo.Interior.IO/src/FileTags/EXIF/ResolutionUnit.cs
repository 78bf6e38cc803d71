namespace GalroRo.Interior.IO.FileTags.EXIF
{
    /// <summary>
    /// Enumerates possible resolution unit types
    /// </summary>
    public enum ResolutionUnit
    {
        /// <summary>
        /// No unit defined
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Undefined units
        /// </summary>
        Undefined = 1,

        /// <summary>
        /// Inch resolution unit
        /// </summary>
        Inch = 2,

        /// <summary>
        /// Centimeter resolution unit
        /// </summary>
        Centimeter = 3
    }
}
