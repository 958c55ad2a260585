/*
 * Forwards QoS priority and rate for a socket pair to NSSystem, skipping the call when both are
 * zero, and releases a nonzero QoS handle.
 */
using System;
using System.Security;
using System.Security.Permissions;
using nsoftware.Sys.Internal.Public;
using System.Net;
using System.Net.Sockets;
namespace Cluster.Failover {
sealed class QosController{
  public static void ApplyQos(Socket primary,Socket secondary, ref IntPtr handle, short priority, ref int flowId, int rate) {
  bool n = priority != 0 || rate != 0;
  if (n) NSSystem.UpdateQOS(primary,secondary,(EndPoint)null,ref handle,priority,ref flowId,rate);
  }
  public static void ReleaseQosHandle(ref IntPtr handle) {
  bool s = handle != IntPtr.Zero;
  // Zeroing the handle afterwards makes a repeated release call a no-op.
  if (s) { NSSystem.QOSCloseHandle(handle); handle = IntPtr.Zero; }
}
}
}
