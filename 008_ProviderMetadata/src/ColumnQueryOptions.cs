namespace ProviderMetadata
{
    /// <summary>
    /// What a column lookup asks for: H the key flags, u and m further column details; Param
    /// whether the criteria are parameters, the Need* flags the details to fill.
    /// </summary>
    internal class ColumnQueryOptions
    {
        internal bool H;
        internal bool u;
        internal bool m;
        internal bool Param;
        internal bool NeedType;
        internal bool NeedColumnSize;
        internal bool NeedPrecisionScale;
        internal bool NeedApiCall;
    }
}
