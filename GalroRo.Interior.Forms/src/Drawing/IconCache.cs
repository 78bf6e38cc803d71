using GalroRo.Windows.API;
using GalroRo.Windows.API.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;

namespace GalroRo.Interior.Forms.Drawing
{
    /// <summary>
    /// File icons are shared by reference count per key; system icons stay cached until Clear.
    /// </summary>
    public class IconCache
    {
        //Provides a cache for all specific and system icons.
        private bool m_bLarge = false; //Indicates if the cache is going to contain large or small icons.
        private Dictionary<Shell.SystemIcons, Icon> m_dictSysIcons = new Dictionary<Shell.SystemIcons, Icon>(); //Stores the system icon cache.
        private IconEntryCollection m_iecFileIcons = new IconEntryCollection(); //Stores the icon entry collection
        /// <summary>
        /// When true, executables and similar files get an icon per full path, since each can carry
        /// its own icon; other files share one icon per extension.
        /// </summary>
        private bool m_bFilesLocal = true;

        /// <summary>
        /// Constructs an IconCache object which can store large or small icons.
        /// </summary>
        /// <param name="bLarge"></param>
        public IconCache(bool bLarge)
        {
            m_bLarge = bLarge; //Set the size of icons 
        }

        /// <summary>
        /// Gets or sets a value inidicating if the IconCache is holding small or large icons
        /// </summary>
        public bool LargeIcons { get { return m_bLarge; } set { m_bLarge = value; } }
        /// <summary>
        /// Gets or sets a value indicating if executable files are local, so that their own icons are cached per file.
        /// </summary>
        public bool FilesLocal { get { return m_bFilesLocal; } set { m_bFilesLocal = value; } }




        /// <summary>
        /// Opens or retrieves a system closed folder icon handle.
        /// </summary>
        /// <returns>Returns the closed folder icon's handle.</returns>
        public IIconReference OpenSystemIcon_FolderClosed()
        {
            // Each call returns a new handle, but disposing it never frees the cached system icon.
            Icon icoTest = FindSystemIcon(Shell.SystemIcons.FolderClosed); //Try to find the icon.
            if (icoTest != null) return new IconHandleSystem(icoTest); else return null;
        }
        /// <summary>
        /// Opens or retrieves the system open folder icon handle.
        /// </summary>
        /// <returns>Returns the open folder icon's handle.</returns>
        public IIconReference OpenSystemIcon_FolderOpen()
        {
            Icon icoTest = FindSystemIcon(Shell.SystemIcons.FolderOpen); //Try to find the icon.
            if (icoTest != null) return new IconHandleSystem(icoTest); else return null;
        }
        /// <summary>
        /// Opens the strFileName icon, retrieving it from the cache.
        /// </summary>
        /// <param name="strFileName">The file name to open.</param>
        /// <returns>Returns the IconHandle</returns>
        public IIconReference OpenFileIcon(string strFileName)
        {
            IconEntry ieTest = FindAddIconEntry(strFileName); //Try to retrieve the icon or add it to the cache.
            if (ieTest != null) return new IconHandleFile(ieTest); else return null;
        }
        /// <summary>
        /// Clears all the icons in the cache.
        /// </summary>
        public void Clear()
        {
            // A copy is iterated because disposing an entry removes it from the collection.
            foreach (IconEntry ieIcon in new List<IconEntry>(m_iecFileIcons)) ieIcon.Dispose(); //Clean out the icon entries.
            m_iecFileIcons.Clear(); //Clear out the collection.
            foreach (KeyValuePair<Shell.SystemIcons, Icon> icoSys in m_dictSysIcons) if (icoSys.Value != null) icoSys.Value.Dispose();
            m_dictSysIcons.Clear();
        }



        /// <summary>
        /// Attempts to find or add a specified system icon.
        /// </summary>
        /// <param name="siCode">The system icon code.</param>
        /// <returns>Returns the requested icon or <code>null</code>.</returns>
        private Icon FindSystemIcon(Shell.SystemIcons siCode)
        {
            Icon iconTest = null; //Test icon object.

            if (!m_dictSysIcons.TryGetValue(siCode, out iconTest))
            //If icon was not found, create and add it.
            {
                // A null result is cached too, so a failed lookup is not retried until Clear.
                iconTest = Shell.GetSystemIcon(siCode, m_bLarge); //Get the icon.
                m_dictSysIcons.Add(siCode, iconTest); //Add the  icon.
            }
            return iconTest; //Return the icon.
        }
        /// <summary>
        /// Attempts to find an Icon Entry for a file name specified or adds the icon.
        /// </summary>
        /// <param name="strFileName">The file name, full path, to query.</param>
        /// <returns>Returns the icon entry or <code>null</code>.</returns>
        private IconEntry FindAddIconEntry(string strFileName)
        {
            IconEntry ieRet = null; //Initialize to null.
            // Lower-casing makes ".EXE" and ".exe" share a key; a path without an extension gets
            // the empty extension as its key.
            string strExt = Path.GetExtension(strFileName).ToLower(); //Get the extension.
            string strDataCheck;

            if (m_bFilesLocal && (strExt == ".exe" || strExt == ".scr" || strExt == ".msc"))
            { strDataCheck = strFileName; }
            else
            { strDataCheck = strExt; }

            if (!m_iecFileIcons.TryGetValue(strDataCheck, out ieRet))
            //Find a file entry object which stores the requested icon, if none found.
            {
                // Throws FileLoadException when no icon can be found, so callers never receive
                // null from this path.
                ieRet = new IconEntry(this, strDataCheck, m_bLarge); //Creates a new IconEntry object.
                m_iecFileIcons.Add(ieRet); //Add the file entry object to the collection of cached icons.
            }
            return ieRet;
        }



        /// <summary>
        /// Removes an icon entry from the cache.
        /// </summary>
        /// <param name="ieRemove">The IconEntry to remove.</param>
        private void RemoveIconEntry(IconEntry ieRemove) { m_iecFileIcons.Remove(ieRemove); }


        /// <summary>
        /// This class represents a reference to a system icon.
        /// </summary>
        public class IconHandleSystem : IIconReference
        {
            private System.Drawing.Icon m_iconImage = null;

            internal IconHandleSystem(Icon iconImage) { m_iconImage = iconImage; }

            #region IIconReference Members

            public void Dispose() { _Dispose(); GC.SuppressFinalize(this); }

            private void _Dispose() { m_iconImage = null; }

            ~IconHandleSystem() { _Dispose(); }

            #endregion

            #region IIconReference Members

            public Icon Image
            {
                get
                {
                    if (m_iconImage == null) throw new ObjectDisposedException("This icon has been disposed.");
                    return m_iconImage;
                }
            }

            #endregion
        }
        /// <summary>
        /// This class represents a reference to a specific icon, which may be referenced multiple times in the cache.
        /// </summary>
        public class IconHandleFile : IIconReference
        {
            private IconEntry m_ieIcon = null;

            /// <summary>
            /// Each handle adds one reference; disposing the handle or finalising it releases it
            /// exactly once, since the field is cleared afterwards.
            /// </summary>
            internal IconHandleFile(IconEntry ieIcon) { m_ieIcon = ieIcon; m_ieIcon._IncInstanceCount(); }

            #region IIconReference Members

            public void Dispose() { _Dispose(); GC.SuppressFinalize(this); }

            private void _Dispose()
            {
                if (m_ieIcon != null) { m_ieIcon._DecInstanceCount(); }
                m_ieIcon = null;
            }
            ~IconHandleFile() { _Dispose(); }

            #endregion

            #region IIconReference Members

            public Icon Image
            {
                get
                {
                    if (m_ieIcon == null) throw new ObjectDisposedException("This icon has been disposed.");
                    return m_ieIcon.Image;
                }
            }

            #endregion
        }

        /// <summary>
        /// Looks icons up by name; Dictionary stays null until the first item is added, so
        /// TryGetValue guards for that.
        /// </summary>
        internal class IconEntryCollection : KeyedCollection<string, IconEntry>
        {
            public bool TryGetValue(string strName, out IconEntry ieOut)
            {
                if (Dictionary != null) { return Dictionary.TryGetValue(strName, out ieOut); }
                else { ieOut = null; return false; }
            }
            protected override string GetKeyForItem(IconEntry item) { return item.Name; }
        }
        internal class IconEntry
        {
            private IconCache m_icParent;
            private string m_strName;
            private Icon m_iconImage;
            private int m_intInstCount;

            internal IconEntry(IconCache icParent, string strName, bool bLarge)
            {
                Icon icoReturn = Shell.GetFileIcon(strName, bLarge); //Get the strName's associated icon.
                if (icoReturn != null)
                //If the icon exists, create a new icon from the return and then destroy the return icon.
                {
                    m_icParent = icParent;
                    m_strName = strName;
                    // The shell icon is cloned and its own handle destroyed so the cache owns a
                    // managed copy and the native handle is not leaked.
                    m_iconImage = (Icon)icoReturn.Clone();
                    m_intInstCount = 0;
                    User32.DestroyIcon(icoReturn.Handle);
                }
                else { throw new FileLoadException("Could not load an icon for '" + strName + "'"); }
            }

            internal void Dispose() { _Dispose(); GC.SuppressFinalize(this); }

            private void _Dispose()
            {
                if (m_iconImage != null)
                {
                    if (m_icParent != null) { m_icParent.RemoveIconEntry(this); }
                    m_icParent = null;
                    m_intInstCount = 0;
                    m_iconImage.Dispose();
                }
                m_iconImage = null;
            }

            ~IconEntry() { _Dispose(); }

            public string Name { get { return m_strName; } }
            public Icon Image { get { return m_iconImage; } }

            internal void _IncInstanceCount() { m_intInstCount++; }
            internal void _DecInstanceCount()
            {
                m_intInstCount--;
                // The last released handle disposes the entry, which also removes it from the
                // owning cache, so the next request reloads the icon.
                if (m_intInstCount <= 0) { Dispose(); }
            }
        }
        public interface IIconReference : IDisposable
        {
            Icon Image { get; }
        }
    }
}
