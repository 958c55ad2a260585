namespace SharePointDataProvider
{
    /// <summary>
    /// Connection settings by their name.
    /// </summary>
    internal static class SharePointProperties
    {
        public static readonly PropertyEntryName AUTH_SCHEME = new PropertyEntryName("AuthScheme");

        /// <summary>A setting's name.</summary>
        internal sealed class PropertyEntryName
        {
            public PropertyEntryName(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }
        }
    }
}
