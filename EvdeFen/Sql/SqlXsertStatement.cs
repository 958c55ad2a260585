namespace EvdeFen.Sql
{
    /// <summary>
    /// Common part of INSERT and UPSERT: target table, column list and either VALUES rows or a
    /// query. With a single VALUES row each column also carries its value expression.
    /// </summary>
    public abstract class SqlXsertStatement : SqlStatement
    {
        /// <summary>
        /// Set by ParseXsert or Copy. Only the exact text UPSERT makes an UPSERT statement; any
        /// other verb, or null, counts as INSERT.
        /// </summary>
        protected string Verb;
        protected SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
        protected SqlCollection<SqlExpression[]> values = new SqlCollection<SqlExpression[]>();
        protected SqlQueryStatement select;
        protected SqlCollection<SqlColumnDefinition> columnDefinitions = new SqlCollection<SqlColumnDefinition>();

        protected SqlXsertStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        /// <summary>
        /// Reads "verb [INTO] table [(columns)] VALUES (...)[, (...)] | query"; the tokenizer
        /// stands on the verb.
        /// </summary>
        protected SqlXsertStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            ReservedNames.ParseXsert(this, tokenizer);
        }

        public string GetVerb()
        {
            return Verb;
        }

        public override StatementType GetStatementType()
        {
            return Verb == "UPSERT" ? StatementType.UPSERT : StatementType.INSERT;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return columns;
        }

        public void SetColumns(SqlCollection<SqlColumn> columns)
        {
            // A null list is replaced by an empty one here and in SetValues, so the getters never
            // return null.
            this.columns = columns ?? new SqlCollection<SqlColumn>();
        }

        public SqlCollection<SqlExpression[]> GetValues()
        {
            return values;
        }

        public void SetValues(SqlCollection<SqlExpression[]> values)
        {
            this.values = values ?? new SqlCollection<SqlExpression[]>();
        }

        public SqlQueryStatement GetSelect()
        {
            return select;
        }

        public void SetSelect(SqlQueryStatement select)
        {
            this.select = select;
        }

        public SqlCollection<SqlColumnDefinition> GetColumnDefinitions()
        {
            return columnDefinitions;
        }

        public void SetColumnDefinition(SqlColumnDefinition definition)
        {
            // Appends; earlier definitions are kept.
            columnDefinitions.Add(definition);
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // The order is the statement, its table, its columns, then the query. VALUES rows are
            // not walked here.
            visitor.Visit(this);
            if (table != null)
            {
                table.Accept(visitor);
            }
            foreach (SqlColumn column in columns)
            {
                column.Accept(visitor);
            }
            if (select != null)
            {
                select.Accept(visitor);
            }
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlXsertStatement other = (SqlXsertStatement)obj;
            Verb = other.Verb;
            columns = (SqlCollection<SqlColumn>)other.columns.Clone();
            values = new SqlCollection<SqlExpression[]>();
            foreach (SqlExpression[] row in other.values)
            {
                SqlExpression[] copy = new SqlExpression[row.Length];
                for (int i = 0; i < row.Length; i++)
                {
                    copy[i] = (SqlExpression)row[i].Clone();
                }
                values.Add(copy);
            }
            // Copied columns are tied to the copied expressions only when there is exactly one
            // VALUES row with as many values as columns. Three columns and one row of 3 values
            // link; two rows, or 3 columns with 2 values, link nothing.
            if (values.Size() == 1 && columns.Size() == values.Get(0).Length)
            {
                for (int i = 0; i < columns.Size(); i++)
                {
                    columns.Get(i).SetValueExpr(values.Get(0)[i]);
                }
            }
            select = other.select == null ? null : (SqlQueryStatement)other.select.Clone();
            columnDefinitions = (SqlCollection<SqlColumnDefinition>)other.columnDefinitions.Clone();
        }
    }
}
