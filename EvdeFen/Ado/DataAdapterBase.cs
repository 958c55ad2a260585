using System;
using System.Data;
using System.Data.Common;

namespace EvdeFen.Ado {
	/// <summary>
	/// Base of the parts' data adapters: DbDataAdapter's fill and update, with the batch size kept here
	/// and the adapter's errors raised through the provider's own exception.
	/// </summary>
	public abstract class DataAdapterBase : DbDataAdapter {
		int updateBatchSize = 1;

		protected int GetUpdateBatchSize() {
			return updateBatchSize;
		}

		protected void SetUpdateBatchSize(int value) {
			if (value < 0) {
				throw new ArgumentOutOfRangeException("UpdateBatchSize");
			}
			updateBatchSize = value;
		}

		protected abstract DbException CreateDbException(string message, Exception innerException);

		public override int Fill(DataSet dataSet) {
			try {
				return base.Fill(dataSet);
			} catch (DbException) {
				throw;
			} catch (Exception ex) {
				throw CreateDbException(ex.Message, ex);
			}
		}

		public override int Update(DataSet dataSet) {
			try {
				return base.Update(dataSet);
			} catch (DbException) {
				throw;
			} catch (DBConcurrencyException) {
				throw;
			} catch (Exception ex) {
				throw CreateDbException(ex.Message, ex);
			}
		}
	}
}
