/*
 * Reads the property items embedded in a System.Drawing Image and keeps those whose numeric id is
 * a defined EXIFTagID, each wrapped in an EXIFProperty, in a list sorted by tag. The constructor
 * fills the list once through AddProperties, and FromFile does the same for a path, disposing the
 * image afterwards and returning null on any failure. Lookups work by tag, by position in tag
 * order or by a case-insensitive tag name. The many named string properties all go through
 * FormatSafeString, which turns a missing tag into an empty string instead of an exception.
 * Nothing outside AddProperties changes the list after construction.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;

namespace GalroRo.Interior.IO.FileTags.EXIF
{
	public class EXIFPropertyCollection
	{
		/// <summary>
		/// Keyed by tag, so Keys and Values share one ascending order; the int indexer and ToString
		/// rely on that pairing of positions.
		/// </summary>
		private SortedList<EXIFTagID, EXIFProperty> m_lstPoperties;

		public EXIFPropertyCollection(Image imgSource)
		{
			m_lstPoperties = new SortedList<EXIFTagID, EXIFProperty>();
			
			// False skips the Clear step; the list has just been created and is empty anyway.
			AddProperties(imgSource, false);
		}

		public int Count
		{
			get
			{
				return m_lstPoperties.Count;
			}
		}
		public IList<EXIFTagID> AvailableCodes
		{
			get
			{
				// SortedList's key list is read-only and follows the stored tags in ascending enum
				// order; it cannot be used to add or remove entries.
				return m_lstPoperties.Keys;
			}
		}
		public EXIFProperty this[EXIFTagID code]
		{
			get
			{
				// Throws KeyNotFoundException when the tag was absent from the image; Contains or
				// a named property gives a non-throwing read.
				return m_lstPoperties[code];
			}
		}
		public EXIFProperty this[int index]
		{
			get
			{
				// Position follows ascending tag order, not the order the image listed its items;
				// an index outside 0 to Count-1 throws ArgumentOutOfRangeException.
				return m_lstPoperties.Values[index];
			}
		}
		public EXIFProperty this[string strIndex]
		{
			get
			{
				// Parsing ignores case and also accepts a numeric string such as "5". An unknown
				// name throws ArgumentException here, and a valid but absent tag throws in the
				// lookup below.
				EXIFTagID kicConvert = (EXIFTagID)Enum.Parse(typeof(EXIFTagID), strIndex, true);
				return m_lstPoperties[kicConvert];
			}
		}

		public bool Contains(EXIFTagID code)
		{
			return m_lstPoperties.ContainsKey(code);
		}
		public bool Contains(string strCode)
		{
			// Any parse failure, including a null or empty string, is reported as false instead of
			// being rethrown.
			try
			{
				EXIFTagID kicConvert = (EXIFTagID)Enum.Parse(typeof(EXIFTagID), strCode, true);
				return Contains(kicConvert);
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override string ToString()
		{
			System.Text.StringBuilder sbInfo = new System.Text.StringBuilder();

			// Each entry becomes the tag name, a tab and the property's text, with CRLF between
			// entries and none after the last; an empty collection gives an empty string.
			for (int x = 0; x < m_lstPoperties.Count; x++)
			{
				if (x > 0)
				{
					sbInfo.Append("\r\n");
				}
				sbInfo.Append(m_lstPoperties.Keys[x].ToString());
				sbInfo.Append("\t");
				sbInfo.Append(m_lstPoperties.Values[x].ToString());
			}

			return sbInfo.ToString();
		}

		public static bool IsCode(string strCode)
		{
			try
			{
				// Only checks that the text parses as the enum, so a numeric string can pass even
				// if no named member matches it; it says nothing about whether any image holds the
				// tag.
				Enum.Parse(typeof(EXIFTagID), strCode, true);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static EXIFPropertyCollection FromFile(string strFileName)
		{
			Image imgWrap = null;
			try
			{
				// Image.FromFile throws for a missing file or an unsupported format; those cases,
				// and any failure while building the collection, end in the null return below.
				imgWrap = Image.FromFile(strFileName);
				return new EXIFPropertyCollection(imgWrap);
			}
			catch (Exception)
			{
				// Intentionally left empty
			}
			finally
			{
				// Runs before either return, so the image is disposed only after the constructor
				// has finished reading its property items.
				if (imgWrap != null)
				{
					imgWrap.Dispose();
					imgWrap = null;
				}
			}

			return null;
		}

		public string Aperture
		{
			// Reads the same tag as ApertureValue, so both properties give identical text.
			get { return FormatSafeString(EXIFTagID.ApertureValue); }
		}

		public string ApertureValue
		{
			get { return FormatSafeString(EXIFTagID.ApertureValue); }
		}

		/// <summary>
		/// This and each named property below forward one tag to FormatSafeString, so an absent tag
		/// reads as an empty string.
		/// </summary>
		public string BitsPerSample
		{
			get { return FormatSafeString(EXIFTagID.BitsPerSample); }
		}

		public string BrightnessValue
		{
			get { return FormatSafeString(EXIFTagID.BrightnessValue); }
		}

		public string CFAPattern
		{
			get { return FormatSafeString(EXIFTagID.CFAPattern); }
		}

		public string ColorSpace
		{
			get { return FormatSafeString(EXIFTagID.ColorSpace); }
		}

		public string ComponentsConfiguration
		{
			get { return FormatSafeString(EXIFTagID.ComponentsConfiguration); }
		}

		public string CompressedBitsPerPixel
		{
			get { return FormatSafeString(EXIFTagID.CompressedBitsPerPixel); }
		}

		public string Compression
		{
			get { return FormatSafeString(EXIFTagID.Compression); }
		}

		public string Copyright
		{
			get { return FormatSafeString(EXIFTagID.Copyright); }
		}

		public string DateTime
		{
			get { return FormatSafeString(EXIFTagID.DateTime); }
		}

		public string DateTimeDigitized
		{
			get { return FormatSafeString(EXIFTagID.DateTimeDigitized); }
		}

		public string DateTimeOriginal
		{
			get { return FormatSafeString(EXIFTagID.DateTimeOriginal); }
		}

		public string ExifImageHeight
		{
			get { return FormatSafeString(EXIFTagID.ExifImageHeight); }
		}

		public string ExifImageWidth
		{
			get { return FormatSafeString(EXIFTagID.ExifImageWidth); }
		}

		public string ExifInteroperabilityOffset
		{
			get { return FormatSafeString(EXIFTagID.ExifInteroperabilityOffset); }
		}

		public string ExifOffset
		{
			get { return FormatSafeString(EXIFTagID.ExifOffset); }
		}

		public string ExifVersion
		{
			get { return FormatSafeString(EXIFTagID.ExifVersion); }
		}

		public string ExposureTime
		{
			get { return FormatSafeString(EXIFTagID.ExposureTime); }
		}

		public string ExposureBiasValue
		{
			get { return FormatSafeString(EXIFTagID.ExposureBiasValue); }
		}

		public string ExposureIndex
		{
			get { return FormatSafeString(EXIFTagID.ExposureIndex); }
		}

		public string ExposureProgram
		{
			get { return FormatSafeString(EXIFTagID.ExposureProgram); }
		}

		public string Flash
		{
			get { return FormatSafeString(EXIFTagID.Flash); }
		}

		public string FNumber
		{
			get { return FormatSafeString(EXIFTagID.FNumber); }
		}

		public string FocalLength
		{
			get { return FormatSafeString(EXIFTagID.FocalLength); }
		}

		public string FileSource
		{
			get { return FormatSafeString(EXIFTagID.FileSource); }
		}

		public string FlashPixVersion
		{
			get { return FormatSafeString(EXIFTagID.FlashPixVersion); }
		}

		public string FocalPlaneResolutionUnit
		{
			get { return FormatSafeString(EXIFTagID.FocalPlaneResolutionUnit); }
		}

		public string FocalPlaneXResolution
		{
			get { return FormatSafeString(EXIFTagID.FocalPlaneXResolution); }
		}

		public string FocalPlaneYResolution
		{
			get { return FormatSafeString(EXIFTagID.FocalPlaneYResolution); }
		}

		public string ISOSpeedRatings
		{
			get { return FormatSafeString(EXIFTagID.ISOSpeedRatings); }
		}

		public string ImageDescription
		{
			get { return FormatSafeString(EXIFTagID.ImageDescription); }
		}

		public string ImageLength
		{
			get { return FormatSafeString(EXIFTagID.ImageLength); }
		}

		public string ImageWidth
		{
			get { return FormatSafeString(EXIFTagID.ImageWidth); }
		}

		public string InteroperabilityIndex
		{
			get { return FormatSafeString(EXIFTagID.InteroperabilityIndex); }
		}

		public string InteroperabilityVersion
		{
			get { return FormatSafeString(EXIFTagID.InteroperabilityVersion); }
		}

		public string JpegIFByteCount
		{
			get { return FormatSafeString(EXIFTagID.JpegIFByteCount); }
		}

		public string JpegIFOffset
		{
			get { return FormatSafeString(EXIFTagID.JpegIFOffset); }
		}

		public string LightSource
		{
			get
			{
				return FormatSafeString(EXIFTagID.LightSource);
			}
		}

		public string MakerNote
		{
			get { return FormatSafeString(EXIFTagID.MakerNote); }
		}

		public string Manufacturer
		{
			get { return FormatSafeString(EXIFTagID.Manufacturer); }
		}

		public string MaxApertureValue
		{
			get { return FormatSafeString(EXIFTagID.MaxApertureValue); }
		}

		public string MeteringMode
		{
			get { return FormatSafeString(EXIFTagID.MeteringMode); }
		}

		public string Model
		{
			get { return FormatSafeString(EXIFTagID.Model); }
		}

		public string Orientation
		{
			get { return FormatSafeString(EXIFTagID.Orientation); }
		}

		public string PhotometricInterpretation
		{
			get { return FormatSafeString(EXIFTagID.PhotometricInterpretation); }
		}

		public string PlanarConfiguration
		{
			get { return FormatSafeString(EXIFTagID.PlanarConfiguration); }
		}

		public string PrimaryChromaticities
		{
			get { return FormatSafeString(EXIFTagID.PrimaryChromaticities); }
		}

		public string ReferenceBlackWhite
		{
			get { return FormatSafeString(EXIFTagID.ReferenceBlackWhite); }
		}

		public string RelatedImageFileFormat
		{
			get { return FormatSafeString(EXIFTagID.RelatedImageFileFormat); }
		}

		public string RelatedImageLength
		{
			get { return FormatSafeString(EXIFTagID.RelatedImageLength); }
		}

		public string RelatedImageWidth
		{
			get { return FormatSafeString(EXIFTagID.RelatedImageWidth); }
		}

		public string RelatedSoundFile
		{
			get { return FormatSafeString(EXIFTagID.RelatedSoundFile); }
		}

		public string ResolutionUnit
		{
			get { return FormatSafeString(EXIFTagID.ResolutionUnit); }
		}

		public string RowsPerStrip
		{
			get { return FormatSafeString(EXIFTagID.RowsPerStrip); }
		}

		public string SamplesPerPixel
		{
			get { return FormatSafeString(EXIFTagID.SamplesPerPixel); }
		}

		public string SceneType
		{
			get { return FormatSafeString(EXIFTagID.SceneType); }
		}

		public string SensingMethod
		{
			get { return FormatSafeString(EXIFTagID.SensingMethod); }
		}

		public string ShutterSpeedValue
		{
			get { return FormatSafeString(EXIFTagID.ShutterSpeedValue); }
		}

		public string Software
		{
			get { return FormatSafeString(EXIFTagID.Software); }
		}

		public string StripByteConunts
		{
			get { return FormatSafeString(EXIFTagID.StripByteConunts); }
		}

		public string StripOffsets
		{
			get { return FormatSafeString(EXIFTagID.StripOffsets); }
		}

		public string SubjectDistance
		{
			get { return FormatSafeString(EXIFTagID.SubjectDistance); }
		}

		public string SubsecTime
		{
			get { return FormatSafeString(EXIFTagID.SubsecTime); }
		}

		public string SubsecTimeDigitized
		{
			get { return FormatSafeString(EXIFTagID.SubsecTimeDigitized); }
		}

		public string SubsecTimeOriginal
		{
			get { return FormatSafeString(EXIFTagID.SubsecTimeOriginal); }
		}

		public string UserComment
		{
			get { return FormatSafeString(EXIFTagID.UserComment); }
		}

		public string WhitePoint
		{
			get { return FormatSafeString(EXIFTagID.WhitePoint); }
		}

		public string XResolution
		{
			get { return FormatSafeString(EXIFTagID.XResolution); }
		}

		public string YCbCrCoefficients
		{
			get { return FormatSafeString(EXIFTagID.YCbCrCoefficients); }
		}

		public string YCbCrPositioning
		{
			get { return FormatSafeString(EXIFTagID.YCbCrPositioning); }
		}

		public string YCbCrSubSampling
		{
			get { return FormatSafeString(EXIFTagID.YCbCrSubSampling); }
		}

		public string YResolution
		{
			get { return FormatSafeString(EXIFTagID.YResolution); }
		}

		private string FormatSafeString(EXIFTagID kicItem)
		{
			// Contains is checked first because the tag indexer throws for an absent key.
			EXIFProperty ipProperty = Contains(kicItem) ? this[kicItem] : null;

			// AddProperties only ever stores newly built wrappers, so this branch is taken
			// whenever the tag is present.
			if (ipProperty != null)
			{
				return ipProperty.ToString();
			}

			return string.Empty;
		}

		private void AddProperties(Image imgSource, bool bReset)
		{
			if (bReset)
			{
				// Only a true flag empties the list first; with false, new items are added
				// alongside any already held.
				m_lstPoperties.Clear();
			}

			int[] piaProperties = imgSource.PropertyIdList;
			PropertyItem ipCurrent;
			EXIFProperty epCurrent;
			// PropertyIdList holds the ids of the image's property items; an image without
			// metadata yields an empty array and leaves the collection empty.
			for (int x = 0; x < piaProperties.Length; x++)
			{
				ipCurrent = imgSource.GetPropertyItem(piaProperties[x]);

				// Items whose id has no EXIFTagID member are skipped silently, so Count can be
				// lower than the number of ids the image reports.
				if (Enum.IsDefined(typeof(EXIFTagID), ipCurrent.Id))
				{
					epCurrent = new EXIFProperty(ipCurrent);
					// Keyed by the wrapper's EXIFCode; a key already in the list makes
					// SortedList.Add throw ArgumentException, which aborts the constructor.
					m_lstPoperties.Add(epCurrent.EXIFCode, epCurrent);
				}
			}
		}
	}
}
