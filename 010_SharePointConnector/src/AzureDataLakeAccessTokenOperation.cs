using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector
{
	/// <summary>
	/// Implements the getAccessToken operation.
	/// </summary>
	internal class AzureDataLakeAccessTokenOperation : OAuthOperationBase, RSSBus.RSBOperation
	{
		/// <summary>
		/// Executes the Operation.
		/// </summary>
		/// <param name="context">The Operation context to execute.</param>
		public void Exec(RSSBus.RSBContext context)
		{
			// Passing "AccessToken" as the operation id means the provider's AdminAuthURL scope
			// branch never applies here.
			RunAuthentication(context, new AzureDataLakeAuthProvider("AccessToken"));
		}
	}
}
