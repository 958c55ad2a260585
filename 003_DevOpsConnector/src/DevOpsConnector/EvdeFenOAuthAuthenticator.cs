namespace DevOpsConnector
{
	// autorest.cs connect properties can treat a 401 in a special way.
	// Easiest way to do that is to instantiate a leveraged property in connect properties
	// Then look for results (namely, error codes)

	/// <summary>
	/// For authentication to the Azure API
	/// </summary>
	internal class EvdeFenOAuthAuthenticator : AzureAuthenticator
	{
		protected internal string AuthUrl = "AuthURL";

		public EvdeFenOAuthAuthenticator()
		{
		}

		public EvdeFenOAuthAuthenticator(string authUrl)
		{
			AuthUrl = authUrl;
		}

		public override DataRow2 BuildAuthRequest(IRequestContext input)
		{
			DataRow2 properties = base.BuildAuthRequest(input);

			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection) input.Di("connection");
			string grantType = connection.GetConnectionProperty("oauthgranttype");

			//Instantiate a smarter request handler if we'll have to autogen a code
			properties.KU("useEvdeFenCallback", "true");
			properties.KU("oauthendpointversion", "2.0");

			//this has no bearing whatsoever on the resources we are accessing - skip it.
			DataRow2 result;

			if (!StringUtil.QL(input.DD("scope")))
			{
				//We'll let the user define the scope (and not listen to us at all) but only when using Authorization code
				properties.KU("scope", input.DD("scope"));
			}
			else if (!StringUtil.QL(connection.GetConnectionProperty("scope")))
			{
				//We'll personally do our best job if nobody tells us what to ask for, but we'll allow it so we can test
				properties.KU("scope", connection.GetConnectionProperty("scope"));
			}

			result = properties;
			return result;
		}

		public override string GetTokenUrl()
		{
			return "";
		}

		public override string GetLoginUrl()
		{
			return "";
		}
	}
}
