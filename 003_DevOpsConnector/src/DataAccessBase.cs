using DevOpsConnector;

// The request executor base that DevOpsConnector.DataAccessBase names as global::DataAccessBase:
// DefaultRequestExecutor, NewHttpExecutor and LegacyHttpExecutor derive from it, and
// RetryingDataAccess wraps one. ExecuteWithRetry sends the request; the rows it read are then
// taken with QueryRows.
internal abstract class DataAccessBase {
	public virtual void ExecuteWithRetry() {
	}

	public virtual ItemList<DataRow2> QueryWithRetry() {
		ExecuteWithRetry();
		return QueryRows();
	}

	public virtual ItemList<DataRow2> QueryRows() {
		return new ItemList<DataRow2>();
	}
}
