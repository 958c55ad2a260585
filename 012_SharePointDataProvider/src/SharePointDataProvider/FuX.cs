namespace SharePointDataProvider
{
    /// <summary>
    /// Decodes the names SharePoint writes with _xHHHH_ escapes ("First_x0020_Name" is "First Name").
    /// </summary>
    internal static class FuX
    {
        public static string w(string name)
        {
            return name == null ? null : System.Xml.XmlConvert.DecodeName(name);
        }
    }
}
