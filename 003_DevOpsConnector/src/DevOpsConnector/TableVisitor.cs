/*
 * Walks the tables of a statement and calls the resolver's xD for each one before the base
 * SqlModifier visit. A SELECT contributes all of its tables; any other statement contributes only
 * its single table, if it has one.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal sealed class TableVisitor : SqlModifier
    {
        private ColumnResolver resolver;

        public TableVisitor(ColumnResolver a)
        {
            this.resolver= a;
        }

        public void VisitStatement(SqlStatement a)
        {
            _clause = CLAUSE_TYPE.TABLE;
            if (a is SqlSelectStatement q)
            {
                this.Visit<SqlTable>(q.GetTables());
            }
            else if (a.GetTable() != null)
            {
                Visit(a.GetTable());
            }
        }

        protected override SqlTable Visit(SqlTable a)
        {
            this.resolver.xD(null, a);
            return base.Visit(a);
        }
    }
}
