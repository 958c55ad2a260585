/*
 * Tracks a statement's execution state behind a lock object and decides when to ask an attached
 * QueryKiller to cancel. Cancellation is requested only while a killer is attached and the state
 * reads Idle.
 */
using System;
using System.Net.Sockets;

namespace ProviderMetadata {
  internal sealed class QueryExecutionState : StateHolder {
    private Object syncRoot = new Object();
    private ExecutionState state = ExecutionState.Idle;
    private QueryKiller killer;
    private EvdeFen.Sql.StatementType statementType;
    private bool firstSelectSeen;

    public void AttachKiller(QueryKiller p_CancelHandler) {
      this.killer = p_CancelHandler;
    }

    public void SetStatementType(EvdeFen.Sql.StatementType p_StatementType) {
      this.statementType = p_StatementType;
    }

    /// <summary>
    /// Only SELECT statements are handled: the first idle call just sets the flag, so cancellation
    /// is requested from the second idle call on.
    /// </summary>
    public void CancelFirstSelect() {
      if ((killer != null) && (GetState() == ExecutionState.Idle)) {
        if (statementType == EvdeFen.Sql.StatementType.SELECT) {
          if (firstSelectSeen) {
            killer.RequestCancel();
          } else {
            firstSelectSeen = true;
          }
        }
      }
    }

    public void CancelIfIdle() {
      if ((killer != null) && (GetState() == ExecutionState.Idle)) {
        killer.RequestCancel();
      }
    }

    /// <summary>
    /// Reads the state field without taking syncRoot, unlike CancelIfIdle.
    /// </summary>
    public void CancelIfIdleUnlocked() {
      if ((killer != null) && (state == ExecutionState.Idle)) {
        killer.RequestCancel();
      }
    }

    public void MarkRunning() {
      state = ExecutionState.Init;
    }

    public ExecutionState GetState() {
      ExecutionState l_Return;

      lock (syncRoot) {
        l_Return = state;
      }

      return (l_Return);
    }

    public Object GetSyncRoot() {
      return (syncRoot);
    }

    public void SetState(ExecutionState p_Status) {
      lock (syncRoot) {
        state = p_Status;
      }
    }
  }
}
