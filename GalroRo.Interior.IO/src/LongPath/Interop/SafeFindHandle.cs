/*
 * Owns a native find handle and closes it through FindClose when released; zero and minus one
 * count as invalid.
 */
using Microsoft.Win32.SafeHandles;

namespace GalroRo.Interior.IO.LongPath.Interop
{
    internal sealed class SafeFindHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        internal SafeFindHandle()
            : base(true)
        { }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.FindClose(handle);
        }
    }
}
