namespace GalroRo.Interior.IO.FileTags.EXIF
{
    /// <summary>
    /// Enumerates possible flash states
    /// </summary>
    public enum FlashMode
    {
        NoFlash = 0,

        FlashFired = 1,

        /// <summary>
        /// Flash fired, strobe return light not detected
        /// </summary>
        FlashFiredNoStrobeReturn = 5,

        /// <summary>
        /// Flash fired, strobe return light detected
        /// </summary>
        FlashFiredStrobeReturn = 7
    }
}
