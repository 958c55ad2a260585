using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A condition the server cannot run, kept for the client side, with its rank.</summary>
    class ClientCondition {
        public SqlExpression Expression; public OperationRank Rank;
        public ClientCondition(SqlExpression expression, OperationRank rank) { Expression = expression; Rank = rank; }
    }
}
