namespace EvdeFen.Sql
{
    /// <summary>
    /// CROSS APPLY / OUTER APPLY of a table expression.
    /// </summary>
    public class SqlCrossApply : ISqlCloneable
    {
        private readonly SqlTable table;
        private readonly bool isOuter;

        public SqlCrossApply(SqlTable table, bool isOuter)
        {
            this.table = table;
            this.isOuter = isOuter;
        }

        public SqlTable GetTable()
        {
            return table;
        }

        public bool IsOuter()
        {
            return isOuter;
        }

        public object Clone()
        {
            return new SqlCrossApply((SqlTable)table.Clone(), isOuter);
        }
    }
}
