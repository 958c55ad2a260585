/*
 * Specializes the stored-procedure statement for the EXEC form. The procedure table is taken from
 * the query's EXEC clause, and parameters go straight to the shared binder without the base
 * class's renaming or strict checks. Loading fetches only the procedure info and leaves the
 * parameter-to-expression mapping of the base class unset.
 */
using EvdeFen.Sql;
using System;

namespace Cluster.Failover
{
  internal sealed class ExecProcedureStatement : ProcedureStatementBase
  {
    protected
      internal override SqlTable GetProcedureTable
      (
      )
    {
      SqlTable table = Query.GetExec().GetTable();
      return table;
    }
    protected internal override void BindParameters()
    {
      //
      // NOTE: Pay attention we are binding to the Q.GetExec().GetParameterList() which is the parameter list from the EXEC clause.
      //

      BindParameters(Query, base.L
      , avj.GetParameterBinding());
    }
    protected
      internal override void LoadProcedure
      (
      )
    {
      ValidateProcedureExists();

      // The existence check above runs first, so with strict validation on, a missing procedure
      // fails there before any info is fetched.
      if (null == this.Procedure)
      {
        SqlTable
          oTable = GetProcedureTable();
        try
        {
          this.Procedure = avj.GetProcedureInfo(oTable.GetCatalog(), oTable.GetSchema(), oTable.GetName());
        }
        catch (Exception _e_)
        {
          // Any lookup failure is wrapped so callers see one exception type carrying the original
          // as its inner exception.
          throw new DataAccessException("StoredProcedureStatement", ErrorMessages.GetMessage(_e_), _e_);
        }
      }
    }
  }
}
