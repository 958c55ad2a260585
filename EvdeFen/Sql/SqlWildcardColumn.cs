namespace EvdeFen.Sql
{
    /// <summary>
    /// "*" or "table.*".
    /// </summary>
    public class SqlWildcardColumn : SqlColumn
    {
        public SqlWildcardColumn()
            : base(null, "*", null)
        {
        }

        public SqlWildcardColumn(SqlTable table)
            : base(table, "*", null)
        {
        }

        public override object Clone()
        {
            // The table-less constructor is used, and Copy takes over from the source.
            SqlWildcardColumn copy = new SqlWildcardColumn();
            copy.Copy(this);
            return copy;
        }
    }
}
