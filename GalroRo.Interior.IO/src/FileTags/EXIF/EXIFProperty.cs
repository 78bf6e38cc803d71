/*
 * Wraps a System.Drawing PropertyItem as one photo metadata tag. The constructor copies the tag's
 * id, type code, byte array and length. On first read, Value hands the bytes to ParsedObject,
 * which picks a decoder by type code: ParseDate turns date-like strings into a DateTime, and
 * ParseUndefined reads Undefined bytes as text or leaves them for a hex dump. ToString turns
 * selected tags into readable labels and reaches the decoded value only through Value, via
 * GetRationalValue and GetUShortValue. Formatting and decoding therefore share one cached object.
 * The nested Rational and URational classes read a numerator and denominator pair from the raw
 * bytes.
 */
using System;
using System.Text;
using System.Drawing.Imaging;

namespace GalroRo.Interior.IO.FileTags.EXIF
{
    /// <summary>
    /// One photo metadata tag taken from a PropertyItem. The value is decoded lazily and cached.
    /// </summary>
    public class EXIFProperty
    {
        private EXIFTagID m_kicEXIFCode;
        /// <summary>
        /// Cast from PropertyItem.Type without a check against EXIFType. A type code that matches
        /// no case in ParsedObject leaves the decoded value as an empty string.
        /// </summary>
        private EXIFType m_ptEXIFType;
        /// <summary>
        /// Kept separately from m_abData.Length. The String, Undefined and hex paths bound their
        /// reads by this count, while the numeric paths check m_abData.Length instead.
        /// </summary>
        private int m_nLen;
        /// <summary>
        /// Stored as returned by piSource.Value; the methods of this class only read from it.
        /// </summary>
        private byte[] m_abData;
        /// <summary>
        /// Null means not yet decoded, and Value fills it on first access.
        /// </summary>
        private object m_objValue = null;

        /// <summary>
        /// Throws for tag ids not in EXIFTagID, so callers should check IsKnownCode first.
        /// </summary>
        internal EXIFProperty(PropertyItem piSource)
        {
            // The check runs before any field is set, so an unknown id fails before the type,
            // value or length are read from piSource.
            if (Enum.IsDefined(typeof(EXIFTagID), piSource.Id))
            {
                m_kicEXIFCode = (EXIFTagID)piSource.Id;
            }
            else
            {
                throw new ArgumentOutOfRangeException("Unknown EXIF code '" + piSource.Id.ToString() + "'");
            }

            m_ptEXIFType = (EXIFType)piSource.Type;
            m_abData = piSource.Value;
            m_nLen = piSource.Len;
        }

        public EXIFType EXIFType
        {
            get { return m_ptEXIFType; }
        }

        public EXIFTagID EXIFCode
        {
            get { return m_kicEXIFCode; }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy made here, so a caller's changes reach later
        /// decoding unless Value has already cached its result.
        /// </summary>
        public byte[] RawValue
        {
            get { return m_abData; }
        }

        /// <summary>
        /// This is the PropertyItem's declared byte count, which is not necessarily the same as
        /// RawValue.Length.
        /// </summary>
        public int Length
        {
            get { return m_nLen; }
        }

        /// <summary>
        /// The parsed value is cached on first read. ParsedObject never returns null, so parsing
        /// runs only once.
        /// </summary>
        public object Value
        {
            get
            {
                if (m_objValue == null)
                {
                    m_objValue = ParsedObject();
                }

                return m_objValue;
            }
        }

        /// <summary>
        /// Picks a formatting rule by tag id: coded tags map a number to a label, rational tags
        /// format a quotient, and all other tags use the default branch, which formats Value. When
        /// the decoded value has an unexpected type, coded tags give "???" and rational tags give
        /// an empty string, because GetRationalValue then returns null.
        /// </summary>
        public override string ToString()
        {
            string strRet = string.Empty;

            switch (m_kicEXIFCode)
            {
                case EXIFTagID.Orientation: // Orientation
                    // ushort.MaxValue is the fallback when the value is not a ushort, and it lands
                    // on "???".
                    switch (GetUShortValue(ushort.MaxValue))
                    {
                        case 1:
                            strRet = "Top left side"; break;
                        case 2:
                            strRet = "Top right side"; break;
                        case 3:
                            strRet = "Bottom right side"; break;
                        case 4:
                            strRet = "Bottom left side"; break;
                        case 5:
                            strRet = "Left side top"; break;
                        case 6:
                            strRet = "Right side top"; break;
                        case 7:
                            strRet = "Right side bottom"; break;
                        case 8:
                            strRet = "Left side bottom"; break;
                        default:
                            strRet = "???"; break;

                    }

                    break;
                case EXIFTagID.XResolution:
                case EXIFTagID.YResolution:
                case EXIFTagID.FocalPlaneXResolution:
                case EXIFTagID.FocalPlaneYResolution:
                    // For example, 72/1 gives 72.0, shown as "72". The N0 format rounds to a whole
                    // number and uses the current culture's group separator, so 1200 shows as
                    // "1,200" in many cultures.
                    URational rstValue = GetRationalValue();
                    if (rstValue != null)
                    {
                        // A zero denominator gives infinity or NaN here instead of throwing.
                        double fValue = (double)rstValue.Numerator / (double)rstValue.Denominator;
                        strRet = string.Format("{0:N0}", fValue);
                    }

                    break;
                case EXIFTagID.ResolutionUnit:
                case EXIFTagID.FocalPlaneResolutionUnit:
                    switch (GetUShortValue(ushort.MaxValue))
                    {
                        case 1:
                            strRet = "dpi"; break;
                        case 2:
                            strRet = "dpi"; break;
                        case 3:
                            strRet = "dpcm"; break;
                        default:
                            strRet = "???"; break;
                    }

                    break;
                case EXIFTagID.ApertureValue:
                    URational apVal = GetRationalValue();
                    if (apVal != null)
                    {
                        // Converts the APEX aperture value to an f-number as sqrt(2)^value. For
                        // example, 4/1 gives 2^2 = 4, shown as "4.0".
                        double fValue = Math.Pow(Math.Sqrt(2), (double)apVal.Numerator * 1d/ apVal.Denominator);
                        strRet = string.Format("{0:F1}", fValue);
                    }

                    break;
                case EXIFTagID.ExposureTime:
                    URational etVal = GetRationalValue();
                    if (etVal != null)
                    {
                        // Numerator and denominator are printed unreduced, so 10/1000 shows as
                        // "10/1000 s" rather than "1/100 s".
                        strRet = string.Format("{0}/{1} s", etVal.Numerator, etVal.Denominator);
                    }

                    break;
                case EXIFTagID.Flash:
                    // Only codes 0, 1, 5 and 7 get labels. Any other code, including those with
                    // further bits set, shows "???".
                    switch (GetUShortValue(ushort.MaxValue))
                    {
                        case 0:
                            strRet = "No Flash"; break;
                        case 1:
                            strRet = "Flash"; break;
                        case 5:
                            strRet = "Flash Fired, No Strobe Return"; break;
                        case 7:
                            strRet = "Flash With Strobe Return"; break;
                        default:
                            strRet = "???"; break;
                    }

                    break;
                case EXIFTagID.FocalLength:
                    URational flVal = GetRationalValue();
                    if (flVal != null)
                    {
                        // Uses the same N0 rounding as the resolution tags, so 507/10 gives 50.7,
                        // shown as "51 mm".
                        strRet = string.Format("{0:N0} mm", (double)flVal.Numerator / (double)flVal.Denominator);
                    }

                    break;
                case EXIFTagID.MeteringMode:
                    switch (GetUShortValue(ushort.MaxValue))
                    {
                        case 0:
                            strRet = "Unknown"; break;
                        case 1:
                            strRet = "Average"; break;
                        case 2:
                            strRet = "Center weighted average"; break;
                        case 3:
                            strRet = "Spot"; break;
                        case 4:
                            strRet = "Multi-spot"; break;
                        case 5:
                            strRet = "Multi-segment"; break;
                        case 6:
                            strRet = "Partial"; break;
                        case 255:
                            strRet = "Other"; break;
                        default:
                            strRet = "???"; break;

                    }

                    break;
                case EXIFTagID.LightSource:
                    switch (GetUShortValue(ushort.MaxValue))
                    {
                        case 0:
                            strRet = "Unknown"; break;
                        case 1:
                            strRet = "Daylight"; break;
                        case 2:
                            strRet = "Fluorescent"; break;
                        case 3:
                            strRet = "Tungsten"; break;
                        case 4:
                            strRet = "Flash"; break;
                        case 17:
                            strRet = "Standard light A"; break;
                        case 18:
                            strRet = "Standard light B"; break;
                        case 19:
                            strRet = "Standard light C"; break;
                        case 20:
                            strRet = "D55"; break;
                        case 21:
                            strRet = "D65"; break;
                        case 22:
                            strRet = "D75"; break;
                        case 255:
                            strRet = "Other"; break;
                        default:
                            strRet = "???"; break;
                    }

                    break;
                // These four ids are listed only to share the default branch and get no formatting
                // of their own.
                case EXIFTagID.BrightnessValue:
                case EXIFTagID.ExposureBiasValue:
                case EXIFTagID.MaxApertureValue:
                case EXIFTagID.SubjectDistance:
                default:
                    // Strings that parsed as a date show as short date plus long time; everything
                    // else uses the value's own text.
                    DateTime? dtTake = Value as DateTime?;
                    if (dtTake.HasValue)
                    {
                        // Passing dtTake twice fills both placeholders from the same value. The
                        // result follows the current culture's short date and long time patterns.
                        return string.Format("{0:d} {1:T}", dtTake, dtTake);
                    }
                    else
                    {
                        // A Rational or URational gives its own two-decimal text or "N/A". An
                        // Undefined value gives either text or the hex dump built in ParsedObject.
                        strRet = Value.ToString();
                    }

                    break;
            }

            return strRet;
        }

        /// <summary>
        /// Lets callers filter PropertyItem ids with the same test the constructor uses, so they
        /// can avoid its exception.
        /// </summary>
        public static bool IsKnownCode(int nID)
        {
            return Enum.IsDefined(typeof(EXIFTagID), nID);
        }
        #region Private Methods

        /// <summary>
        /// Returns an empty string when the data is too short for the declared type.
        /// </summary>
        private object ParsedObject()
        {
            // string.Empty is also the result for any type code not matched by a case below.
            object objRet = string.Empty;
            switch (m_ptEXIFType)
            {
                case EXIFType.String:
                    // Drops the last byte, taken to be the terminator. This needs m_nLen of at
                    // least 1.
                    objRet = Encoding.ASCII.GetString(m_abData, 0, m_nLen - 1);

                    // Expecting YYYY:MM:DD hh:mm:ss
                    object objDate = ParseDate((string)objRet);
                    if (objDate != null)
                    {
                        objRet = objDate;
                    }
                    break;
                case EXIFType.SignedByte:
                    if (m_abData.Length > 0)
                    {
                        // Read as a plain byte, exactly as in the UnsignedByte case, so the value
                        // carries no sign.
                        objRet = m_abData[0];
                    }
                    break;
                case EXIFType.SignedChar:
                    if (m_abData.Length > 1)
                    {
                        // SignedChar and UnsignedChar read two bytes as a 16-bit integer in the
                        // machine's byte order. For example, bytes 06 00 give 6 on little-endian
                        // hardware.
                        objRet = BitConverter.ToInt16(m_abData, 0);
                    }
                    break;
                case EXIFType.SignedInt:
                    if (m_abData.Length > 3)
                    {
                        objRet = BitConverter.ToInt32(m_abData, 0);
                    }
                    break;
                case EXIFType.SignedRational:
                    // Built without a length check here because the Rational constructor itself
                    // leaves zeros when fewer than 8 bytes are present. Only the first pair at
                    // offset 0 is read, even if the tag holds several.
                    objRet = new Rational(m_abData);
                    break;
                case EXIFType.UnsignedByte:
                    if (m_abData.Length > 0)
                    {
                        objRet = m_abData[0];
                    }
                    break;
                case EXIFType.UnsignedChar:
                    if (m_abData.Length > 1)
                    {
                        // This boxed ushort is the only form GetUShortValue accepts, so coded tags
                        // such as Orientation need this type code to get a label.
                        objRet = BitConverter.ToUInt16(m_abData, 0);
                    }
                    break;
                case EXIFType.UnsignedInt:
                    if (m_abData.Length > 3)
                    {
                        objRet = BitConverter.ToUInt32(m_abData, 0);
                    }
                    break;
                case EXIFType.UnsignedRational:
                    objRet = new URational(m_abData);
                    break;
                case EXIFType.Float:
                    if (m_abData.Length > 3)
                    {
                        objRet = BitConverter.ToSingle(m_abData, 0);
                    }
                    break;
                case EXIFType.Double:
                    if (m_abData.Length > 7)
                    {
                        objRet = BitConverter.ToDouble(m_abData, 0);
                    }
                    break;
                case EXIFType.Undefined:
                    objRet = ParseUndefined();
                    // ParseUndefined returns null when the bytes hold control or symbol
                    // characters. The fallback then formats m_nLen bytes as dash-separated hex
                    // such as "01-02-0A".
                    if (objRet == null)
                    {
                        objRet = BitConverter.ToString(m_abData, 0, m_nLen);
                    }
                    break;
            }

            return objRet;
        }

        /// <summary>
        /// Returns null, not an exception, when the text is short, not numeric or not a valid date.
        /// </summary>
        private object ParseDate(string strDateTime)
        {
            // Fields are read at fixed offsets, and the separator characters at offsets 4, 7, 10,
            // 13 and 16 are skipped without being checked. Characters after offset 18 are ignored.
            object objRet = null;

            // YYYY:MM:DD hh:mm:ss
            if (strDateTime.Length >= 19)
            {
                try
                {
                    int nYear = int.Parse(strDateTime.Substring(0, 4));
                    int nMonth = int.Parse(strDateTime.Substring(5, 2));
                    int nDay = int.Parse(strDateTime.Substring(8, 2));

                    int nHour = int.Parse(strDateTime.Substring(11, 2));
                    int nMinute = int.Parse(strDateTime.Substring(14, 2));
                    int nSecond = int.Parse(strDateTime.Substring(17, 2));

                    // new DateTime throws for out-of-range parts such as month 13. The catch turns
                    // that into null, as it does for int.Parse failures.
                    objRet = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond);
                }
                catch
                {
                }
            }

            return objRet;
        }

        /// <summary>
        /// First tries an 8-byte ASCII charset name prefix. If that fails, the bytes are read as
        /// text up to a zero byte. Any control or symbol character returns null, so the caller
        /// shows hex instead.
        /// </summary>
        private object ParseUndefined()
        {
            // Check for 8 bytes character set prefix
            if (m_nLen >= 8)
            {
                // Extract character set
                try
                {
                    // Trailing zero bytes are removed so that a name shorter than 8 characters,
                    // padded with zeros, can be looked up.
                    string strCharSet = Encoding.ASCII.GetString(m_abData, 0, 8).TrimEnd('\0');
                    // GetEncoding throws for names it does not know, and the catch then falls
                    // through to the byte-by-byte reading below.
                    Encoding encCharSet = Encoding.GetEncoding(strCharSet);

                    // On success, everything after the 8-byte prefix up to m_nLen is decoded with
                    // that encoding, without stopping at zero bytes.
                    return encCharSet.GetString(m_abData, 8, m_nLen - 8);
                }
                catch (Exception)
                {
                }
            }

            // Data shorter than 8 bytes comes straight here without trying a prefix.
            StringBuilder sbValue = new StringBuilder();

            for (int n = 0; n < m_nLen; ++n)
            {
                // Each byte is widened straight to a char, so bytes 0x80 to 0x9F count as control
                // characters and make the method return null.
                char chValue = (char)m_abData[n];

                if (chValue == (char)0)
                {
                    break;
                }

                if (char.IsControl(chValue) || 
                    char.IsSymbol(chValue) )
                {
                    return null;
                }

                sbValue.Append(chValue);
            }

            // With no bytes, or a zero first byte, this returns an empty string rather than null,
            // so no hex fallback happens.
            return sbValue.ToString();
        }

        private URational GetRationalValue()
        {
            // Returns null when the cached value is not a URational, which includes a signed
            // Rational. Callers treat null as leaving the text empty.
            return (Value as URational);
        }

        private ushort GetUShortValue(ushort usnDefault)
        {
            // Only a boxed ushort matches. A boxed byte, short or uint gives null and so the
            // default.
            ushort? nVal = (Value as ushort?);
            return (nVal ?? usnDefault);
        }
        #endregion

        #region Token EXIF Structures

        /// <summary>
        /// Signed Rational
        /// </summary>
        public class Rational
        {
            /// <summary>
            /// Data order is numerator then denominator, 4 bytes each. Fewer than 8 bytes leaves
            /// both zero.
            /// </summary>
            public int Denominator;		// 4
            public int Numerator;		// 4

            public Rational(byte[] data) : this(data, 0) { }
            public Rational(byte[] data, int ofs)
            {
                Denominator = 0;
                Numerator = 0;

                // The ofs + 8 bound lets a later pair be read by passing its offset; for example,
                // ofs 8 needs at least 16 bytes.
                if (data.Length >= ofs + 8)
                {
                    this.Numerator = BitConverter.ToInt32(data, ofs);
                    this.Denominator = BitConverter.ToInt32(data, ofs + 4);
                }
            }

            public override string ToString()
            {
                string strRet;
                // A zero denominator prints "N/A" instead of dividing.
                if (Denominator == 0)
                {
                    strRet = "N/A";
                }
                else
                {
                    // Multiplying by 1d makes the division floating-point, so -1/2 gives "-0.50"
                    // instead of integer 0.
                    double dValue = Numerator * 1d / Denominator;
                    strRet = string.Format("{0:F2}", dValue);
                }

                return strRet;
            }
        }

        /// <summary>
        /// Unsigned Rational
        /// </summary>
        public class URational
        {
            /// <summary>
            /// Same layout as Rational, but unsigned.
            /// </summary>
            public uint Denominator;		// 4
            public uint Numerator;		// 4

            public URational(byte[] data) : this(data, 0) { }
            public URational(byte[] data, int ofs)
            {
                Denominator = 0;
                Numerator = 0;

                if (data.Length >= ofs + 8)
                {
                    // Uses the same machine byte order as the other BitConverter reads in this
                    // class.
                    this.Numerator = BitConverter.ToUInt32(data, ofs);
                    this.Denominator = BitConverter.ToUInt32(data, ofs + 4);
                }
            }

            public override string ToString()
            {
                string strRet;
                if (Denominator == 0)
                {
                    strRet = "N/A";
                }
                else
                {
                    // Converting before dividing keeps the fraction, so 1/3 gives "0.33" instead
                    // of being truncated to 0.
                    double dValue = Numerator * 1d / Denominator;
                    strRet = string.Format("{0:F2}", dValue);
                }

                return strRet;
            }
        }
        #endregion
    }
}
