namespace SharePointConnector
{
	/// <summary>
	/// SamlAuthenticator: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SamlAuthenticator
	{
		public SamlAuthenticator(SharePointConnector.ConnectionInfo arg0, string arg1)
		{
		}
		public string GetSamlResponse(object arg0)
		{
			throw new System.NotImplementedException("SamlAuthenticator.GetSamlResponse");
		}
	}
}
