namespace ProviderMetadata
{
    /// <summary>
    /// What a procedure parameter lookup asks for.
    /// </summary>
    internal class ParameterQueryOptions
    {
        internal bool Param;
        internal bool NeedType;
        internal bool NeedColumnSize;
        internal bool NeedPrecisionScale;
    }
}
