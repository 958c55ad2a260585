/*
 * Wraps NSSystem QoS calls: ApplyQos updates a socket's QoS through a caller-held handle and flow
 * id, which CloseQosHandle later releases.
 */
using nsoftware.Sys.Internal.Public;
namespace DevOpsConnector {
    sealed class QosHelper
    {
        public static void ApplyQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket peerSocket, ref nint qosHandle, short priority, ref int flowId, int trafficType)
        {
            // Both zero means no QoS is requested, so the handle and flow id stay untouched.
            if (!((priority == 0) && (trafficType == 0)))
            {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, (System.Net.EndPoint)null, ref qosHandle, priority, ref flowId, trafficType);
            }
        }
        public static void CloseQosHandle(ref nint qosHandle)
        {
            if (!(qosHandle == System.IntPtr.Zero))
            {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes repeat closes do nothing.
                qosHandle = System.IntPtr.Zero;
            }
        }
    }
}
