/*
 * Forwards QoS updates for a socket pair to NSSystem, skipping them when traffic type and flags
 * are both zero, and closes a QoS handle at most once.
 */
using System;
using nsoftware.Sys.Internal.Public;
using System.Net;
using System.Net.Sockets;

namespace Networking
{
    sealed class QosHelper
    {
        public static void UpdateQos(Socket socket, Socket peerSocket, ref IntPtr qosHandle, short trafficType, ref Int32 flowId, Int32 flags)
        { if (!(((trafficType == 0) && (flags == 0))))
            {
                NSSystem.UpdateQOS(socket, peerSocket, (EndPoint)null, ref qosHandle, trafficType, ref flowId, flags);
            }
        }

        public static void CloseQos(ref IntPtr qosHandle)
        {
            if (!(qosHandle == IntPtr.Zero))
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the handle makes a second CloseQos call do nothing.
                qosHandle = IntPtr.Zero;
            }
        }
    }

}
