using System;

namespace GalroRo.Interior.IO.FileTags
{
	/// <summary>
	/// Describes a file tag by its ID, data type and description.
	/// </summary>
	public class TagDescriptor
	{
        // Member data
        TagID       _tidTagID;
         TypeCode      _tcDataType;
        string      _strDescription;

        // Constructors
        public TagDescriptor(TagID tidTagID, TypeCode tcDataType, string strDescription)
        {
            _tidTagID       = tidTagID;
            _tcDataType     = tcDataType;
            _strDescription = strDescription;
        }

        // Value properties
        public TagID ID
        {
            get
            {
                return _tidTagID;
            }
        }

        public TypeCode DataType
        {
            get
            {
                return _tcDataType;
            }
        }

        public string Description
        {
            get
            {
                return _strDescription;
            }
        }
	}
}
