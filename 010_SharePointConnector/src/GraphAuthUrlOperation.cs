using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector
{
	/// <summary>
	/// Implements the getAuthorizationUrl operation
	/// </summary>
	internal class GraphAuthUrlOperation : TokenAcquisitionOperation, RSSBus.RSBOperation
	{
		/// <summary>
		/// Executes the Operation.
		/// </summary>
		/// <param name="context">The Operation context to execute.</param>
		public override void Exec(RSSBus.RSBContext context)
		{
			// With "AuthURL", an empty scope input yields offline_access plus files.readwrite.all.
			RunOAuthFlow(context, new GraphAuthProvider("AuthURL"));
		}
	}
}
