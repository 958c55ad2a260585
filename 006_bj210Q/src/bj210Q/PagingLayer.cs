using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The paging layer: the operations read every page the service has, so a SELECT's OFFSET and
    /// LIMIT (or TOP) are applied here to the rows that come back.
    /// </summary>
    class PagingLayer : DataAccessLayer {
        public PagingLayer(IDataConnection connection, IDataAccess inner) : base(connection, inner) { }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
            IResultSet result = Inner.ExecuteQuery(statement, parameters, behavior);
            var select = statement.GetQuery().GetQuery().GetStatement() as SqlQueryStatement;
            if (select == null || (select.GetLimit() < 0 && select.GetOffset() <= 0)) {
                return result;
            }
            return new Page(result, Math.Max(select.GetOffset(), 0), select.GetLimit());
        }

        /// <summary>The rows after the first skip ones, at most limit of them (no bound when negative).</summary>
        internal sealed class Page : ResultSetBase {
            private int skip;
            private int left;

            public Page(IResultSet inner, int skip, int limit) : base(inner) {
                this.skip = skip;
                left = limit;
            }

            public override bool Next() {
                for (; skip > 0; skip--) {
                    if (!_innerRS.Next()) {
                        return false;
                    }
                }
                if (left == 0) {
                    return false;
                }
                left--;
                return _innerRS.Next();
            }
        }
    }
}
