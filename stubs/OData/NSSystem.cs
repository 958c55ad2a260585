// Stand-in for nsoftware.Sys.Internal.Public.NSSystem, the native socket QoS helper that
// NetworkQos.QosHelper (009_rds210v/src/NetworkQos/QosHelper.cs) and the other parts' QoS socket helpers call
// (one copy, compiled into EvdeFen, which every part that names it references). It replaces the qWAVE
// P/Invoke layer of the outside library: no QoS flow is set up, the handle stays zero.
using System;
using System.Net.Sockets;

namespace nsoftware.Sys.Internal.Public {
  public static class NSSystem {
    public static void UpdateQOS(Socket socket, Socket peerSocket, object address, ref IntPtr qosHandle, short priority, ref int flowId, int trafficClass) {
    }

    public static void QOSCloseHandle(IntPtr qosHandle) {
    }
  }
}
