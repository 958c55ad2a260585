namespace dcp210L {
	/// <summary>
	/// Base of AccessDataAdapter: the shared fill and update, with this part's connection.
	/// </summary>
	public abstract class DataAdapterBase : EvdeFen.Ado.DataAdapterBase {
		protected abstract ConnectionBase GetConnection();
	}
}
