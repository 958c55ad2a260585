namespace EvdeFen.Sql
{
    /// <summary>
    /// The column data types that ColumnInfo.GetDataType() returns, by their System.Data.DbType numbers.
    /// </summary>
    public enum ColumnType
    {
        BYTEARRAY = 1,
        BOOLEAN = 3,
        DATE = 5,
        TIMESTAMP = 6,
        DECIMAL = 7,
        DOUBLE = 8,
        SHORT = 10,
        INT = 11,
        LONG = 12,
        SINGLE = 15,
        TEXT = 16,
        TIME = 17
    }
}
