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
        protected SqlCollection<SqlValueExpression> parameterList;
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

        /// <summary>
        /// The FROM item (or target table) a qualifier names, by alias or name without case; with
        /// no qualifier, the main table. Null when none matches.
        /// </summary>
        public SqlTable GetResolvedTable(string nameOrAlias)
        {
            if (string.IsNullOrEmpty(nameOrAlias))
            {
                return GetTable();
            }
            SqlQueryStatement query = this as SqlQueryStatement;
            System.Collections.Generic.IEnumerable<SqlTable> roots = query != null ? (System.Collections.Generic.IEnumerable<SqlTable>)query.GetTables() : new[] { GetTable() };
            foreach (SqlTable root in roots)
            {
                SqlTable found = FindTable(root, nameOrAlias);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static SqlTable FindTable(SqlTable table, string nameOrAlias)
        {
            for (SqlTable current = table; current != null; current = current.GetJoin() == null ? null : current.GetJoin().GetTable())
            {
                if (current.GetNestedJoin() != null)
                {
                    SqlTable nested = FindTable(current.GetNestedJoin(), nameOrAlias);
                    if (nested != null)
                    {
                        return nested;
                    }
                }
                if (string.Equals(current.GetAlias(), nameOrAlias, StringComparison.OrdinalIgnoreCase) || string.Equals(current.GetName(), nameOrAlias, StringComparison.OrdinalIgnoreCase))
                {
                    return current;
                }
            }
            return null;
        }

        /// <summary>
        /// The name of the table GetResolvedTable finds; the qualifier itself when none matches.
        /// </summary>
        public string GetResolvedTableName(string nameOrAlias)
        {
            SqlTable table = GetResolvedTable(nameOrAlias);
            return table == null ? nameOrAlias : table.GetName();
        }

        /// <summary>
        /// The select-list item a (qualified) name stands for: the item with that alias or name
        /// and, when a qualifier is given, reading that table; else a plain column of the
        /// resolved table.
        /// </summary>
        public SqlColumn GetResolvedColumn(string tableName, string columnName)
        {
            SqlTable table = string.IsNullOrEmpty(tableName) ? null : GetResolvedTable(tableName);
            SqlCollection<SqlColumn> columns = GetColumns();
            if (columns != null)
            {
                foreach (SqlColumn column in columns)
                {
                    bool named = string.Equals(column.GetAlias(), columnName, StringComparison.OrdinalIgnoreCase);
                    bool sameTable = table == null || column.GetTable() == null || string.Equals(column.GetTableName(), table.GetAlias(), StringComparison.OrdinalIgnoreCase) || string.Equals(column.GetTableName(), table.GetName(), StringComparison.OrdinalIgnoreCase);
                    if (named && sameTable)
                    {
                        return column;
                    }
                }
            }
            return new SqlGeneralColumn(table ?? (string.IsNullOrEmpty(tableName) ? null : new SqlTable(tableName)), columnName);
        }

        /// <summary>
        /// True when the statement reads more than one table through joins.
        /// </summary>
        public virtual bool IsJoinQuery()
        {
            return false;
        }

        /// <summary>
        /// The names of the statement's columns in order ("*" for a wildcard).
        /// </summary>
        public SqlCollection<string> GetColumnNames()
        {
            SqlCollection<string> names = new SqlCollection<string>();
            SqlCollection<SqlColumn> columns = GetColumns();
            if (columns != null)
            {
                foreach (SqlColumn column in columns)
                {
                    names.Add(column.GetColumnName());
                }
            }
            return names;
        }

        /// <summary>
        /// The tables of a WITH clause; only queries have one.
        /// </summary>
        public virtual SqlCollection<SqlTable> GetWithClause()
        {
            return null;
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
        /// The @parameters of the statement, in the order they appear in its text. A statement
        /// built in code or cloned finds them by walking its tree.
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
            parameterList = parameters;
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

        /// <summary>
        /// The statement written back as SQL; statements that have no SQL form (LOAD...) give
        /// their class name.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return SqlBuilder.CreateBuilder(dialectProcessor).Build(this);
            }
            catch (DataAccessException)
            {
                return GetType().Name;
            }
        }
    }
}
