using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A FROM item: a named table (catalog.schema.name), a nested query, a nested join in
    /// parentheses or a table-valued function, with its alias and the join that follows it.
    /// Joins chain: each joined table carries the join after it.
    /// </summary>
    public class SqlTable : ISqlCloneable, ISqlElement
    {
        private string catalog;
        private string schema;
        private string name;
        private string alias;
        private SqlJoin join;
        private SqlTable nestedJoin;
        private SqlQueryStatement query;
        private SqlFormulaColumn tableValueFunction;
        private SqlCrossApply crossApply;
        private SqlPIVOT pivot;

        public SqlTable(string name)
            : this(null, null, name, null)
        {
        }

        public SqlTable(string name, string alias)
            : this(null, null, name, alias)
        {
        }

        /// <summary>
        /// A nested join in parentheses under an alias.
        /// </summary>
        public SqlTable(string alias, SqlTable nestedJoin)
            : this(null, null, null, alias, null, nestedJoin, null, null, null, null)
        {
        }

        /// <summary>
        /// A nested query under an alias, which also names it.
        /// </summary>
        public SqlTable(SqlQueryStatement query, string alias)
            : this(null, null, alias, alias, null, null, query, null, null, null)
        {
        }

        public SqlTable(string catalog, string schema, string name)
            : this(catalog, schema, name, null)
        {
        }

        public SqlTable(string catalog, string schema, string name, string alias)
            : this(catalog, schema, name, alias, null, null, null, null, null, null)
        {
        }

        /// <summary>
        /// Unlike the two-argument query constructor, the name and the alias are kept separately
        /// here.
        /// </summary>
        public SqlTable(SqlQueryStatement query, string name, string alias)
            : this(null, null, name, alias, null, null, query, null, null, null)
        {
        }

        public SqlTable(string catalog, string schema, string name, string alias, SqlJoin join, SqlTable nestedJoin, SqlQueryStatement query, SqlFormulaColumn tableValueFunction, SqlCrossApply crossApply, SqlPIVOT pivot)
        {
            this.catalog = catalog;
            this.schema = schema;
            this.name = name;
            this.alias = alias;
            this.join = join;
            this.nestedJoin = nestedJoin;
            this.query = query;
            this.tableValueFunction = tableValueFunction;
            this.crossApply = crossApply;
            this.pivot = pivot;
        }

        public string GetCatalog()
        {
            return catalog;
        }

        public string GetSchema()
        {
            return schema;
        }

        public string GetName()
        {
            return name;
        }

        public void SetName(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The alias when one was given, else the name.
        /// </summary>
        public string GetAlias()
        {
            // An empty alias counts as none, so the name is returned.
            return HasAlias() ? alias : name;
        }

        public bool HasAlias()
        {
            return !string.IsNullOrEmpty(alias);
        }

        public void SetAlias(string alias)
        {
            this.alias = alias;
        }

        /// <summary>
        /// catalog.schema.name with the empty parts left out.
        /// </summary>
        public string GetFullName()
        {
            // Examples: schema dbo with name T gives dbo.T. Catalog c, schema s and name T give
            // c.s.T. Catalog c with no schema gives c..T, keeping an empty schema slot.
            string result = name ?? "";
            if (!string.IsNullOrEmpty(schema))
            {
                result = schema + "." + result;
            }
            if (!string.IsNullOrEmpty(catalog))
            {
                result = catalog + "." + (string.IsNullOrEmpty(schema) ? "." : "") + result;
            }
            return result;
        }

        /// <summary>
        /// The full name with each part in the quote character, e.g. "dbo"."T".
        /// </summary>
        public string GetFullName(char quote)
        {
            return GetFullName(quote, quote);
        }

        public string GetFullName(char open, char close)
        {
            // Unlike the unquoted form, an empty schema is dropped with no empty slot: catalog c
            // and name T give "c"."T". A null name gives an empty quoted part, "".
            string result = open + (name ?? "") + close;
            if (!string.IsNullOrEmpty(schema))
            {
                result = open + schema + close + "." + result;
            }
            if (!string.IsNullOrEmpty(catalog))
            {
                result = open + catalog + close + "." + result;
            }
            return result;
        }

        public SqlJoin GetJoin()
        {
            return join;
        }

        public void SetJoin(SqlJoin join)
        {
            this.join = join;
        }

        public bool HasJoin()
        {
            return join != null;
        }

        public SqlTable GetNestedJoin()
        {
            return nestedJoin;
        }

        /// <summary>
        /// The table behind the alias: for a nested join, its first table; for a nested query,
        /// the table it reads (followed down); else this table.
        /// </summary>
        public SqlTable Resolve()
        {
            // The method recurses. A nested join resolves through its first table. A nested query
            // resolves through its statement's single table, which for a query is its first FROM
            // item. A table-valued function item returns itself.
            if (nestedJoin != null)
            {
                return nestedJoin.Resolve();
            }
            if (query != null && query.GetTable() != null)
            {
                return query.GetTable().Resolve();
            }
            return this;
        }

        public SqlQueryStatement GetQuery()
        {
            return query;
        }

        public SqlFormulaColumn GetTableValueFunction()
        {
            return tableValueFunction;
        }

        public SqlCrossApply GetCrossApply()
        {
            return crossApply;
        }

        public void SetCrossApply(SqlCrossApply crossApply)
        {
            this.crossApply = crossApply;
        }

        public bool HasCrossApply()
        {
            return crossApply != null;
        }

        public SqlPIVOT GetPivot()
        {
            return pivot;
        }

        public bool IsNestedJoinTable()
        {
            return nestedJoin != null;
        }

        public bool IsNestedQueryTable()
        {
            return query != null;
        }

        public bool IsFunctionValueTable()
        {
            return tableValueFunction != null;
        }

        /// <summary>
        /// True for a plain named table read from the source.
        /// </summary>
        public bool IsSourceTable()
        {
            // Cross apply and pivot do not affect this answer. Only a nested join, a nested query
            // or a table function makes the item something other than a source table.
            return nestedJoin == null && query == null && tableValueFunction == null;
        }

        public void Accept(ISqlQueryVisitor visitor)
        {
            // Visit order is this item, then its nested query, its nested join, and then the
            // joined table followed by the join condition. The joined table carries the rest of
            // the chain. The table function, cross apply and pivot are not visited.
            visitor.Visit(this);
            if (query != null)
            {
                query.Accept(visitor);
            }
            if (nestedJoin != null)
            {
                nestedJoin.Accept(visitor);
            }
            if (join != null)
            {
                join.GetTable().Accept(visitor);
                if (join.GetCondition() != null)
                {
                    join.GetCondition().Accept(visitor);
                }
            }
        }

        public object Clone()
        {
            // Clones the join chain, the nested parts, the function and the cross apply. The pivot
            // object is shared with the original, not copied.
            return new SqlTable(catalog, schema, name, alias,
                join == null ? null : (SqlJoin)join.Clone(),
                nestedJoin == null ? null : (SqlTable)nestedJoin.Clone(),
                query == null ? null : (SqlQueryStatement)query.Clone(),
                tableValueFunction == null ? null : (SqlFormulaColumn)tableValueFunction.Clone(),
                crossApply == null ? null : (SqlCrossApply)crossApply.Clone(),
                pivot);
        }

        public override string ToString()
        {
            // Gives the unquoted full name, with the same empty-schema rule as GetFullName().
            return GetFullName();
        }
    }
}
