/*
 * Builds the OAuth authorization URL by passing an "AuthURL" authenticator to the inherited
 * Authorize routine.
 */
using EvdeFen.Sql;
namespace DevOpsConnector
{
	/// <summary>
	/// AuthURL
	/// </summary>
	internal class AuthUrlOAuthHandler : OAuthRedirectHandler, IOperation
	{

		public void Execute(IRequestContext a)
		{
			Authorize(a, new EvdeFenOAuthAuthenticator("AuthURL"));
		}
	}
}
