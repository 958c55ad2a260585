/*
 * Wraps native QoS calls for socket traffic: UpdateQos forwards priority and rate settings,
 * passing qosHandle and flowId by reference, and CloseQosHandle releases a nonzero handle and
 * clears it.
 */
#pragma warning disable 1587

using System;
using System.Net.Sockets;

#pragma warning disable 1591
namespace dcp210L
{
    internal sealed class QosSocketHelper
    {

        #region QoS Socket Functions

        public static void UpdateQos
                                                        (Socket socket,
                                                        Socket peerSocket,
                                                        ref nint qosHandle,
                                                        short priority,
                                                        ref int flowId,
                                                        int rate)
        {
            // When both priority and rate are zero, no native call is made, so qosHandle and
            // flowId keep their incoming values.
            if ((priority != 0) || (rate != 0))
            {
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, null, ref qosHandle, priority, ref flowId, rate);
            }
        }

        public static
        void CloseQosHandle(ref nint qosHandle)
        {
            if (qosHandle != System.IntPtr.Zero)
            {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
                // Resetting to zero makes a second close call do nothing.
                qosHandle = System.IntPtr.Zero;
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
