namespace SharePointConnector
{
	/// <summary>
	/// SamlRoleCredentials: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SamlRoleCredentials
	{
		public void Execute(SharePointConnector.ConnectionInfo arg0, RSSBus.RSBItem arg1)
		{
			throw new System.NotImplementedException("SamlRoleCredentials.Execute");
		}

		public string GetAccessKey()
		{
			throw new System.NotImplementedException("SamlRoleCredentials.GetAccessKey");
		}

		public string GetExpiration()
		{
			throw new System.NotImplementedException("SamlRoleCredentials.GetExpiration");
		}

		public string GetSecretKey()
		{
			throw new System.NotImplementedException("SamlRoleCredentials.GetSecretKey");
		}

		public string GetSessionToken()
		{
			throw new System.NotImplementedException("SamlRoleCredentials.GetSessionToken");
		}
	}
}
