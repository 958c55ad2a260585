namespace SharePointConnector
{
	/// <summary>
	/// XmlHandle: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class XmlHandle
	{
		public void q()
		{
			throw new System.NotImplementedException("XmlHandle.q");
		}
	}
}
