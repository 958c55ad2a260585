using System;
using System.Data.Common;

namespace SharePointConnector
{
    /// <summary>
    /// The ADO.NET adapter base of RESTDataAdapter: DbDataAdapter with the batch size it keeps and
    /// the provider's own exceptions and connection.
    /// </summary>
    public abstract class DataAdapterBase : DbDataAdapter
    {
        private int updateBatchSize = 1;

        protected int GetUpdateBatchSize()
        {
            return updateBatchSize;
        }

        protected void SetUpdateBatchSize(int value)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("value", "The batch size cannot be negative.");
            }
            updateBatchSize = value;
        }

        protected abstract DbException CreateDbException(string message, Exception innerException);

        protected abstract ConnectionBase3 GetConnection();
    }
}
