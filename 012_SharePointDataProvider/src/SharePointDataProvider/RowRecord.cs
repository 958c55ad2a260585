namespace SharePointDataProvider
{
    /// <summary>
    /// A column of a table being described: its name (H), its source type (Edm.String...) and
    /// whether it is a key (A).
    /// </summary>
    internal class RowRecord
    {
        public string H;
        public string Type;
        public bool A;
    }
}
