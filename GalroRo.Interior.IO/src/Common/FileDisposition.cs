namespace GalroRo.Interior.IO.Common
{
    /// <summary>
    /// Enumerates possible file dispositions
    /// </summary>
    public enum FileDisposition
    {
        /// <summary>
        /// Contains mostly text data
        /// </summary>
        Text,

        /// <summary>
        /// Contains mostyl image data
        /// </summary>
        Image,

        /// <summary>
        /// Contains mostly audio data
        /// </summary>
        Audio,

        /// <summary>
        /// Contains mostly video data
        /// </summary>
        Video,

        /// <summary>
        /// Contains mostyl runnable data
        /// </summary>
        Application,

        /// <summary>
        /// Contains multipart data
        /// </summary>
        Multipart,

        /// <summary>
        /// Contains mixed 3d data
        /// </summary>
        Model,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown
    }
}
