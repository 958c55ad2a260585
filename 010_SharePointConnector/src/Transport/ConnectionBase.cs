namespace SharePointConnector
{
	/// <summary>
	/// The owner a ListsService reports to (ConnectionProxy): a status message (Ev), a row of the
	/// response (dQ) and an error (BE) go on to the proxy's listener.
	/// </summary>
	internal class ConnectionBase
	{
		public void BE(int arg0, string arg1)
		{
			ConnectionProxy proxy = this as ConnectionProxy;
			if (proxy != null)
			{
				proxy.NotifyItemChanged(arg0, arg1);
			}
		}

		public void dQ(int arg0, string arg1, string arg2, string arg3)
		{
			ConnectionProxy proxy = this as ConnectionProxy;
			if (proxy != null)
			{
				proxy.NotifyRecordUpdated(arg0, arg1, arg2, arg3);
			}
		}

		public void Ev(string arg0)
		{
			ConnectionProxy proxy = this as ConnectionProxy;
			if (proxy != null)
			{
				proxy.NotifyMessage(arg0);
			}
		}
	}
}
