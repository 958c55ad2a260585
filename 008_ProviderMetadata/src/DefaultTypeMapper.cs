namespace ProviderMetadata
{
    /// <summary>
    /// The type map with the provider's defaults: sizes, precisions and scales of each engine type
    /// when the server reports none.
    /// </summary>
    internal class DefaultTypeMapper : ProviderDataTypeMap
    {
        /// <summary>
        /// The defaults instance is the shared descriptor set that every map's size, precision
        /// and scale lookups read.
        /// </summary>
        static DefaultTypeMapper()
        {
            SharedInstance = new DefaultTypeMapper(null);
        }

        public DefaultTypeMapper(ExtendedConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// The reported size, or the type's default: 1, 2, 4 and 8 for the integers, 4 and 8 for
        /// float and double, 17 for decimal, 5, 3 and 8 for time, date and timestamp, 1 for
        /// boolean, 255 for a key string and 2000 for other strings and bytes.
        /// </summary>
        public override int ResolveDataSize(int dataType, int columnSize, bool isKey)
        {
            if (columnSize > 0)
                return columnSize;
            switch (dataType)
            {
                case 2: return 1;
                case 3: return 1;
                case 5: return 3;
                case 6: return 8;
                case 7: return 17;
                case 8: return 8;
                case 10: return 2;
                case 11: return 4;
                case 12: return 8;
                case 15: return 4;
                case 17: return 5;
                default: return isKey ? 255 : 2000;
            }
        }

        protected internal override int GetDefaultPrecision(int dataType)
        {
            switch (dataType)
            {
                case 2: return 3;
                case 3: return 1;
                case 7: return 38;
                case 8: return 15;
                case 10: return 5;
                case 11: return 10;
                case 12: return 19;
                case 15: return 7;
                default: return 0;
            }
        }

        protected internal override int GetDefaultScale(int dataType)
        {
            return 0;
        }
    }
}
