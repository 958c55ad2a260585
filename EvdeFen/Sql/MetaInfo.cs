using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A result column: the column record as a query hands it out, with the table and column
    /// aliases the query gives it.
    /// </summary>
    public class MetaInfo : ColumnInfo
    {
        public MetaInfo(int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, IList<string> extras)
            : base(ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnAlias, dataType, binaryDataType, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, extras)
        {
        }

        /// <summary>
        /// A result column with its value type, the structure of a composite value and the query
        /// that computes it (none kept). The trailing optional argument keeps calls that pass plain
        /// nulls on the constructor above.
        /// </summary>
        public MetaInfo(int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, System.Type valueType, IDataComplexType complexType, SqlParser parser, bool computed = false)
            : this(ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnAlias, dataType, binaryDataType, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, null, null, new List<string>())
        {
        }

        public static new MetaInfo CreateFrom(int ordinal, string tableName, string tableAlias, string columnName, string columnAlias, ColumnInfo source)
        {
            return new MetaInfo(ordinal, source.GetCatalogName(), source.GetSchemaName(), tableName, tableAlias, columnName, columnAlias, source.GetDataType(), source.GetBinaryDataType(), source.GetColumnSize(), source.GetPrecision(), source.GetScale(), source.GetIsDbGenerated(), source.GetIsOwnedByDB(), source.GetIsHidden(), source.GetIsNullable(), source.GetIsReadonly(), source.GetIsKey(), source.GetIsAutoIncrement(), source.GetDescription(), source.GetReference(), ExtraInfo.Copy(source.GetExtraInfos()));
        }
    }
}
