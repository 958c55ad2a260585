using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector
{
	/// <summary>
	/// Implements the getAccessToken operation.
	/// </summary>
	internal class GraphAccessTokenOperation : OAuthOperationBase, RSSBus.RSBOperation
	{
		/// <summary>
		/// Executes the Operation.
		/// </summary>
		/// <param name="context">The Operation context to execute.</param>
		public override void Exec(RSSBus.RSBContext context)
		{
			// With "AccessToken", the provider's admin scope branch never applies to token
			// requests.
			RunAuthentication(context, new GraphAuthProvider("AccessToken"));
		}
	}
}
