namespace EvdeFen.Sql
{
    /// <summary>
    /// PostgreSQL's COPY table [(columns)] FROM 'path' [WITH] options, as PostgreSQLDialect reads it:
    /// the options text is kept as written.
    /// </summary>
    public class SqlCopyFromStatement : SqlStatement
    {
        private readonly SqlCollection<SqlColumn> columns;
        private readonly string path;
        private readonly string options;

        public SqlCopyFromStatement(SqlTable table, SqlCollection<SqlColumn> columns, string path, string options, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            SetTable(table);
            // A null column list becomes an empty collection, so GetColumns never returns null and
            // Clone can call Clone on it.
            this.columns = columns ?? new SqlCollection<SqlColumn>();
            this.path = path;
            this.options = options;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return columns;
        }

        public string GetPath()
        {
            return path;
        }

        public string GetOptions()
        {
            return options;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // The statement is visited before its table, and its columns are never visited.
            visitor.Visit(this);
            SqlTable table = GetTable();
            if (table != null)
            {
                table.Accept(visitor);
            }
        }

        public override object Clone()
        {
            SqlTable table = GetTable();
            // The table and columns are cloned and a null table stays null. Path and options are
            // strings and are passed as they are.
            return new SqlCopyFromStatement(table == null ? null : (SqlTable)table.Clone(), (SqlCollection<SqlColumn>)columns.Clone(), path, options, GetDialectProcessor());
        }
    }
}
