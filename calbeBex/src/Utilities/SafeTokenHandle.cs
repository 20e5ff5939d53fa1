using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace calbeBex.Utilities
{
    /// <summary>
    /// Represents a wrapper class for a token handle.
    /// </summary>
    public class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// Private, so instances come only from interop marshalling that fills in the handle.
        /// </summary>
        private SafeTokenHandle()
            : base(true)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override bool ReleaseHandle()
        {
            // Runs only for handles that are neither zero nor minus one.
            return NativeMethods.CloseHandle(handle);
        }
    }
}
