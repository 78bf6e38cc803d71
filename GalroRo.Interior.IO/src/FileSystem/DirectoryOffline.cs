/*
 * Device implementation whose construction, serialization and data all come from the base class;
 * it adds no state of its own and writes nothing beyond what Device writes. Its capability test
 * and its physical-change overrides are the only members it supplies.
 */
using System;
using System.Runtime.Serialization;

namespace GalroRo.Interior.IO.FileSystem
{
    /// <summary>
    /// Directory offline object. Provides an access point into none-WIN32 file systems
    /// </summary>
    [Serializable]
    public class DirectoryOffline : Device, ISerializable
    {
        #region Constructors
        // Provides standard construction
        public DirectoryOffline()
            : base()
        { }
        #endregion

        #region ISerializable
        /// <summary>
        /// Lets the runtime rebuild the object from serialized data; all restoring is left to
        /// Device.
        /// </summary>
        protected DirectoryOffline(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Serialization construction
        }

        // ISerializable Methods
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Call the base method
            base.GetObjectData(info, context);
        }
        #endregion

        #region Device implementation

        /// <summary>
        /// Reports support when dcTest shares any bit with the mask 0x3F. For example, a value of
        /// 0x40 alone returns false and 0x41 returns true.
        /// </summary>
        public override bool DeviceTestCaps(Device.DeviceCaps dcTest)
        {
            return (((int)dcTest & 0x3F) == 0x00) ? false : true;
        }

        #region Device overrides
        protected override void OnPhysicalRefresh(Directory dirRefresh)
        {
            
        }

        protected override void OnPhysicalAdd(Directory dirParent, File fileAdd)
        {
            
        }

        protected override void OnPhysicalCreateDirectory(Directory dirParent, string strName)
        {
            
        }

        protected override void OnPhysicalRename(File fileRename, string strNewName)
        {
            
        }

        protected override void OnPhysicalUpdate(File fileUpdate)
        {
            
        }

        protected override void OnPhysicalMove(File fileMove, Directory dirDest)
        {
            
        }

        protected override void OnPhysicalDelete(File fileDelete)
        {
            
        }
        #endregion

        #endregion
    }
}
