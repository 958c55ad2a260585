namespace ProviderMetadata
{
    /// <summary>
    /// A JSON value with its name (a scalar, an object or an array): each kind writes itself,
    /// after the indent given, with its name first when withNames is set.
    /// </summary>
    internal abstract class JsonValueNode
    {
        public abstract void WriteTo(string indent, SqlTextBuilder builder, bool withNames);
    }
}
