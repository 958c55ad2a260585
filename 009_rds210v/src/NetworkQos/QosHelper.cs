using System;
using System.Net.Sockets;
using nsoftware.Sys.Internal.Public;

namespace NetworkQos
{
	internal sealed class QosHelper
	{
		public static void UpdateQos(Socket socket, Socket peerSocket, ref IntPtr qosHandle, short priority, ref int flowId, int trafficClass)
		{
			// With priority and trafficClass both zero, the native call is skipped, so qosHandle
			// and flowId keep their incoming values.
			bool noQos = priority == 0 && trafficClass == 0;
			if (!noQos)
			{
				nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, peerSocket, null, ref qosHandle, priority, ref flowId, trafficClass);
			}
		}

		public static void CloseQosHandle(ref IntPtr qosHandle)
		{
			bool isClosed = !(qosHandle != IntPtr.Zero);
			if (!isClosed)
			{
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
				// Zeroing the caller's handle makes a second CloseQosHandle call do nothing
				// instead of closing the same handle twice.
				qosHandle = IntPtr.Zero;
			}
		}
	}
}
