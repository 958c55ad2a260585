namespace EvdeFen.Sql
{
    /// <summary>
    /// SELECT ... INTO table [IN database] FROM ...: a SELECT whose rows go to a target table,
    /// optionally in another database (named by a URL-like string).
    /// </summary>
    public class SqlSelectIntoStatement : SqlSelectStatement
    {
        private SqlTable selectIntoTable;
        private string selectIntoDatabase;

        public SqlSelectIntoStatement(SqlTable selectIntoTable, string selectIntoDatabase, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            this.selectIntoTable = selectIntoTable;
            this.selectIntoDatabase = selectIntoDatabase;
        }

        public SqlTable GetSelectIntoTable()
        {
            return selectIntoTable;
        }

        /// <summary>
        /// The query whose rows go into the target.
        /// </summary>
        public SqlSelectStatement GetSelectStatement()
        {
            return this;
        }

        public string GetSelectIntoDatabase()
        {
            return selectIntoDatabase;
        }

        public override object Clone()
        {
            SqlSelectIntoStatement copy = new SqlSelectIntoStatement(selectIntoTable == null ? null : (SqlTable)selectIntoTable.Clone(), selectIntoDatabase, GetDialectProcessor());
            copy.Copy(this);
            return copy;
        }
    }
}
