namespace EvdeFen.Sql
{
    /// <summary>
    /// WHEN MATCHED THEN UPDATE SET column = value, ...: each column carries its value.
    /// </summary>
    public class SqlMergeUpdateSpec : SqlMergeOpSpec
    {
        private readonly SqlCollection<SqlColumn> updateColumns;

        public SqlMergeUpdateSpec(SqlCollection<SqlColumn> updateColumns)
            : base(SqlMergeOpType.MERGE_UPDATE)
        {
            this.updateColumns = updateColumns;
        }

        public SqlCollection<SqlColumn> GetUpdateColumns()
        {
            return updateColumns;
        }
    }
}
