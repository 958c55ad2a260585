namespace SharePointDataProvider
{
    /// <summary>
    /// Decodes the names SharePoint writes with _xHHHH_ escapes ("First_x0020_Name" is "First Name").
    /// </summary>
    internal static class XmlNameDecoder
    {
        public static string Decode(string name)
        {
            return name == null ? null : System.Xml.XmlConvert.DecodeName(name);
        }
    }
}
