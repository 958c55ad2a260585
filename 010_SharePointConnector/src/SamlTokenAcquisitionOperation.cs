/*
 * Starts the authorization-URL flow of TokenAcquisitionOperation with a SamlRequestBuilder.
 */
using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector {
  internal class SamlTokenAcquisitionOperation : TokenAcquisitionOperation, RSBOperation {
    public override void Exec(RSBContext context)
    {
      RunOAuthFlow(context, new SamlRequestBuilder());
    }
  }
}
