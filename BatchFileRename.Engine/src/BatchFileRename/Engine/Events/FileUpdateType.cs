using System.Linq;

namespace BatchFileRename.Engine.Events
{
    /// <summary>
    /// Possible file update types.
    /// </summary>
    public enum FileUpdateType
    {
        /// <summary>Loading file from directory.</summary>
        PhysicalLoad,
        /// <summary>Reloading info from file.</summary>
        PhysicalRefresh,
        /// <summary>Deleting file from directory.</summary>
        PhysicalDelete,
        /// <summary>Rule changes might affect all files' destinations.</summary>
        RuleChange
    }
}
