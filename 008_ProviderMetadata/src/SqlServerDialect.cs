/*
 * Writes SQL Server text for one case only: a constant column wrapping a parameter value whose
 * name starts with "@@", such as @@ROWCOUNT, comes out as that name, and every other expression
 * gives null. Instance is the shared copy that statement building uses.
 */
using System;
using EvdeFen.Sql;

namespace ProviderMetadata {
    sealed class SqlServerDialect : EvdeFen.Sql.Dialect {
  public override string WriteTerm(EvdeFen.Sql.SqlExpression c) {
    bool h = !((object) c is EvdeFen.Sql.SqlConstantColumn);
    if (!h) {
      EvdeFen.Sql.SqlConstantColumn j = ((EvdeFen.Sql.SqlConstantColumn) c);
      h = !(j.GetExpr() is EvdeFen.Sql.SqlValueExpression);
      if (!h) {
        EvdeFen.Sql.SqlValueExpression k = ((EvdeFen.Sql.SqlValueExpression) j.GetExpr());
        h = !k.IsParameter() || !k.GetParameterName().StartsWith("@@");
        if (!h) {
          return k.GetParameterName();
        }
      }
    }
    return null;
  }
  public static SqlServerDialect Instance = new SqlServerDialect();
}
}
