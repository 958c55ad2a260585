namespace EvdeFen.Sql
{
    /// <summary>
    /// The type of a formula's result: DbType number, size, precision and scale.
    /// </summary>
    public class ResultDataType
    {
        /// <summary>
        /// A shared true/false result type: DbType.Boolean, size 1, precision 1, scale 0. Its
        /// fields are public and writable, so a change to it is seen by every user.
        /// </summary>
        public static readonly ResultDataType BOOLEAN = new ResultDataType((int)System.Data.DbType.Boolean, 1, 1, 0);

        public int DataType;
        public int ColumnSize;
        public int Precision;
        public int Scale;

        public ResultDataType(int dataType, int columnSize, int precision, int scale)
        {
            DataType = dataType;
            ColumnSize = columnSize;
            Precision = precision;
            Scale = scale;
        }

        /// <summary>
        /// Each getter returns the matching public field, so reading the field directly gives the
        /// same value.
        /// </summary>
        public int GetDataType() { return DataType; }
        public int GetColumnSize() { return ColumnSize; }
        public int GetPrecision() { return Precision; }
        public int GetScale() { return Scale; }
    }
}
