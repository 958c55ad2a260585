namespace SharePointConnector
{
    internal sealed class QosController
    {
        public static void ApplyQualityOfService(System.Net.Sockets.Socket socket, System.Net.Sockets.Socket listenerSocket, ref nint qosHandle, short trafficType, ref int flowId, int dscpValue)
        {
            // The update is skipped only when both the traffic type and the DSCP value are zero; a
            // nonzero value in either one triggers it.
            bool flag = trafficType == 0 && dscpValue == 0;
            if (!flag)
            {
                // qosHandle and flowId are passed by ref, so any values the call sets reach the
                // caller's variables for later calls.
                nsoftware.Sys.Internal.Public.NSSystem.UpdateQOS(socket, listenerSocket, (System.Net.EndPoint) null, ref qosHandle, trafficType, ref flowId, dscpValue);
            }
        }

        public static void CloseQosHandle(ref nint qosHandle)
        {
            bool flag = !(qosHandle != System.IntPtr.Zero);
            if (!flag)
            {
                nsoftware.Sys.Internal.Public.NSSystem.QOSCloseHandle(qosHandle);
                // Resetting to zero makes a repeated call a no-op rather than closing the same
                // handle twice.
                qosHandle = System.IntPtr.Zero;
            }
        }
    }
}
