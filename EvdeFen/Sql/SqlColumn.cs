using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A select-list item or column reference: a name, an optional alias and the table it reads.
    /// In UPDATE and INSERT it also carries the value expression assigned to it.
    /// </summary>
    public abstract class SqlColumn : SqlExpression
    {
        protected string columnName;
        protected string alias;
        protected bool hasAlias;
        protected SqlTable table;
        protected SqlExpression valueExpr;

        protected SqlColumn()
        {
        }

        protected SqlColumn(SqlTable table, string columnName, string alias)
        {
            this.table = table;
            this.columnName = columnName;
            SetAlias(alias);
        }

        public virtual string GetColumnName()
        {
            return columnName;
        }

        public void SetColumnName(string name)
        {
            columnName = name;
        }

        /// <summary>
        /// The alias when one was given, else the column name.
        /// </summary>
        public virtual string GetAlias()
        {
            return hasAlias ? alias : GetColumnName();
        }

        public virtual bool HasAlias()
        {
            return hasAlias;
        }

        public void SetAlias(string alias)
        {
            this.alias = alias;
            hasAlias = !string.IsNullOrEmpty(alias);
        }

        public SqlTable GetTable()
        {
            return table;
        }

        public void SetTable(SqlTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// The qualifier written before the column: the table alias, else its name.
        /// </summary>
        public string GetTableName()
        {
            if (table == null)
            {
                return null;
            }
            return table.HasAlias() ? table.GetAlias() : table.GetName();
        }

        public string GetFullName()
        {
            string tableName = GetTableName();
            return string.IsNullOrEmpty(tableName) ? GetColumnName() : tableName + "." + GetColumnName();
        }

        public virtual SqlExpression GetValueExpr()
        {
            return valueExpr;
        }

        public void SetValueExpr(SqlExpression valueExpr)
        {
            this.valueExpr = valueExpr;
        }

        /// <summary>
        /// The value assigned to the column (INSERT, UPDATE, EXEC), evaluated; NULL when there
        /// is none or it cannot be evaluated yet.
        /// </summary>
        public SqlValue EvaluateValue()
        {
            return valueExpr != null && valueExpr.IsEvaluatable() ? valueExpr.Evaluate() : SqlValue.GetNullValueInstance();
        }

        /// <summary>
        /// True when no value is assigned or the assigned value is NULL (a bound parameter
        /// counts by its value, an unbound one as not null).
        /// </summary>
        public bool IsValueNull()
        {
            if (valueExpr == null)
            {
                return true;
            }
            return valueExpr.IsEvaluatable() && valueExpr.Evaluate().IsNull();
        }

        public virtual SqlExpression GetExpr()
        {
            return this;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
        }

        protected override void Copy(SqlExpression obj)
        {
            SqlColumn other = (SqlColumn)obj;
            columnName = other.columnName;
            alias = other.alias;
            hasAlias = other.hasAlias;
            table = other.table == null ? null : (SqlTable)other.table.Clone();
            valueExpr = other.valueExpr == null ? null : (SqlExpression)other.valueExpr.Clone();
        }
    }
}
