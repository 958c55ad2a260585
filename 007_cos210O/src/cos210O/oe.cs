using System;
using System.Data;
using System.Data.Common;

namespace cos210O {
	/// <summary>
	/// Base of MicrosoftProjectDataAdapter: DbDataAdapter's fill and update, with the batch size
	/// kept here (m, Q) and the adapter's errors raised through the provider's own exception.
	/// </summary>
	public abstract class oe : DbDataAdapter {
		int updateBatchSize = 1;

		internal int m() {
			return updateBatchSize;
		}

		internal void Q(int value) {
			if (value < 0) {
				throw new ArgumentOutOfRangeException("UpdateBatchSize");
			}
			updateBatchSize = value;
		}

		protected abstract DbException CreateDbException(string message, Exception innerException);

		protected abstract oq GetConnection();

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
