using System;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace calbeBex.Utilities
{
    /// <summary>
    /// Safe wrapper around a Process Handle
    /// </summary>
    public sealed class SafeProcessHandle : SafeHandle
    {
        /// <summary>
        /// Starts out holding zero, which counts as invalid, so nothing is released until a real
        /// handle is stored.
        /// </summary>
        public SafeProcessHandle()
            : base(IntPtr.Zero, true)
        {
        }

        /// <summary>
        /// Only zero is treated as invalid here, unlike SafeTokenHandle, which also rejects minus
        /// one.
        /// </summary>
        public override bool IsInvalid
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return handle == IntPtr.Zero; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override bool ReleaseHandle()
        {
            // Called by the runtime once, when the handle is valid and owned.
            return NativeMethods.CloseHandle(handle);
        }
    }
}
