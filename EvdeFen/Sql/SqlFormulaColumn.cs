using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A function call: name, arguments, optional alias and window clause. Aggregates
    /// (COUNT, SUM, AVG, MIN, MAX) are told by name.
    /// </summary>
    public class SqlFormulaColumn : SqlColumn
    {
        /// <summary>
        /// Names are matched after upper-casing with the invariant culture, so "sum" and "Sum" also
        /// count as aggregates.
        /// </summary>
        private static readonly string[] AGGREGATES = { "COUNT", "SUM", "AVG", "MIN", "MAX" };

        private SqlCollection<SqlExpression> parameters;
        private SqlOverClause overClause;
        private bool distinct;

        public SqlFormulaColumn(string name, SqlCollection<SqlExpression> parameters)
            : this(name, null, parameters, false, null)
        {
        }

        /// <summary>
        /// An empty or null alias counts as no alias.
        /// </summary>
        public SqlFormulaColumn(string name, string alias, SqlCollection<SqlExpression> parameters)
            : this(name, alias, parameters, !string.IsNullOrEmpty(alias), null)
        {
        }

        public SqlFormulaColumn(string name, SqlCollection<SqlExpression> parameters, SqlOverClause overClause)
            : this(name, null, parameters, false, overClause)
        {
        }

        public SqlFormulaColumn(string name, string alias, SqlCollection<SqlExpression> parameters, SqlOverClause overClause)
            : this(name, alias, parameters, !string.IsNullOrEmpty(alias), overClause)
        {
        }

        /// <summary>
        /// When hasAlias is false the alias is dropped even if one is passed. A function column
        /// never has a table.
        /// </summary>
        public SqlFormulaColumn(string name, string alias, SqlCollection<SqlExpression> parameters, bool hasAlias, SqlOverClause overClause)
            : base(null, name, hasAlias ? alias : null)
        {
            // Null arguments become an empty collection, so Accept, Copy and the modifier can walk
            // the arguments without a null check.
            this.parameters = parameters ?? new SqlCollection<SqlExpression>();
            this.overClause = overClause;
        }

        public SqlCollection<SqlExpression> GetParameters()
        {
            return parameters;
        }

        /// <summary>
        /// The arguments of a table-valued function, the values it is called with.
        /// </summary>
        public SqlCollection<SqlExpression> GetValues()
        {
            // This is the same collection GetParameters returns, so a change made through one
            // shows in the other.
            return parameters;
        }

        public SqlOverClause GetOverClause()
        {
            return overClause;
        }

        public bool IsDistinct()
        {
            return distinct;
        }

        public void SetDistinct(bool distinct)
        {
            this.distinct = distinct;
        }

        public bool IsAggregate()
        {
            // A null name is matched as "", which is no aggregate.
            return Array.IndexOf(AGGREGATES, (columnName ?? "").ToUpperInvariant()) >= 0;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // The visitor sees the function before its arguments.
            visitor.Visit(this);
            foreach (SqlExpression parameter in parameters)
            {
                parameter.Accept(visitor);
            }
        }

        public override object Clone()
        {
            // The blank copy starts with an empty argument collection. Copy then replaces every
            // field from this one.
            SqlFormulaColumn copy = new SqlFormulaColumn(null, null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlExpression obj)
        {
            base.Copy(obj);
            SqlFormulaColumn other = (SqlFormulaColumn)obj;
            // other.parameters is never null: the constructor and Copy are the only places that
            // set it.
            parameters = (SqlCollection<SqlExpression>)other.parameters.Clone();
            overClause = other.overClause == null ? null : (SqlOverClause)other.overClause.Clone();
            distinct = other.distinct;
        }
    }
}
