namespace EvdeFen.Sql
{
    /// <summary>
    /// left UNION [ALL] | EXCEPT | INTERSECT right. ORDER BY and LIMIT written after the last
    /// query belong to the whole set.
    /// </summary>
    public class SqlSelectUnionStatement : SqlQueryStatement
    {
        private SqlQueryStatement left;
        private SqlQueryStatement right;
        private UnionType unionType;

        public SqlSelectUnionStatement(SqlQueryStatement left, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            this.left = left;
            if (left != null)
            {
                // The union uses the left query's column and table collections themselves, not
                // copies. Changes through either side show on both.
                columns = left.GetColumns();
                SetTables(left.GetTables());
            }
        }

        public SqlSelectUnionStatement(SqlQueryStatement left, UnionType unionType, SqlQueryStatement right, Dialect dialectProcessor)
            : this(left, dialectProcessor)
        {
            this.unionType = unionType;
            this.right = right;
        }

        public override StatementType GetStatementType()
        {
            return StatementType.SELECT;
        }

        public SqlQueryStatement GetLeft()
        {
            return left;
        }

        public SqlQueryStatement GetRight()
        {
            return right;
        }

        public UnionType GetUnionType()
        {
            return unionType;
        }

        public void SetRight(SqlQueryStatement right)
        {
            this.right = right;
        }

        public void SetUnionType(UnionType unionType)
        {
            this.unionType = unionType;
        }

        public void SetUnion(UnionType unionType, SqlQueryStatement right)
        {
            this.unionType = unionType;
            this.right = right;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            // Left is visited without a null check. A statement built with a null left must be
            // given one, for example through Copy, before it is visited.
            left.Accept(visitor);
            if (right != null)
            {
                right.Accept(visitor);
            }
        }

        public override object Clone()
        {
            // A null left skips the column and table setup. Copy fills both in afterwards.
            SqlSelectUnionStatement copy = new SqlSelectUnionStatement(null, null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlSelectUnionStatement other = (SqlSelectUnionStatement)obj;
            // Requires the source's left to be non-null. Right may be null.
            left = (SqlQueryStatement)other.left.Clone();
            right = other.right == null ? null : (SqlQueryStatement)other.right.Clone();
            unionType = other.unionType;
            // Rebinds the columns to the cloned left query's collection, so the copy shares
            // columns with its own left the same way the constructor does.
            columns = left.GetColumns();
        }
    }
}
