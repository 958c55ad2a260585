using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>The always-true condition that marks a filter to run on the client.</summary>
    static class ClientFilterMarker { public static readonly SqlExpression Condition = new SqlCriteria(new SqlValueExpression(new SqlValue(SqlValueType.BOOLEAN, true))); }
}
