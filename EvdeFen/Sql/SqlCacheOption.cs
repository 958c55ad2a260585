namespace EvdeFen.Sql
{
    /// <summary>
    /// One "name = value" option of a WITH list; a bare flag has a null value.
    /// </summary>
    public class SqlCacheOption : ISqlCloneable
    {
        private readonly string opName;
        private readonly SqlExpression opValue;

        public SqlCacheOption(string opName, SqlExpression opValue)
        {
            this.opName = opName;
            this.opValue = opValue;
        }

        public string GetOpName()
        {
            return opName;
        }

        public SqlExpression GetOpValue()
        {
            return opValue;
        }

        public object Clone()
        {
            return new SqlCacheOption(opName, opValue == null ? null : (SqlExpression)opValue.Clone());
        }
    }
}
