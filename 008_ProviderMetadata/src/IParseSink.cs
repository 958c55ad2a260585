namespace ProviderMetadata
{
    /// <summary>
    /// Takes the characters a ChunkDecoder decodes.
    /// </summary>
    internal interface IParseSink
    {
        void ParseChars(char[] chars, int offset, int length);
    }
}
