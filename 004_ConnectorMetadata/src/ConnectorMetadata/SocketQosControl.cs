/*
 * Forwards a socket's QoS traffic type and flags to NetSys.UpdateQOS only when either is nonzero,
 * and closes a QoS handle once, zeroing the caller's reference.
 */
using System;
using System.Net.Sockets;
using NetSys = nsoftware.Sys.Internal.Public.NSSystem;

namespace ConnectorMetadata
{
	internal sealed class SocketQosControl
	{
		public static void SetSocketQos(Socket socket, Socket otherSocket, ref IntPtr qosHandle, short trafficType, ref int flowId, int flags)
		{
			if (trafficType != 0 || flags != 0) NetSys.UpdateQOS(socket, otherSocket, null, ref qosHandle, trafficType, ref flowId, flags);
		}

		public static void ReleaseQosHandle(ref IntPtr qosHandle)
		{
			if (qosHandle != IntPtr.Zero)
			{
				NetSys.QOSCloseHandle(qosHandle);
				// Clearing the reference makes later calls skip the close.
				qosHandle = IntPtr.Zero;
			}
		}
	}
}
