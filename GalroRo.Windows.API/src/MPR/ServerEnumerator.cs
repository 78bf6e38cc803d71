/*
 * Walks the network browse tree through the mpr enumeration calls and yields names lazily, each
 * GetEnumerator starting a fresh walk from the stored root, or from the top of the network when
 * the root is null or empty. Enumerate descends through containers until it meets entries of the
 * wanted display type, yields each, then lists that entry's direct children one level down and
 * stops. Every level holds its own native buffer and enumeration handle until its loop ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GalroRo.Windows.API.MPR
{
    public enum ResourceScope : uint { RESOURCE_CONNECTED = 1, RESOURCE_GLOBALNET = 2, RESOURCE_REMEMBERED = 3 }
    public enum ResourceType : uint { RESOURCETYPE_ANY = 0, RESOURCETYPE_DISK = 1, RESOURCETYPE_PRINT = 2 }
    [Flags]
    public enum ResourceUsage : uint { RESOURCEUSAGE_CONNECTABLE = 1, RESOURCEUSAGE_CONTAINER = 2, RESOURCEUSAGE_ATTACHED = 0x10, ENUM_ALL = 0x13 }
    public enum ResourceDisplayType : uint
    {
        /// <summary>
        /// No explicit values: GENERIC is 0 and each next name counts up by one, so NDSCONTAINER is
        /// 11.
        /// </summary>
        RESOURCEDISPLAYTYPE_GENERIC, RESOURCEDISPLAYTYPE_DOMAIN, RESOURCEDISPLAYTYPE_SERVER, RESOURCEDISPLAYTYPE_SHARE,
        RESOURCEDISPLAYTYPE_FILE, RESOURCEDISPLAYTYPE_GROUP, RESOURCEDISPLAYTYPE_NETWORK, RESOURCEDISPLAYTYPE_ROOT,
        RESOURCEDISPLAYTYPE_SHAREADMIN, RESOURCEDISPLAYTYPE_DIRECTORY, RESOURCEDISPLAYTYPE_TREE, RESOURCEDISPLAYTYPE_NDSCONTAINER
    }

    /// <summary>
    /// Enumerates the network resources (WNetOpenEnum) of one display type below a root, each
    /// followed by its direct children: servers and shares come as "\\server[\share]", other
    /// resources as "name|RESOURCEDISPLAYTYPE_x".
    /// </summary>
    public class ServerEnumerator : IEnumerable<string>
    {
        private const int NO_ERROR = 0;
        /// <summary>
        /// Bytes of native buffer each level allocates for one batch of entries.
        /// </summary>
        private const int BUFFER_SIZE = 16384;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public ResourceScope dwScope;
            public ResourceType dwType;
            public ResourceDisplayType dwDisplayType;
            public ResourceUsage dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode, EntryPoint = "WNetOpenEnumW")]
        private static extern int WNetOpenEnum(ResourceScope dwScope, ResourceType dwType, ResourceUsage dwUsage, NETRESOURCE lpNetResource, out IntPtr lphEnum);
        [DllImport("mpr.dll", CharSet = CharSet.Unicode, EntryPoint = "WNetEnumResourceW")]
        private static extern int WNetEnumResource(IntPtr hEnum, ref int lpcCount, IntPtr lpBuffer, ref int lpBufferSize);
        [DllImport("mpr.dll")]
        private static extern int WNetCloseEnum(IntPtr hEnum);

        private ResourceScope m_rsScope;
        private ResourceType m_rtType;
        private ResourceUsage m_ruUsage;
        private ResourceDisplayType m_rdtDisplay;
        private string m_strRoot;

        public ServerEnumerator(ResourceScope rsScope, ResourceType rtType, ResourceUsage ruUsage, ResourceDisplayType rdtDisplay, string strRoot)
        {
            m_rsScope = rsScope;
            m_rtType = rtType;
            m_ruUsage = ruUsage;
            m_rdtDisplay = rdtDisplay;
            m_strRoot = strRoot;
        }

        public IEnumerator<string> GetEnumerator()
        {
            NETRESOURCE nrRoot = null;

            if (!string.IsNullOrEmpty(m_strRoot))
            {
                nrRoot = new NETRESOURCE();
                nrRoot.lpRemoteName = m_strRoot;
                // Marked as a container so that the enumeration opens below this remote name.
                nrRoot.dwUsage = ResourceUsage.RESOURCEUSAGE_CONTAINER;
            }
            return Enumerate(nrRoot, 0).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// Depth 0 walks down to the wanted display type; depth 1 lists a wanted resource's children.
        /// </summary>
        private IEnumerable<string> Enumerate(NETRESOURCE nrParent, int intDepth)
        {
            IntPtr hEnum;

            // Nothing runs until the first MoveNext; a failed open yields an empty sequence
            // instead of throwing.
            if (WNetOpenEnum(m_rsScope, m_rtType, m_ruUsage, nrParent, out hEnum) != NO_ERROR) yield break;

            IntPtr ipBuffer = Marshal.AllocHGlobal(BUFFER_SIZE);
            try
            {
                // A count of -1 asks for as many entries as fit in the buffer.
                int intCount = -1, intSize = BUFFER_SIZE;

                while (WNetEnumResource(hEnum, ref intCount, ipBuffer, ref intSize) == NO_ERROR)
                {
                    for (int i = 0; i < intCount; i++)
                    {
                        NETRESOURCE nrEntry = new NETRESOURCE();
                        // The structures lie back to back from the start of the buffer; with
                        // 64-bit pointers one is 48 bytes, so entry 2 starts at offset 96.
                        Marshal.PtrToStructure(new IntPtr(ipBuffer.ToInt64() + i * Marshal.SizeOf(typeof(NETRESOURCE))), nrEntry);
                        // At depth 1 every child is yielded whatever its type.
                        bool bWanted = intDepth > 0 || nrEntry.dwDisplayType == m_rdtDisplay;
                        bool bContainer = (nrEntry.dwUsage & ResourceUsage.RESOURCEUSAGE_CONTAINER) != 0;

                        if (bWanted) yield return Format(nrEntry);
                        // A wanted container's children are listed one level down only; an
                        // unwanted container is searched further for the wanted type.
                        if (bContainer && intDepth == 0)
                            foreach (string strChild in Enumerate(nrEntry, bWanted ? 1 : 0)) yield return strChild;
                    }
                    // The call rewrote count and size, so both are restored before the next batch;
                    // any result other than NO_ERROR, the end of entries included, ends the loop.
                    intCount = -1;
                    intSize = BUFFER_SIZE;
                }
            }
            finally
            {
                // Runs when the loop ends or when a consumer disposes the enumerator early, as
                // foreach does.
                Marshal.FreeHGlobal(ipBuffer);
                WNetCloseEnum(hEnum);
            }
        }

        private static string Format(NETRESOURCE nrEntry)
        {
            // Entries without a remote name fall back to the provider name.
            string strName = nrEntry.lpRemoteName ?? nrEntry.lpProvider;

            if (nrEntry.dwDisplayType == ResourceDisplayType.RESOURCEDISPLAYTYPE_SERVER || nrEntry.dwDisplayType == ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE) return strName;
            // An undefined display type prints as its number after the bar.
            return strName + "|" + nrEntry.dwDisplayType;
        }
    }
}
