namespace SharePointConnector
{
	/// <summary>
	/// ResponseHandler: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ResponseHandler
	{
		public void G(object arg0, object arg1, RSSBus.RSBException arg2)
		{
			throw new System.NotImplementedException("ResponseHandler.G");
		}

		public void T(string arg0)
		{
			throw new System.NotImplementedException("ResponseHandler.T");
		}
	}
}
