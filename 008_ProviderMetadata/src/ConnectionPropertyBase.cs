namespace ProviderMetadata
{
    /// <summary>
    /// A catalogue of the connection properties as one host tool lists them (16 fields per
    /// property: name, caption, type, ...). Each catalogue names its own getter of the table.
    /// </summary>
    internal interface ConnectionPropertyBase
    {
    }
}
