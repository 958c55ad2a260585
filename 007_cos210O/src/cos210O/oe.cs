namespace cos210O {
	/// <summary>
	/// Base of MicrosoftProjectDataAdapter: the shared fill and update, with the batch size under
	/// this part's names (m, Q) and this part's connection.
	/// </summary>
	public abstract class oe : EvdeFen.Ado.DataAdapterBase {
		internal int m() {
			return GetUpdateBatchSize();
		}

		internal void Q(int value) {
			SetUpdateBatchSize(value);
		}

		protected abstract oq GetConnection();
	}
}
