namespace EvdeFen.Sql
{
    /// <summary>
    /// One column of CREATE TABLE or ALTER TABLE: name, type with size and scale as written,
    /// key, null and default settings.
    /// </summary>
    public class SqlColumnDefinition : ISqlCloneable
    {
        public string ColumnName;
        public string DataType;
        public string ColumnSize;
        public string Scale;
        public bool IsKey;
        public bool IsNullable = true;
        public bool IsUnique;
        public string AutoIncrement;
        public string DefaultValue;
        public string ProviderDataType;

        public SqlColumnDefinition()
        {
        }

        public SqlColumnDefinition(string columnName, string dataType, string columnSize)
        {
            ColumnName = columnName;
            DataType = dataType;
            ColumnSize = columnSize;
        }

        public string GetColumnName()
        {
            return ColumnName;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
