namespace SharePointConnector
{
    /// <summary>
    /// Reads the serial number the About link sends from the installed licence. No licence is
    /// read here: the serial is handed back as it came in.
    /// </summary>
    internal static class ErrorCodeMapper
    {
        public static string s(int code, string key, ref int kind, ref string serial, bool install)
        {
            return serial;
        }
    }
}
