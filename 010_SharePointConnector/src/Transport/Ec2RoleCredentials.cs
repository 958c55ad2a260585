namespace SharePointConnector
{
	/// <summary>
	/// Ec2RoleCredentials: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class Ec2RoleCredentials
	{
		public string GetAccessKey()
		{
			throw new System.NotImplementedException("Ec2RoleCredentials.GetAccessKey");
		}

		public string GetExpiration()
		{
			throw new System.NotImplementedException("Ec2RoleCredentials.GetExpiration");
		}

		public string GetSecretKey()
		{
			throw new System.NotImplementedException("Ec2RoleCredentials.GetSecretKey");
		}

		public string GetSessionToken()
		{
			throw new System.NotImplementedException("Ec2RoleCredentials.GetSessionToken");
		}

		public void Load(RSSBus.RSBItem arg0)
		{
			throw new System.NotImplementedException("Ec2RoleCredentials.Load");
		}
	}
}
