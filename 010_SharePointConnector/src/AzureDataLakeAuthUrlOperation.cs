using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector
{
	/// <summary>
	/// Implements the getAuthorizationUrl operation
	/// </summary>
	internal class AzureDataLakeAuthUrlOperation : TokenAcquisitionOperation, RSSBus.RSBOperation
	{
		/// <summary>
		/// Executes the Operation.
		/// </summary>
		/// <param name="context">The Operation context to execute.</param>
		public void Exec(RSSBus.RSBContext context)
		{
			// "AuthURL" matches the provider's default id, so an empty scope input gets the
			// delegated user_impersonation scope.
			RunOAuthFlow(context, new AzureDataLakeAuthProvider("AuthURL"));
		}
	}
}
