using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.CData.OData;

namespace rds210v {
  /// <summary>
  /// Adapter base. GetUpdateBatchSizeCore and SetUpdateBatchSizeCore read and set UpdateBatchSize. With a batch size other than 1, the
  /// changed rows of an Update are sent in $batch requests of that many changes (0: all in one).
  /// </summary>
  public abstract class cc : DbDataAdapter {
    /// <summary>
    /// Defaults to 1, which sends each change on its own rather than in a $batch request.
    /// </summary>
    private int updateBatchSize = 1;
    private readonly List<ODataCommand> batch = new List<ODataCommand>();

    protected cc() : base() {
    }

    internal int GetUpdateBatchSizeCore() {
      return updateBatchSize;
    }

    /// <summary>
    /// Negative sizes are rejected; 0 is allowed and means all changes go in one request.
    /// </summary>
    internal void SetUpdateBatchSizeCore(int value) {
      if (value < 0)
        throw new ArgumentOutOfRangeException("UpdateBatchSize");
      updateBatchSize = value;
    }

    protected abstract ce GetConnection();

    protected abstract DbException CreateDbException(string message, Exception innerException);

    protected override void InitializeBatching() {
      batch.Clear();
    }

    protected override int AddToBatch(IDbCommand command) {
      ODataCommand c = (ODataCommand)command;
      // The adapter hands back the same command object for each row with new parameter values, so
      // a clone is kept to hold this row's values.
      ODataCommand copy = (ODataCommand)c.Clone();
      batch.Add(copy);
      return batch.Count - 1;
    }

    protected override int ExecuteBatch() {
      if (batch.Count == 0)
        return 0;
      try {
        // The first command sends the whole list. DbExceptions pass through unchanged; any other
        // exception is wrapped by the subclass.
        return batch[0].executeBatch(batch);
      }
      catch (DbException) {
        throw;
      }
      catch (Exception e) {
        throw CreateDbException(e.Message, e);
      }
    }

    protected override void ClearBatch() {
      batch.Clear();
    }

    protected override void TerminateBatching() {
      batch.Clear();
    }

    /// <summary>
    /// Every batched command is reported as one affected row with no error.
    /// </summary>
    protected override bool GetBatchedRecordsAffected(int commandIdentifier, out int recordsAffected, out Exception error) {
      recordsAffected = 1;
      error = null;
      return true;
    }

    /// <summary>
    /// commandIdentifier is the index that AddToBatch returned.
    /// </summary>
    protected override IDataParameter GetBatchedParameter(int commandIdentifier, int parameterIndex) {
      return batch[commandIdentifier].Parameters[parameterIndex];
    }
  }
}
