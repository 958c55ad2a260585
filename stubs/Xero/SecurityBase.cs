// Stand-in for the outside SSPI wrapper nsoftware.Sys.Internal.Public.SecurityBase and its SecHandle.
// Replaces: the Windows SSPI credentials handle (AcquireCredentialsHandle/FreeCredentialsHandle) that
// 013's CredentialHandle holds and frees. Here a handle is a managed record that is marked freed.
using System;

namespace nsoftware.Sys.Internal.Public
{
    internal sealed class SecHandle
    {
        public IntPtr dwLower;
        public IntPtr dwUpper;
        public bool Freed;
    }

    internal static class SecurityBase
    {
        public static void FreeCredentialsHandle(SecHandle handle)
        {
            if (handle == null)
                throw new ArgumentNullException("handle");
            handle.Freed = true;
        }
    }
}
