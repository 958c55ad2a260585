namespace SharePointConnector
{
    /// <summary>
    /// A numbered string table the pager names (dw.dw445, dw.dw853179). Its text is not carried
    /// here: each entry gives its own key.
    /// </summary>
    internal static class dw
    {
        public static readonly string dw445 = "dw445";
        public static readonly string dw853179 = "dw853179";
    }
}
