/*
 * Starts the authorization-URL request. RunOAuthFlow builds the request item from the builder,
 * creates an AzureOAuthConfiguration for the resource from GetResource, and calls ExecuteVariant.
 * Unlike OAuthOperationBase.RunAuthentication, it has no managed-identity branch and no tenant
 * checks, and it reads the grant type only from the connection's OAuthGrantType.
 */
using RSSBus;
using EvdeFen.Sql;
using System;

namespace SharePointConnector {
  internal class TokenAcquisitionOperation : RSBOperation {
    public void RunOAuthFlow(RSBContext context, TokenRequestBuilder builder) {
      var input = builder.CreateRequestItem(context);
      IDataConnection connection = (IDataConnection)context.GetObject("connection");
      var config = new AzureOAuthConfiguration(GetResource(connection, builder), input);
      // Builder overrides apply unless OAuthGrantType is CLIENT, compared without regard to case.
      if (StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthGrantType")) || !StringUtil.EqualsIgnoreCase(connection.GetConnectionProperty("OAuthGrantType"), "CLIENT")) {
        config.ResourceOverride = builder.GetResourceOverride();
        config.ScopeOverride = builder.GetScopeOverride();
      }
      config.UseEvdeFenCallback = StringUtil.ToBool(input.GetAttr("iscdataapp"), StringUtil.ToBool(input.GetAttr("UseEvdeFenCallback"), false));
      string prompt = input.GetAttr("prompt");
      // A missing prompt defaults to select_account, and the value is sent lower-cased as
      // param:prompt.
      if (StringUtil.IsNullOrEmpty(prompt)) prompt = "select_account";
      input.SetAttr("param:prompt", prompt.ToLower());
      config.ExecuteVariant(context, input);
    }

    public virtual string GetResource(IDataConnection connection, TokenRequestBuilder builder) {
      return builder.GetResourceName();
    }

    public virtual void Exec(RSBContext context) {}

    public string Info()
    {
      return "";
    }
  }
}
