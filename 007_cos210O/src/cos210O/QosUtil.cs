/*
 * Applies and releases native QoS settings for a socket pair; the handle and flow id are passed by
 * reference so the native calls can update them.
 */
using System;
using System.Security.Cryptography;

namespace cos210O {
  #region QosUtil

  internal sealed class QosUtil {
    public static void UpdateQos(System.Net.Sockets.Socket localSocket, System.Net.Sockets.Socket remoteSocket, ref nint qosHandle, short trafficType, ref int flowId, int priority) {
      // Both values zero means there is no QoS to request, so the native call is skipped.
      bool skipUpdate = trafficType == 0 && priority == 0;
      if (!skipUpdate) {
        nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(localSocket, remoteSocket, (System.Net.EndPoint) null, ref qosHandle, trafficType, ref flowId, priority);
      }
    }

    public static void CloseQosHandle(ref nint qosHandle) {
      bool isClosed = !(qosHandle != System.IntPtr.Zero);
      if (!isClosed) {
        nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
        // Zeroing the handle makes a repeated close do nothing.
        qosHandle = System.IntPtr.Zero;
      }
    }
  }
  #endregion
}
