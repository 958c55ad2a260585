using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The JSON reading's part of a disconnect: the read begun by an earlier call (the cursor of the
	/// call's request) is ended; nothing is pushed.
	/// </summary>
	internal class JsonDisconnectOperation : BaseJsonOperation, RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			w(context);
			if (e != null)
			{
				e.End();
				e = null;
			}
		}
	}
}
