namespace EvdeFen.Sql
{
    /// <summary>
    /// A data type a source supports: its name and DbType number, and, where the source lists
    /// them, the type-listing columns (size, literal quotes, create parameters, nullability, case
    /// sensitivity, searchability, sign, fixed scale, auto-increment, local name, scale range,
    /// date-time subcode, radix); null where the source gives none.
    /// </summary>
    public class DataTypeInfo
    {
        private readonly string typeName;
        private readonly int dataType;
        private readonly int columnSize = -1;
        private readonly string literalPrefix;
        private readonly string literalSuffix;
        private readonly string createParams;
        private readonly int nullable = 1;
        private readonly bool caseSensitive;
        private readonly int searchable;
        private readonly bool? unsignedAttribute;
        private readonly bool fixedPrecScale;
        private readonly bool? autoIncrement;
        private readonly string localTypeName;
        private readonly int? minimumScale;
        private readonly int? maximumScale;
        private readonly int? dateTimeSub;
        private readonly int? numPrecRadix;

        public DataTypeInfo(string typeName, int dataType)
        {
            this.typeName = typeName;
            this.dataType = dataType;
        }

        public DataTypeInfo(string typeName, int dataType, int columnSize, string literalPrefix, string literalSuffix, string createParams, int nullable, bool caseSensitive, int searchable, bool? unsignedAttribute, bool fixedPrecScale, bool? autoIncrement, string localTypeName, int? minimumScale, int? maximumScale, int? dateTimeSub, int? numPrecRadix)
            : this(typeName, dataType)
        {
            this.columnSize = columnSize;
            this.literalPrefix = literalPrefix;
            this.literalSuffix = literalSuffix;
            this.createParams = createParams;
            this.nullable = nullable;
            this.caseSensitive = caseSensitive;
            this.searchable = searchable;
            this.unsignedAttribute = unsignedAttribute;
            this.fixedPrecScale = fixedPrecScale;
            this.autoIncrement = autoIncrement;
            this.localTypeName = localTypeName;
            this.minimumScale = minimumScale;
            this.maximumScale = maximumScale;
            this.dateTimeSub = dateTimeSub;
            this.numPrecRadix = numPrecRadix;
        }

        public string GetTypeName()
        {
            return typeName;
        }

        public int GetDataType()
        {
            return dataType;
        }
    }
}
