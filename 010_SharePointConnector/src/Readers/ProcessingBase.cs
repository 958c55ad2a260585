namespace SharePointConnector
{
	/// <summary>
	/// ProcessingBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ProcessingBase
	{
		public System.Exception J;

		public void M()
		{
			throw new System.NotImplementedException("ProcessingBase.M");
		}
		public SharePointConnector.ErrorReporter G;
		public void q(RSSBus.RSBContext arg0)
		{
			throw new System.NotImplementedException("ProcessingBase.q");
		}
	}
}
