using System;
using System.Data;
using System.Data.Common;

namespace SharePointDataProvider
{
    /// <summary>
    /// Base of SharePointDataAdapter: DbDataAdapter's fill and update, with the batch size kept
    /// here and the adapter's errors raised through the provider's own exception.
    /// </summary>
    public abstract class DataAdapterBase : DbDataAdapter
    {
        /// <summary>
        /// The batch size starts at 1.
        /// </summary>
        private int updateBatchSize = 1;

        /// <summary>The update batch size.</summary>
        internal int X()
        {
            return updateBatchSize;
        }

        internal void I(int value)
        {
            // Negative sizes are rejected; 0 is accepted.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("UpdateBatchSize");
            }
            updateBatchSize = value;
        }

        protected abstract DbException CreateDbException(string message, Exception innerException);

        protected abstract ConnectionBase GetConnection();

        /// <summary>
        /// Provider exceptions pass through unchanged. Anything else is wrapped by
        /// CreateDbException with its message and the original as inner exception.
        /// </summary>
        public override int Fill(DataSet dataSet)
        {
            try
            {
                return base.Fill(dataSet);
            }
            catch (DbException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw CreateDbException(ex.Message, ex);
            }
        }

        public override int Update(DataSet dataSet)
        {
            try
            {
                return base.Update(dataSet);
            }
            catch (DbException)
            {
                throw;
            }
            catch (DBConcurrencyException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw CreateDbException(ex.Message, ex);
            }
        }
    }
}
