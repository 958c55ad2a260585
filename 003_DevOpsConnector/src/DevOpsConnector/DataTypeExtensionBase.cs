/*
 * Provides a base data-type extension that holds the connection and platform it is given and
 * reports a fixed table of fifteen SQL data types. Callers supply the connection and platform
 * through SetConnection and SetPlatform. The platform later decides whether GetSupportedDataTypes
 * returns the table or null. The naming and conversion members return null or false, so a derived
 * class must override them to offer any type naming or conversion.
 */
namespace DevOpsConnector
{
    internal abstract class DataTypeExtensionBase : EvdeFen.Sql.IDataTypeExtension, EvdeFen.Sql.ISupportConnection
    {
        public void SetConnection(EvdeFen.Sql.IDataConnection connection)
        {
            this.connection = connection;
        }
        public EvdeFen.Sql.IDataConnection GetConnection()
        {
            return this.connection;
        }
        /// <summary>
        /// The stored value is read only by GetSupportedDataTypes, so it should be set before that
        /// call.
        /// </summary>
        public virtual void SetPlatform(string platform)
        {
            this.platform = platform;
        }
        public virtual EvdeFen.Sql.DataTypeInfo[] GetSupportedDataTypes()
        {
            // An odbc platform is matched case-insensitively, so "ODBC" also gets null instead of
            // the table.
            if (StringUtil.EqualsIgnoreCase("odbc", this.platform))
            {
                return null;
            }
            // A new array is built on every call, so a caller that edits entries does not affect
            // later results; the size must match the fifteen index assignments below.
            EvdeFen.Sql.DataTypeInfo[] types = new EvdeFen.Sql.DataTypeInfo[15];
            types[0] = new EvdeFen.Sql.DataTypeInfo("tinyint", 2, 3, null, null, null, 1, false, 2, false, false, false, "tinyint", 0, 0, null, 10);
            types[1] = new EvdeFen.Sql.DataTypeInfo("smallint", 10, 5, null, null, null, 1, false, 2, false, false, false, "smallint", 0, 0, null, 10);
            types[2] = new EvdeFen.Sql.DataTypeInfo("int", 11, 10, null, null, null, 1, false, 2, false, false, false, "int", 0, 0, null, 10);
            types[3] = new EvdeFen.Sql.DataTypeInfo("bigint", 12, 19, null, null, null, 1, false, 2, false, false, false, "bigint", 0, 0, null, 10);
            types[4] = new EvdeFen.Sql.DataTypeInfo("float", 15, 7, null, null, null, 1, false, 2, false, false, false, "float", null, null, null, 2);
            types[5] = new EvdeFen.Sql.DataTypeInfo("double", 8, 15, null, null, null, 1, false, 2, false, false, false, "double", null, null, null, 10);
            types[6] = new EvdeFen.Sql.DataTypeInfo("numeric", 21, 38, null, null, null, 1, false, 2, false, false, false, "numeric", 0, 38, null, 10);
            types[7] = new EvdeFen.Sql.DataTypeInfo("decimal", 7, 38, null, null, null, 1, false, 2, false, false, false, "decimal", 0, 38, null, 10);
            types[8] = new EvdeFen.Sql.DataTypeInfo("bit", 3, 1, null, null, null, 1, false, 2, null, false, null, "bit", 0, 0, null, null);
            // The date, datetime, time and varchar entries pass a single quote as the fourth and
            // fifth arguments, which the numeric, bit and binary entries leave null.
            types[9] = new EvdeFen.Sql.DataTypeInfo("date", 5, 10, "'", "'", null, 1, false, 3, null, false, null, "date", null, 0, 1, null);
            types[10] = new EvdeFen.Sql.DataTypeInfo("datetime", 6, 27, "'", "'", null, 1, false, 3, null, false, null, "datetime", 0, 7, 3, null);
            types[11] = new EvdeFen.Sql.DataTypeInfo("time", 17, 16, "'", "'", null, 1, false, 3, null, false, null, "time", 0, 7, 0, null);
            types[12] = new EvdeFen.Sql.DataTypeInfo("varchar", 16, 2000, "'", "'", null, 1, false, 3, null, false, null, "varchar", null, null, null, null);
            types[13] = new EvdeFen.Sql.DataTypeInfo("binary", 1, 2000, null, null, null, 1, false, 2, null, false, null, "binary", null, null, null, null);
            types[14] = new EvdeFen.Sql.DataTypeInfo("uuid", 9, 2000, null, null, null, 1, false, 2, null, false, null, "binary", null, null, null, null);
            return types;
        }
        /// <summary>
        /// Default gives no name for any column; a derived class overrides this to supply one.
        /// </summary>
        public virtual string GetDataTypeName(EvdeFen.Sql.ColumnInfo column)
        {
            return null;
        }
        /// <summary>
        /// Default reports that no column converts to any target type, matching ConvertTo, which
        /// returns null.
        /// </summary>
        public virtual bool CanConvertTo(EvdeFen.Sql.ColumnInfo column, int targetType)
        {
            return false;
        }
        public virtual object ConvertTo(object value, EvdeFen.Sql.ColumnInfo column, int targetType)
        {
            return null;
        }
        private EvdeFen.Sql.IDataConnection connection;
        private string platform;
    }
}
