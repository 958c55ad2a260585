/*
 * Applies QoS settings to a socket pair through NSSystem and later closes the QoS handle; the
 * handle and flow id pass by ref, so the caller keeps them between the two calls.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.Net;
using System.Net.Sockets;

namespace SharePointDataProvider
{
    internal sealed class QosSocketController
    {
        public static void ApplyQos(Socket socket, Socket hostSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int qosValue)
        {
            // Both zero means no QoS is requested, so qosHandle and flowId stay unchanged.
            if (trafficType != 0 || qosValue != 0)
            {
                NSSystem.UpdateQOS(socket, hostSocket, (EndPoint)null, ref qosHandle, trafficType, ref flowId, qosValue);
            }
        }

        public static void ReleaseQosHandle(ref IntPtr qosHandle)
        {
            if (qosHandle != IntPtr.Zero)
            {
                NSSystem.QOSCloseHandle(qosHandle);
                // Zeroing the caller's handle makes a repeated release a no-op.
                qosHandle = IntPtr.Zero;
            }
        }
    }
}
