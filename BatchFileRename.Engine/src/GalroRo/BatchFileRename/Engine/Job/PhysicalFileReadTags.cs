using System.Collections.Generic;

using GalroRo.Interior.IO.Common;
using GalroRo.Interior.IO.FileTags;
using GalroRo.Interior.Threading.Managment;

using HundredMilesSoftware.UltraID3Lib;
using ExifLib;

using EXIF = GalroRo.Interior.IO.FileTags.EXIF;

namespace GalroRo.BatchFileRename.Engine.Job
{
    using PhysicalFileCategorisedTags = Dictionary<FileDisposition, List<TagDescriptor>>;

    /// <summary>
    /// Batch interface for reading the tags of a group of files.
    /// </summary>
    public class PhysicalFileReadTags
    {
        /// <summary>The source collection of physical files.</summary>
        private PhysicalFileCollection _pfcSource = null;
        /// <summary>List of physical files to process.</summary>
        private List<PhysicalFile> _lstFiles = null;
        /// <summary>List of the selected tags to be read.</summary>
        private PhysicalFileCategorisedTags _dictTagsSelected = null;
        /// <summary>Dictionary of resulting tag values for each file.</summary>
        private Dictionary<ulong, TagValueCollection> _dictResults = null;

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Sets the inital state of the tag reader.
        /// </summary>
        /// 
        /// <param name="pfcSource">The source collection of physical files.</param>
        internal PhysicalFileReadTags(PhysicalFileCollection pfcSource)
        {
            // Record the collection of files.
            _pfcSource = pfcSource;
            // The selection is grouped by file category up front so each file's processor can look
            // up only the tags that apply to its own category.
            _dictTagsSelected = _pfcSource.FileSet.TagsSelected.GetCategorisedIDs();

            // Get a list of the files to be updated.
            _lstFiles = _pfcSource._TagUpdateGetFiles(_dictTagsSelected);
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Executes the reading of tags.
        /// </summary>
        ///
        /// <param name="imTask">A monitor to manage the task.</param>
        public void ExecuteReadTags(IMonitor imTask)
        {
            // Setup the results collection.
            _dictResults = new Dictionary<ulong, TagValueCollection>();

            // Any unexpected failure ends the whole pass, but the lists are still cleared below
            // and results gathered so far are still handed back if the task is running.
            try
            {
                // The collection is reused across files until it receives a value, so files that
                // yield no tags do not allocate a new one each time.
                int intIndex = 0;
                TagValueCollection tvcValues = null;

                // The loop checks IsExecuting before each file, so a shutdown request stops the
                // pass at the next file rather than mid-file.
                imTask.UpdateProgress("Updating tags");
                while (intIndex < _lstFiles.Count && imTask.IsExecuting())
                {
                    // Progress is one-based: the first of 40 files reports 1 of 40 and the last
                    // reports 40 of 40.
                    imTask.UpdateProgress(intIndex + 1, _lstFiles.Count);

                    PhysicalFile pfTag = _lstFiles[intIndex];

                    // Create a collection to hold the tags.
                    if (tvcValues == null)
                        tvcValues = new TagValueCollection();

                    // Delegate the handling of the tags.
                    ProcessFileTag(pfTag, tvcValues);

                    // Check if there were tags collected.
                    if (tvcValues.Count > 0)
                    {
                        // Record the collection of tags.
                        _dictResults.Add(pfTag.ID, tvcValues);

                        // Flag a new collection of tags is to be created.
                        tvcValues = null;
                    }

                    // A file whose tags could not be read is skipped without an entry in the
                    // results, so a missing ID means no values rather than an error.
                    intIndex++;
                }
            }
            catch (System.Exception exErr)
            {
                // The logging here covers only failures outside the per-file handler, since
                // ProcessFileTag swallows its own exceptions.
                Interior.Logging.Logging.WriteError("Processing File Tags", exErr);
            }

            // Release the lists.
            _lstFiles.Clear();
            // This clears the selection dictionary obtained from the file set's selected tags, so
            // this reader can run only once.
            _dictTagsSelected.Clear();

            // Check if the shutdown sequence was requested.
            if (!imTask.IsExecuting())
                return;

            // Results are handed back only when the task was not stopped, so a cancelled pass
            // leaves the source collection without a partial tag update.
            _pfcSource._TagUpdateResult(_dictResults);
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Routes the file to the correct tag processor.
        /// </summary>
        /// 
        /// <param name="pfTag">The file to be tagged.</param>
        private void ProcessFileTag(PhysicalFile pfTag, TagValueCollection tvcValues)
        {
            // Any exception from either library is swallowed, so one unreadable file leaves its
            // collection as it was and the batch goes on.
            try
            {
                // Files of any other category fall through without reading, leaving the collection
                // empty so the caller records nothing for them.
                switch (pfTag.FileCategory)
                {
                    // Process MP3 file tags.
                    case FileDisposition.Audio:
                        {
                            // A new reader is made per file so no tag state from the previous file
                            // can leak into this one.
                            UltraID3 uidRead = new UltraID3();
                            uidRead.Read(pfTag.GetFullPath());

                            // Load the exceptions.
                            ID3MetaDataException[] exTags = uidRead.GetExceptions(default(ID3ExceptionLevels));

                            // The reader must have read the file before this call, since the
                            // values come straight from its properties.
                            ProcessMP3Tags(tvcValues, uidRead);

                            uidRead.Clear();
                            break;
                        }

                    // Process EXIF image file tags.
                    case FileDisposition.Image:
                        // The using block makes sure the image reader is disposed even when
                        // reading a tag throws.
                        using (ExifReader erTags = new ExifReader(pfTag.GetFullPath()))
                        {
                            ProcessEXIFTags(tvcValues, erTags);
                        }

                        // This break sits outside the using block so disposal finishes before
                        // leaving the case.
                        break;
                }
            }
            catch (System.Exception)
            {
                // Just allow the file to fail silently.  It may be corrupt.
            }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Reads the metadata of the file.
        /// </summary>
        /// 
        /// <param name="uidRead">The stream reader to read the tags from.</param>
        private void ProcessMP3Tags(TagValueCollection tvcValues, UltraID3 uidRead)
        {
            // The indexer throws if no image or audio entry exists, which the caller's catch turns
            // into a silent skip of this file.
            List<TagDescriptor> tdList = _dictTagsSelected[FileDisposition.Audio];

            // Check which tags to read.
            if (tdList != null)
            {
                // Collect the selected tag values.
                foreach (TagDescriptor tdTag in tdList)
                {
                    // Identify the ID3 tag value.
                    switch ((AudioTag)tdTag.ID.ID)
                    {
                        case AudioTag.Title:
                            // Each selected tag is added even when the file holds no value for it,
                            // so the collection lists every selected tag.
                            tvcValues.Add(FileDisposition.Audio, AudioTag.Title).Value = uidRead.Title;
                            break;

                        case AudioTag.Artist:
                            tvcValues.Add(FileDisposition.Audio, AudioTag.Artist).Value = uidRead.Artist;
                            break;

                        case AudioTag.Album:
                            tvcValues.Add(FileDisposition.Audio, AudioTag.Album).Value = uidRead.Album;
                            break;

                        case AudioTag.Track:
                            tvcValues.Add(FileDisposition.Audio, AudioTag.Track).Value = uidRead.TrackNum;
                            break;

                        case AudioTag.TrackCount:
                            tvcValues.Add(FileDisposition.Audio, AudioTag.TrackCount).Value = uidRead.TrackCount;
                            break;

                        case AudioTag.Year:
                            tvcValues.Add(FileDisposition.Audio, AudioTag.Year).Value = uidRead.Year;
                            break;

                        case AudioTag.Genre:
                            tvcValues.Add(FileDisposition.Audio, AudioTag.Genre).Value = uidRead.Genre;
                            break;

                        case AudioTag.Comment:
                            tvcValues.Add(FileDisposition.Audio, AudioTag.Comment).Value = uidRead.Comments;
                            break;

                        case AudioTag.BitRate:
                            // This reads from the first MPEG frame rather than the tag data.
                            tvcValues.Add(FileDisposition.Audio, AudioTag.BitRate).Value = uidRead.FirstMPEGFrameInfo.Bitrate;
                            break;

                        case AudioTag.Length:
                            tvcValues.Add(FileDisposition.Audio, AudioTag.Length).Value = uidRead.Duration;
                            break;
                    }
                }
            }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Reads the EXIF tags from the file.
        /// </summary>
        /// 
        /// <param name="epcTags">The source of the tags.</param>
        private void ProcessEXIFTags(TagValueCollection tvcValues, ExifReader epcTags)
        {
            // The lookup for Image works like the audio one: a missing category key throws and the
            // file is skipped.
            List<TagDescriptor> tdList = _dictTagsSelected[FileDisposition.Image];

            // Check which tags to read.
            if (tdList != null)
            {
                // Collect the selected tag values.
                foreach (TagDescriptor tdTag in tdList)
                {
                    // Identify the EXIF tag value.
                    switch ((ImageTag)tdTag.ID.ID)
                    {
                        case ImageTag.DateTaken:
                            // The date is read as a DateTime so later formatting gets a typed
                            // value or null, not raw text.
                            tvcValues.Add(FileDisposition.Image, ImageTag.DateTaken).Value = GetDateTimeValue(epcTags, ExifTags.DateTime);
                            break;

                        case ImageTag.Width:
                            tvcValues.Add(FileDisposition.Image, ImageTag.Width).Value = GetExifValue(epcTags, ExifTags.PixelXDimension);
                            break;

                        case ImageTag.Height:
                            tvcValues.Add(FileDisposition.Image, ImageTag.Height).Value = GetExifValue(epcTags, ExifTags.PixelYDimension);
                            break;

                        case ImageTag.Orientation:
                            // Enumerated EXIF fields are cast from their integer value, so a
                            // missing tag becomes the enum member for 0.
                            tvcValues.Add(FileDisposition.Image, ImageTag.Orientation).Value = (EXIF.Orientation)GetExifEnum(epcTags, ExifTags.Orientation);
                            break;

                        case ImageTag.ResolutionUnit:
                            tvcValues.Add(FileDisposition.Image, ImageTag.ResolutionUnit).Value = (EXIF.ResolutionUnit)GetExifEnum(epcTags, ExifTags.ResolutionUnit);
                            break;

                        case ImageTag.Artist:
                            tvcValues.Add(FileDisposition.Image, ImageTag.Artist).Value = GetExifValue(epcTags, ExifTags.Artist);
                            break;

                        case ImageTag.Description:
                            // Text fields go through GetExifString so surrounding spaces in the
                            // stored text do not reach the new file name.
                            tvcValues.Add(FileDisposition.Image, ImageTag.Description).Value = GetExifString(epcTags, ExifTags.ImageDescription);
                            break;

                        case ImageTag.Comment:
                            tvcValues.Add(FileDisposition.Image, ImageTag.Comment).Value = GetExifString(epcTags, ExifTags.UserComment);
                            break;

                        case ImageTag.CameraMake:
                            tvcValues.Add(FileDisposition.Image, ImageTag.CameraMake).Value = GetExifString(epcTags, ExifTags.Make);
                            break;

                        case ImageTag.CameraModel:
                            tvcValues.Add(FileDisposition.Image, ImageTag.CameraModel).Value = GetExifString(epcTags, ExifTags.Model);
                            break;

                        case ImageTag.FStop:
                            tvcValues.Add(FileDisposition.Image, ImageTag.FStop).Value = GetExifValue(epcTags, ExifTags.FNumber);
                            break;

                        case ImageTag.ExposureTime:
                            tvcValues.Add(FileDisposition.Image, ImageTag.ExposureTime).Value = GetExifValue(epcTags, ExifTags.ExposureTime);
                            break;

                        case ImageTag.ISOSpeed:
                            tvcValues.Add(FileDisposition.Image, ImageTag.ISOSpeed).Value = GetExifValue(epcTags, ExifTags.ISOSpeedRatings);
                            break;

                        case ImageTag.ExposureBias:
                            tvcValues.Add(FileDisposition.Image, ImageTag.ExposureBias).Value = GetExifValue(epcTags, ExifTags.ExposureBiasValue);
                            break;

                        case ImageTag.SubjectDistance:
                            tvcValues.Add(FileDisposition.Image, ImageTag.SubjectDistance).Value = GetExifValue(epcTags, ExifTags.SubjectDistance);
                            break;

                        case ImageTag.FocalLength:
                            tvcValues.Add(FileDisposition.Image, ImageTag.FocalLength).Value = GetExifValue(epcTags, ExifTags.FocalLength);
                            break;

                        case ImageTag.MaxAperture:
                            tvcValues.Add(FileDisposition.Image, ImageTag.MaxAperture).Value = GetExifValue(epcTags, ExifTags.MaxApertureValue);
                            break;

                        case ImageTag.MeterMode:
                            tvcValues.Add(FileDisposition.Image, ImageTag.MeterMode).Value = (EXIF.MeterMode)GetExifEnum(epcTags, ExifTags.MeteringMode);
                            break;

                        case ImageTag.LightSource:
                            tvcValues.Add(FileDisposition.Image, ImageTag.LightSource).Value = (EXIF.LightSource)GetExifEnum(epcTags, ExifTags.LightSource);
                            break;

                        case ImageTag.FlashMode:
                            tvcValues.Add(FileDisposition.Image, ImageTag.FlashMode).Value = (EXIF.FlashMode)GetExifEnum(epcTags, ExifTags.Flash);
                            break;
                    }
                }
            }
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the specified tag value from the source data or null if the tag is invalid or not found.
        /// </summary>
        /// 
        /// <param name="erReader">The source of the EXIF data.</param>
        /// <param name="tidTag">The tag ID.</param>
        /// <returns>The corresponding tag value or null.</returns>
        private static System.DateTime? GetDateTimeValue(ExifReader erReader, ExifTags tidTag)
        {
            // dtTemp only matters when GetTagValue reports success.
            System.DateTime dtTemp;

            // Read the value and return it if it is valid.
            if (erReader.GetTagValue<System.DateTime>(tidTag, out dtTemp))
                return dtTemp;

            // Not found.
            return null;
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the specified tag value from the source data or null if the tag is invalid or not found.
        /// </summary>
        /// 
        /// <param name="erReader">The source of the EXIF data.</param>
        /// <param name="tidTag">The tag ID.</param>
        /// <returns>The corresponding tag value or null.</returns>
        private static string GetExifString(ExifReader erReader, ExifTags tidTag)
        {
            // strValue is trimmed only when the read succeeds, so a missing tag returns null
            // rather than throwing.
            string strValue;

            // Read the value.
            if (erReader.GetTagValue<string>(tidTag, out strValue))
                return strValue.Trim();

            // Not found.
            return null;
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the specified tag value from the source data or null if the tag is invalid or not found.
        /// </summary>
        /// 
        /// <param name="erReader">The source of the EXIF data.</param>
        /// <param name="tidTag">The tag ID.</param>
        /// <returns>The corresponding tag value or null.</returns>
        private static object GetExifValue(ExifReader erReader, ExifTags tidTag)
        {
            // The value keeps whatever type the EXIF reader returns, so numbers and fractions
            // reach later formatting unchanged.
            object objValue;

            // Read the value.
            if (erReader.GetTagValue<object>(tidTag, out objValue))
                return objValue;

            // Not found.
            return null;
        }

        // ----------------------------------------------------------------------------------------
        /// <summary>
        /// Returns the specified tag value as a number, or 0 if the tag is invalid or not found.
        /// </summary>
        /// 
        /// <param name="erReader">The source of the EXIF data.</param>
        /// <param name="tidTag">The tag ID.</param>
        /// <returns>The corresponding tag value or 0.</returns>
        private static int GetExifEnum(ExifReader erReader, ExifTags tidTag)
        {
            // The raw value may be any numeric type, so Convert.ChangeType turns it into an int
            // before it is cast to an enum.
            object objValue;

            // Read the value.
            if (erReader.GetTagValue<object>(tidTag, out objValue))
            {
                // Convert it to its numeral value.
                return (int)System.Convert.ChangeType(objValue, typeof(int));
            }

            // Default value.
            return 0;
        }

    }
}
