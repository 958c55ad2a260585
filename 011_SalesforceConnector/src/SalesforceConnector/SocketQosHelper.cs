/*
 * Applies and releases QoS settings on a socket through a library helper; the caller holds the
 * handle and flow id, which are updated by reference.
 */
using System.Net.Sockets;
using ns = nsoftware.Sys.Internal.Public.NSSystem;

namespace SalesforceConnector
{
    internal sealed class SocketQosHelper
    {
        public static void UpdateQos(Socket socket, Socket remoteSocket, ref nint qosHandle, short trafficType, ref int flowId, int flags)
        {
            // Traffic type 0 with flags 0 skips the call, leaving qosHandle and flowId unchanged.
            bool qosDisabled = trafficType == 0 && flags == 0;
            if (!qosDisabled)
            {
                ns.UpdateQOS(socket, remoteSocket, null, ref qosHandle, trafficType, ref flowId, flags);
            }
        }

        public static void ReleaseQosHandle(ref nint qosHandle)
        {
            bool noHandle = !(qosHandle != System.IntPtr.Zero);
            if (!noHandle)
            {
				ns.QOSCloseHandle(qosHandle);
                // Zeroing the caller's handle makes a second release do nothing.
                qosHandle = System.IntPtr.Zero;
            }
        }
    }
}
