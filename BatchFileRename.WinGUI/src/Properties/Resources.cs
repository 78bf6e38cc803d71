/*
 * Typed access to the images embedded from Resources.resx. One ResourceManager is made on first
 * use and kept; each property looks up its image by a fixed key and casts the result to Bitmap.
 * The key is the exact text in the property, so renaming a property alone does not rename its
 * image.
 */
using System.Drawing;
using System.Resources;

namespace BatchFileRename.WinGUI.Properties
{
    /// <summary>
    /// The program's images (Resources.resx), one property each.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager s_rmResources;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Made only on the first lookup and reused for every later one.
                if (s_rmResources == null)
                {
                    // The name must match the embedded resource's full name; a mismatch throws
                    // MissingManifestResourceException at the first lookup, not here.
                    s_rmResources = new ResourceManager("BatchFileRename.WinGUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return s_rmResources;
            }
        }

        internal static Bitmap About
        {
            // GetObject returns null for an unknown key, which casts to null; an entry that is not
            // a Bitmap throws InvalidCastException.
            get { return (Bitmap)ResourceManager.GetObject("About"); }
        }

        internal static Bitmap ArrangeSideBySideHS
        {
            get { return (Bitmap)ResourceManager.GetObject("ArrangeSideBySideHS"); }
        }

        internal static Bitmap Book_StackOfReportsHS
        {
            get { return (Bitmap)ResourceManager.GetObject("Book_StackOfReportsHS"); }
        }

        internal static Bitmap ConflictHS
        {
            get { return (Bitmap)ResourceManager.GetObject("ConflictHS"); }
        }

        internal static Bitmap CopyHS
        {
            get { return (Bitmap)ResourceManager.GetObject("CopyHS"); }
        }

        internal static Bitmap DeleteHS
        {
            get { return (Bitmap)ResourceManager.GetObject("DeleteHS"); }
        }

        internal static Bitmap FormRunHS
        {
            get { return (Bitmap)ResourceManager.GetObject("FormRunHS"); }
        }

        internal static Bitmap List_BulletsHS1
        {
            // The key includes the trailing 1 as it stands in the resources.
            get { return (Bitmap)ResourceManager.GetObject("List_BulletsHS1"); }
        }

        internal static Bitmap MoveDownHS
        {
            get { return (Bitmap)ResourceManager.GetObject("MoveDownHS"); }
        }

        internal static Bitmap MoveNextHS
        {
            get { return (Bitmap)ResourceManager.GetObject("MoveNextHS"); }
        }

        internal static Bitmap MoveUpHS
        {
            get { return (Bitmap)ResourceManager.GetObject("MoveUpHS"); }
        }

        internal static Bitmap NewDocumentHS
        {
            get { return (Bitmap)ResourceManager.GetObject("NewDocumentHS"); }
        }

        internal static Bitmap NewReport
        {
            get { return (Bitmap)ResourceManager.GetObject("NewReport"); }
        }

        internal static Bitmap OpenFile
        {
            get { return (Bitmap)ResourceManager.GetObject("OpenFile"); }
        }

        internal static Bitmap OpenSelectedItemHS
        {
            get { return (Bitmap)ResourceManager.GetObject("OpenSelectedItemHS"); }
        }

        /// <summary>
        /// Lookups are case-sensitive, so "openHS" and "saveHS" must keep their lower-case first
        /// letter.
        /// </summary>
        internal static Bitmap openHS
        {
            get { return (Bitmap)ResourceManager.GetObject("openHS"); }
        }

        internal static Bitmap PasteHS
        {
            get { return (Bitmap)ResourceManager.GetObject("PasteHS"); }
        }

        internal static Bitmap PayPal
        {
            get { return (Bitmap)ResourceManager.GetObject("PayPal"); }
        }

        internal static Bitmap recycle_bin_empty
        {
            get { return (Bitmap)ResourceManager.GetObject("recycle_bin_empty"); }
        }

        internal static Bitmap RefreshDocViewHS
        {
            get { return (Bitmap)ResourceManager.GetObject("RefreshDocViewHS"); }
        }

        internal static Bitmap RenameFolderHS
        {
            get { return (Bitmap)ResourceManager.GetObject("RenameFolderHS"); }
        }

        internal static Bitmap saveHS
        {
            get { return (Bitmap)ResourceManager.GetObject("saveHS"); }
        }

        internal static Bitmap SychronizeListHS
        {
            // The key is spelled exactly as the property; correcting one without the other makes
            // the lookup return null.
            get { return (Bitmap)ResourceManager.GetObject("SychronizeListHS"); }
        }

        internal static Bitmap TaskHS
        {
            get { return (Bitmap)ResourceManager.GetObject("TaskHS"); }
        }
    }
}
