namespace EvdeFen.Sql
{
    /// <summary>
    /// CREATE [LOCAL] VIEW name [(columns)] AS query.
    /// </summary>
    public class SqlCreateViewStatement : SqlStatement
    {
        private readonly bool localView;
        private readonly SqlCollection<SqlColumn> columns;
        private readonly SqlQueryStatement viewQuery;

        public SqlCreateViewStatement(SqlTable table, SqlCollection<SqlColumn> columns, SqlQueryStatement viewQuery, bool localView, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            SetTable(table);
            this.columns = columns ?? new SqlCollection<SqlColumn>();
            this.viewQuery = viewQuery;
            this.localView = localView;
        }

        public bool IsLocalView()
        {
            return localView;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return columns;
        }

        public SqlQueryStatement GetViewQuery()
        {
            return viewQuery;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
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
            return new SqlCreateViewStatement(table == null ? null : (SqlTable)table.Clone(), (SqlCollection<SqlColumn>)columns.Clone(), viewQuery == null ? null : (SqlQueryStatement)viewQuery.Clone(), localView, GetDialectProcessor());
        }
    }
}
