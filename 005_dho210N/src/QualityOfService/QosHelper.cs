/*
 * Applies a traffic type and flags to a socket pair through NSSystem, and closes the shared QoS
 * handle, zeroing it by ref so a second close does nothing.
 */
using System;
using System.Data.Common;
using System.Security;
using System.Transactions;

using nsoftware.Sys.Internal.Public;

namespace QualityOfService
{
	internal sealed class QosHelper
	{
		public static void UpdateQos(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket otherSocket, ref nint qosHandle, short trafficType, ref int flowId, int flags)
		{
			bool nothingToSet = trafficType == 0 && flags == 0;
			// The native call is skipped only when traffic type and flags are both zero.
			if (!nothingToSet)
			{
				nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, otherSocket, null, ref qosHandle, trafficType, ref flowId, flags);
			}
		}

		public static void CloseQosHandle(ref nint qosHandle)
		{
			bool isClosed = !(qosHandle != (nint)0);
			if (!isClosed)
			{
				nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
				// Zeroing makes later calls treat the handle as closed.
				qosHandle = (nint)0;
			}
		}

	}
}
