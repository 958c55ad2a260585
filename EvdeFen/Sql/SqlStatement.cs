using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Base of every parsed statement: the dialect it was read with, its main table, the
    /// @parameters found in it and the WITH options some statements take.
    /// </summary>
    public abstract class SqlStatement : ISqlCloneable, ISqlElement
    {
        private Dialect dialectProcessor;
        protected SqlTable table;
        protected string tableName;
        protected SqlCollection<SqlValueExpression> parameterList = new SqlCollection<SqlValueExpression>();
        protected SqlCollection<SqlCacheOption> statementOptions = new SqlCollection<SqlCacheOption>();

        protected SqlStatement(Dialect dialectProcessor)
        {
            this.dialectProcessor = dialectProcessor;
        }

        public Dialect GetDialectProcessor()
        {
            return dialectProcessor ?? Dialect.Default;
        }

        public void SetDialectProcessor(Dialect dialect)
        {
            dialectProcessor = dialect;
        }

        public virtual StatementType GetStatementType()
        {
            return StatementType.UNKNOWN;
        }

        public virtual SqlTable GetTable()
        {
            return table;
        }

        public virtual void SetTable(SqlTable table)
        {
            this.table = table;
            tableName = table == null ? null : table.GetName();
        }

        public virtual string GetTableName()
        {
            return tableName;
        }

        public virtual SqlCollection<SqlColumn> GetColumns()
        {
            return null;
        }

        public virtual SqlConditionNode GetCriteria()
        {
            return null;
        }

        public virtual void SetCriteria(SqlConditionNode criteria)
        {
            throw new DataAccessException("SqlStatement", GetType().Name + " takes no criteria.");
        }

        public virtual void AddCondition(SqlConditionNode cond)
        {
            SqlConditionNode current = GetCriteria();
            SetCriteria(current == null ? cond : new SqlCondition(current, SqlLogicalOperator.And, cond));
        }

        /// <summary>
        /// The @parameters of the statement, in the order they appear in its text (a clone finds
        /// its own copies by walking its tree).
        /// </summary>
        public SqlCollection<SqlValueExpression> GetParameterList()
        {
            if (parameterList == null)
            {
                parameterList = SqlTreeWalker.FindParameters(this);
            }
            return parameterList;
        }

        public void SetParameterList(SqlCollection<SqlValueExpression> parameters)
        {
            parameterList = parameters ?? new SqlCollection<SqlValueExpression>();
        }

        public SqlCollection<SqlCacheOption> GetStatementOptions()
        {
            return statementOptions;
        }

        /// <summary>
        /// Reads an optional "WITH name = value [, name = value...]" tail into the statement
        /// options.
        /// </summary>
        protected void ParseOptions(SqlTokenizer tokenizer)
        {
            if (!tokenizer.LookaheadToken2().Equals("WITH"))
            {
                return;
            }
            tokenizer.NextToken();
            statementOptions = ReservedNames.ParseCacheOptions(tokenizer, this);
        }

        public abstract void Accept(ISqlQueryVisitor visitor);

        public abstract object Clone();

        protected virtual void Copy(SqlStatement obj)
        {
            dialectProcessor = obj.dialectProcessor;
            table = obj.table == null ? null : (SqlTable)obj.table.Clone();
            tableName = obj.tableName;
            // The clone holds copies of the parameter nodes; they are found again on first use.
            parameterList = null;
            statementOptions = (SqlCollection<SqlCacheOption>)obj.statementOptions.Clone();
        }

        public override string ToString()
        {
            return SqlBuilder.CreateBuilder(dialectProcessor).Build(this);
        }
    }
}
