/*
 * Passes QoS updates for a socket pair to the native layer, skipping the call when flowID and rt
 * are both zero, and releases the QoS handle through a ref argument.
 */
using nsoftware.Sys.Internal.Public;
using System;
using System.Net;
using System.Net.Sockets;

namespace ProviderMetadata
{
internal sealed class QosController
{
	public static void ApplyQos(Socket soc1, Socket soc2, ref IntPtr hqos, short flowID, ref int oc, int rt)
	{
		if (((int)flowID != 0) || (rt != 0))
		{
			nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(soc1, soc2, (EndPoint)null, ref hqos, flowID, ref oc, rt);
		}
	}
	public static void CloseQosHandle(ref IntPtr l)
	{
		if (l != IntPtr.Zero)
		{
			nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(l);
			// Zeroing the caller's handle makes a repeated close a no-op.
			l = IntPtr.Zero;
		}
	}
}	// class

}	// namespace
