// Stand-in for ExifLib (ExifReader): only what BatchFileRename.Engine calls, written from those
// calls. The EXIF data is read by MetadataExtractor.
using System;
using System.Collections.Generic;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace ExifLib
{
    /// <summary>
    /// Reads the EXIF tags of an image file.
    /// </summary>
    public class ExifReader : IDisposable
    {
        private List<ExifDirectoryBase> _lstDirectories = new List<ExifDirectoryBase>();

        /// <summary>
        /// Reads the EXIF directories of the file; throws when the file cannot be read.
        /// </summary>
        public ExifReader(string strFileName)
        {
            foreach (MetadataExtractor.Directory dirRead in ImageMetadataReader.ReadMetadata(strFileName))
            {
                if (dirRead is ExifDirectoryBase)
                    _lstDirectories.Add((ExifDirectoryBase)dirRead);
            }
        }

        /// <summary>
        /// Gets a tag's value as a DateTime, a string (its text) or an object (its value, fractions
        /// as double); false when the file does not hold the tag or it does not convert.
        /// </summary>
        public bool GetTagValue<T>(ExifTags tidTag, out T tResult)
        {
            tResult = default(T);

            foreach (ExifDirectoryBase dirExif in _lstDirectories)
            {
                int intTag = (int)tidTag;

                if (!dirExif.ContainsTag(intTag))
                    continue;

                object objValue;

                if (typeof(T) == typeof(DateTime))
                {
                    DateTime dtValue;

                    if (!dirExif.TryGetDateTime(intTag, out dtValue))
                        return false;
                    objValue = dtValue;
                }
                else if (typeof(T) == typeof(string))
                    objValue = dirExif.GetDescription(intTag);
                else
                {
                    objValue = dirExif.GetObject(intTag);

                    if (objValue is StringValue)
                        objValue = objValue.ToString();
                    else if (objValue is Rational)
                        objValue = ((Rational)objValue).ToDouble();
                }

                if (!(objValue is T))
                    return false;

                tResult = (T)objValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Releases the tags read.
        /// </summary>
        public void Dispose()
        {
            _lstDirectories.Clear();
        }
    }
}
