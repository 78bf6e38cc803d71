/*
 * Lists exposure metering modes with explicit numbers, so integer casts map each code to one mode.
 */
namespace GalroRo.Interior.IO.FileTags.EXIF
{
    /// <summary>
    /// Enumerates possible meter modes
    /// </summary>
    public enum MeterMode
    {
        Unknown = 0,

        Average = 1,

        CenterWeightedAverage = 2,

        Spot = 3,

        Multispot = 4,

        Pattern = 5,

        Partial = 6,

        /// <summary>
        /// Other is 255, apart from the run 0 to 6.
        /// </summary>
        Other = 255
    }
}
