/*
 * Identifies a file tag by a category and a number, ordering and testing equality by category
 * first and number second. It reads and writes both parts as child XML elements.
 */
using GalroRo.Interior.IO.Common;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace GalroRo.Interior.IO.FileTags {

    public class TagID : IXmlSerializable {

        private FileDisposition _fdCategory;
        private int _intID;

        /// <summary>
        /// Leaves the category at its enum default and the number at zero until ReadXml sets them.
        /// </summary>
        private TagID() {
        }

        public TagID(FileDisposition tcCategory, int intID) {
            _fdCategory = tcCategory;
            _intID = intID;
        }

        public FileDisposition Category {
            get { return _fdCategory; }
        }

        public int ID {
            get { return _intID; }
        }

        /// <summary>
        /// Subtracting the enums gives the difference of their underlying values, so categories
        /// order by value before IDs are compared. Anything that is not a TagID, null included,
        /// compares as -1, which Equals treats as unequal.
        /// </summary>
        public int CompareTo(object obj) {
            TagID id = obj as TagID;
            if (id != null) {
                int nCompare = _fdCategory - id.Category;
                if (nCompare == 0) {
                    nCompare = Comparer.Default.Compare(_intID, id.ID);
                }
                return nCompare;
            }
            return -1;
        }

        public override bool Equals(object obj) {
            return (CompareTo(obj) == 0);
        }

        /// <summary>
        /// Equal identifiers share both parts, so their XOR hashes match, as Equals requires.
        /// </summary>
        public override int GetHashCode() {
            return _fdCategory.GetHashCode() ^ _intID.GetHashCode();
        }

        XmlSchema IXmlSerializable.GetSchema() {
            return null;
        }

        /// <summary>
        /// Consumes everything up to and including the end tag of the element it started on. Text
        /// is assigned by the name of the most recent start element: Category parses as an enum
        /// name ignoring case, and ID as an integer.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader) {
            string strReadUntilTag = reader.Name;
            string strCurrentTag = string.Empty;
            while (reader.Read()) {
                switch (reader.NodeType) {
                    case XmlNodeType.Element:
                        strCurrentTag = reader.Name;
                        continue;
                    case XmlNodeType.Text:
                        switch (strCurrentTag) {
                            case "Category":
                                _fdCategory = (FileDisposition)System.Enum.Parse(typeof(FileDisposition), reader.Value, true);
                                continue;
                            case "ID":
                                _intID = int.Parse(reader.Value);
                                continue;
                        }
                        continue;
                    case XmlNodeType.EndElement:
                        if (reader.Name == strReadUntilTag) {
                            reader.Read();
                            return;
                        }
                        continue;
                }
            }
        }

        /// <summary>
        /// Writes only the two child elements, because the wrapping element belongs to the
        /// serializer.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer) {
            writer.WriteStartElement("Category");
            writer.WriteString(_fdCategory.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ID");
            writer.WriteValue(_intID);
            writer.WriteEndElement();
        }
    }
}
