namespace SharePointConnector
{
	/// <summary>
	/// SinkAdapter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SinkAdapter
	{
		public SinkAdapter(object arg0)
		{
		}
	}
}
