/*
 * Token request builder that asks for a SAML 2 token type and takes the resource from the
 * context's Resource input.
 */
using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector {
  internal class SamlRequestBuilder : TokenRequestBuilder {
    private RSBContext context;
    public override RSBItem CreateRequestItem(RSBContext context) {
      this.context = context;
      RSBItem result = base.CreateRequestItem(context);
      result.SetAttr("param:requested_token_type", "urn:ietf:params:oauth:token-type:saml2");
      return result;
    }

    /// <summary>
    /// Uses the context saved by CreateRequestItem, so it must be called after that method; a
    /// failing Resource lookup yields null.
    /// </summary>
    public override string GetResourceName() {
      string b;
      try { 
        b = context.GetInput("Resource");
      } catch (RSBException) {
        b = null;
      } 

      return b;
    }
  }
}
