/*
 * Requests an access token by passing an "AccessToken" authenticator to the inherited Authenticate
 * routine.
 */
namespace DevOpsConnector
{
	/// <summary>
	/// AccessToken
	/// </summary>
	internal class AccessTokenAuthHandler : AzureAuthHandler, IOperation
	{

		public void Execute(IRequestContext exec)
		{
			Authenticate(exec, new EvdeFenOAuthAuthenticator("AccessToken"));
		}
	}
}
