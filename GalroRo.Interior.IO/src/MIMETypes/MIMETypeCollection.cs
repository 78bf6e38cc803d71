/*
 * Keeps a sorted list of MIME types without duplicates and resolves file names to types through
 * the Windows registry, caching each lookup by extension. Types come from MIMEType objects, from a
 * ';'-separated string or from registry hits, and every one goes through _InsertEntry. ToString
 * writes the list back as 'main/sub' pairs joined by '; '.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.Win32;

namespace GalroRo.Interior.IO.MIMETypes
{
	/// <summary>
	/// Collection of MIMETypes, use as a central registration point for common MIMETypes
	/// </summary>
	public class MIMETypeCollection
	{
        // Data members
        private List<MIMEType>                  _lstTypes = new List<MIMEType>();
        private Dictionary<string, MIMEType>    _dictFileMap = new Dictionary<string,MIMEType>();

		public MIMETypeCollection()
		{
		}

        public MIMETypeCollection(string strCompiledNew)
        {
            Add(strCompiledNew);
        }

        public void Add(MIMEType mtNew)
        {
            _InsertEntry(mtNew);
        }

        public void Add(string strCompiledTypes)
        {
            // Pieces go to MIMEType untrimmed; 'a/b;c/d' yields two entries.
            string[] astrNewTypes = strCompiledTypes.Split(';');

            foreach (string strMIMEType in astrNewTypes)
            {
                _InsertEntry(new MIMEType(strMIMEType));
            }
        }

        public MIMEType FromFileName(string strFileName)
        {
            // Path.GetExtension keeps the leading dot, as in '.txt', matching the key names used
            // under ClassesRoot.
            string strExtention = Path.GetExtension(strFileName);

            return _GetExtentionMIMEType(strExtention);
        }

        public override string ToString()
        {
            StringBuilder   sbMIMETypes = new StringBuilder();
            int             nItem = 0;

            foreach (MIMEType mimeType in _lstTypes)
            {
                if (nItem > 0)
                {
                    sbMIMETypes.Append("; ");
                }

                sbMIMETypes.Append(mimeType.MainType);
                sbMIMETypes.Append('/');
                sbMIMETypes.Append(mimeType.SubType);

                nItem++;
            }

            return sbMIMETypes.ToString();
        }

        private void _InsertEntry(MIMEType mtNew)
        {
            // BinarySearch needs a sorted list, which inserting at ~nFound preserves; a type that
            // compares equal to an existing one is skipped.
            int nFound = _lstTypes.BinarySearch(mtNew);

            if (nFound < 0)
            {
                _lstTypes.Insert(~nFound, mtNew);
            }
        }

        private MIMEType _GetExtentionMIMEType(string strExtention)
        {
            MIMEType mtFound;
            
            // Misses are cached too, as MIMEType.Empty, so the registry is read at most once per
            // extension string. The dictionary compares keys case-sensitively, so '.TXT' and
            // '.txt' are cached separately.
            if (!_dictFileMap.TryGetValue(strExtention, out mtFound))
            {
                RegistryKey extensionKey = Registry.ClassesRoot.OpenSubKey(strExtention);
                if (extensionKey != null)
                {
                    string strContentType = (string)extensionKey.GetValue("Content Type");
                    if (strContentType != null)
                    {
                        mtFound = new MIMEType(strContentType);
                        _InsertEntry(mtFound);
                        _dictFileMap.Add(strExtention, mtFound);
                    }
                }

                if (mtFound == null)
                {
                    mtFound = MIMEType.Empty;
                    _dictFileMap.Add(strExtention, mtFound);
                }
            }

            return mtFound;
        }
	}
}
