using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A column of a table or result: where it comes from (catalog, schema, table and their
    /// alias), its name and alias, data type (System.Data.DbType number), sizes, flags,
    /// description and extra name/value pairs.
    /// </summary>
    public class ColumnInfo : IExtraInfo
    {
        private int ordinal;
        private string catalogName;
        private string schemaName;
        private string tableName;
        private string tableAlias;
        private string columnName;
        private string columnAlias;
        private int dataType;
        private int binaryDataType;
        private int columnSize;
        private int precision;
        private int scale;
        private bool isDbGenerated;
        private bool isOwnedByDB;
        private bool isHidden;
        private bool isNullable;
        private bool isReadonly;
        private bool isKey;
        private bool isAutoIncrement;
        private string description;
        private string reference;
        private IList<string> extras;

        /// <summary>
        /// The name serves as its own alias, and there is no table. Ordinal and binary type are -1,
        /// precision and scale 0, nullable is true and every other flag false.
        /// </summary>
        public ColumnInfo(string columnName, int dataType, int columnSize)
            : this(-1, null, null, null, null, columnName, columnName, dataType, -1, columnSize, 0, 0, false, false, false, true, false, false, false, null, null, null)
        {
        }

        /// <summary>
        /// A null alias falls back to the table or column name (see the main constructor).
        /// </summary>
        public ColumnInfo(string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int columnSize)
            : this(-1, null, null, tableName, tableAlias, columnName, columnAlias, dataType, -1, columnSize, 0, 0, false, false, false, true, false, false, false, null, null, null)
        {
        }

        public ColumnInfo(int ordinal, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int columnSize)
            : this(ordinal, null, null, tableName, tableAlias, columnName, columnAlias, dataType, -1, columnSize, 0, 0, false, false, false, true, false, false, false, null, null, null)
        {
        }

        /// <summary>
        /// Table and column aliases are set to the names themselves.
        /// </summary>
        public ColumnInfo(int ordinal, string catalogName, string schemaName, string tableName, string columnName, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, IList<string> extras)
            : this(ordinal, catalogName, schemaName, tableName, tableName, columnName, columnName, dataType, binaryDataType, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, extras)
        {
        }

        public ColumnInfo(int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, IList<string> extras)
        {
            this.ordinal = ordinal;
            this.catalogName = catalogName;
            this.schemaName = schemaName;
            this.tableName = tableName;
            // Only null falls back to the name. An empty alias is kept, and GetFullName then
            // returns the bare column name.
            this.tableAlias = tableAlias ?? tableName;
            this.columnName = columnName;
            this.columnAlias = columnAlias ?? columnName;
            this.dataType = dataType;
            this.binaryDataType = binaryDataType;
            this.columnSize = columnSize;
            this.precision = precision;
            this.scale = scale;
            this.isDbGenerated = isDbGenerated;
            this.isOwnedByDB = isOwnedByDB;
            this.isHidden = isHidden;
            this.isNullable = isNullable;
            this.isReadonly = isReadonly;
            this.isKey = isKey;
            this.isAutoIncrement = isAutoIncrement;
            this.description = description;
            this.reference = reference;
            // The extras list is held by reference, not copied; GetExtraInfos hands out the same
            // instance.
            this.extras = extras;
        }

        /// <summary>
        /// A copy of the column seen through another table and column alias.
        /// </summary>
        public static ColumnInfo CreateFrom(int ordinal, string tableName, string tableAlias, string columnName, string columnAlias, ColumnInfo source)
        {
            // Keeps every field of source except the ordinal, names and aliases. The extras are
            // copied so that later edits to one column's list do not show in the other.
            return new ColumnInfo(ordinal, source.catalogName, source.schemaName, tableName, tableAlias, columnName, columnAlias, source.dataType, source.binaryDataType, source.columnSize, source.precision, source.scale, source.isDbGenerated, source.isOwnedByDB, source.isHidden, source.isNullable, source.isReadonly, source.isKey, source.isAutoIncrement, source.description, source.reference, ExtraInfo.Copy(source.extras));
        }

        /// <summary>
        /// A copy of the column with every field given anew; the extra pairs are the source's.
        /// </summary>
        public static ColumnInfo CreateFrom(ColumnInfo source, int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int binaryDataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference)
        {
            // The extras are copied for the same reason as above; every other field is taken from
            // the arguments.
            return new ColumnInfo(ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnAlias, dataType, binaryDataType, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, ExtraInfo.Copy(source.extras));
        }

        /// <summary>
        /// A column without a binary type, its extra pairs given as a map (or none).
        /// </summary>
        public ColumnInfo(int ordinal, string catalogName, string schemaName, string tableName, string tableAlias, string columnName, string columnAlias, int dataType, int columnSize, int precision, int scale, bool isDbGenerated, bool isOwnedByDB, bool isHidden, bool isNullable, bool isReadonly, bool isKey, bool isAutoIncrement, string description, string reference, System.Collections.IDictionary extras)
            : this(ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnAlias, dataType, -1, columnSize, precision, scale, isDbGenerated, isOwnedByDB, isHidden, isNullable, isReadonly, isKey, isAutoIncrement, description, reference, InfoUtilities.CreateExtraInfo(null, extras))
        {
        }

        /// <summary>
        /// A copy of the column whose extra pairs are those of extraInfo (a map, or
        /// DictionaryEntry items), in place of the source's.
        /// </summary>
        public ColumnInfo(ColumnInfo source, System.Collections.IEnumerable extraInfo)
            : this(source.ordinal, source.catalogName, source.schemaName, source.tableName, source.tableAlias, source.columnName, source.columnAlias, source.dataType, source.binaryDataType, source.columnSize, source.precision, source.scale, source.isDbGenerated, source.isOwnedByDB, source.isHidden, source.isNullable, source.isReadonly, source.isKey, source.isAutoIncrement, source.description, source.reference, InfoUtilities.CreateExtraInfo(null, extraInfo))
        {
        }

        public int GetOrdinal() { return ordinal; }
        public string GetCatalogName() { return catalogName; }
        public string GetSchemaName() { return schemaName; }
        public string GetTableName() { return tableName; }
        public string GetTableAlias() { return tableAlias; }
        public string GetColumnName() { return columnName; }
        public string GetColumnAlias() { return columnAlias; }
        public int GetDataType() { return dataType; }
        public int GetBinaryDataType() { return binaryDataType; }
        public int GetColumnSize() { return columnSize; }
        public int GetPrecision() { return precision; }
        public int GetScale() { return scale; }
        public bool GetIsDbGenerated() { return isDbGenerated; }
        public bool GetIsOwnedByDB() { return isOwnedByDB; }
        public bool GetIsHidden() { return isHidden; }
        public bool GetIsNullable() { return isNullable; }
        public bool GetIsReadonly() { return isReadonly; }
        /// <summary>
        /// Both spellings return the same flag.
        /// </summary>
        public bool GetIsReadOnly() { return isReadonly; }
        public bool GetIsKey() { return isKey; }
        public bool GetIsAutoIncrement() { return isAutoIncrement; }
        public string GetDescription() { return description; }
        public string GetReference() { return reference; }
        public IList<string> GetExtraInfos() { return extras; }

        /// <summary>
        /// The DbType name of the data type, e.g. String or Int32.
        /// </summary>
        public string GetDataTypeName()
        {
            // The number is read as a DbType: 16 gives "String" and 11 "Int32". A number outside
            // the enum comes back as its digits, such as "999".
            return ((System.Data.DbType)dataType).ToString();
        }

        public string GetFullName()
        {
            // Uses the table alias, not the table name, and the column name, not its alias: alias
            // "t" and column "id" give "t.id".
            return string.IsNullOrEmpty(tableAlias) ? columnName : tableAlias + "." + columnName;
        }

        public string GetExtraInfo(string infoName)
        {
            return ExtraInfo.Get(extras, infoName);
        }

        public string[] ListExtraInfoNames()
        {
            return ExtraInfo.Names(extras);
        }
    }
}
