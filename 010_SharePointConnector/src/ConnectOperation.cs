/*
 * Sends an OAuth connect request to the right cloud-storage provider. Exec reads the connection
 * from the context and picks the address. RunProviderOperation then builds one request item from
 * the connection and the input, chooses a protocol by the address prefix, and lets
 * ProviderSettings fill in provider-specific attributes. It then starts an authorization-URL call
 * or a token call, depending on the "operation" input. Most provider calls get this object as
 * their callback, so their results come back through FireItem, which relies on operationContext
 * having been saved by Exec first.
 */
using System;
using EvdeFen.Sql;
using RSSBus;
using SharePointConnector;

namespace SharePointConnector {
/// <summary>
/// Serves as both the operation and the callback for the provider calls it starts.
/// </summary>
internal class ConnectOperation: RSBOperation, RSBCallback {

    /// <summary>
    /// Set on each Exec and read by FireItem, so a FireItem that arrived before any Exec would
    /// dereference null.
    /// </summary>
    private RSBContext operationContext = null;

    public void Exec(RSBContext context) {
      operationContext = context;
      IDataConnection connection = (IDataConnection)context.GetObject("connection");
      // The address comes from DataSource first, then URI, then the operation input; StringUtil.IfEmpty
      // falls through to the next value when the earlier one is empty.
      string uri = StringUtil.IfEmpty(connection.GetConnectionProperty("DataSource"), StringUtil.IfEmpty(connection.GetConnectionProperty("URI"), context.GetInput("URI")));
      // Passes this instance as the outer callback so provider results return to FireItem.
      RunProviderOperation(uri, connection, context, this);
    }

    /// <summary>
    /// Each provider branch below returns right after its call, so at most one provider operation
    /// runs. An empty address or an unknown prefix leaves protocol empty and falls through to the
    /// generic calls at the end.
    /// </summary>
    private static void RunProviderOperation(string uri, IDataConnection c, RSBContext context, RSBCallback outerCallback) {

      RSBItem inputItem = context.CreateItem();
      TableLookup.b(inputItem, c);
      StringUtil.wK(context.GetInputItem(), inputItem, false);

      string protocol = "";
      if (!StringUtil.IsNullOrEmpty(uri)) {
        if (uri.ToLower().StartsWith("box")) {
          protocol = "box";
          ProviderSettings.ApplyBoxSettings(context, inputItem);
        }
        else if (uri.ToLower().StartsWith("gdrive")) {
          protocol = "gdrive";
          ProviderSettings.ApplyGdriveContext(context, inputItem);
        }
        else if (uri.ToLower().StartsWith("gs")) {
          protocol = "gdrive";
          ProviderSettings.ApplyGoogleSettings(context, inputItem);
        }
        else if (uri.ToLower().StartsWith("dropbox")) {
          protocol = "dropbox";
          ProviderSettings.ApplyDropboxConnection(context, inputItem);
        }
        else if (uri.ToLower().StartsWith("sprest")) {
          protocol = "sprest";
          ProviderSettings.ApplySpRestSettings(inputItem, context);
        }
        else if (uri.ToLower().StartsWith("onedrive")) {
          protocol = "onedrive";
          ProviderSettings.ApplyOneDriveSettings(context, inputItem);
        }
        else if (uri.ToLower().StartsWith("adl")) {
          protocol = "adl";
          ProviderSettings.ApplyStorageSource(context, inputItem);
        }
        else if (uri.ToLower().StartsWith("abfss")) {
          protocol = "abfss";
          ProviderSettings.ApplyDataLakeSettings(inputItem, c);
        }
        else if (uri.ToLower().StartsWith("azureblob")) {
          protocol = "azureblob";
          ProviderSettings.ApplyAdlSettings(inputItem, c);
        }
        else if (uri.ToLower().StartsWith("ibmobjectstorage")) {
          protocol = "ibmobjectstorage";
          ProviderSettings.ApplyIbmSettings(context, inputItem, c);
        }
        else if (!StringUtil.IsNullOrEmpty(c.GetConnectionProperty("SSOProperties"))) {
          SsoConfiguration.ApplySsoProperties(c, inputItem);
          AuthSchemeKind provider = SsoConfiguration.ResolveAuthScheme(c);
          if ((uri.ToLower().StartsWith("s3") && provider == AuthSchemeKind.AmazonS3)) {
            protocol = "s3";
          }
        }
      }


      string operation = context.GetInput("operation");

      // Protocols are compared against mixed-case names such as "GDrive" while the values set
      // above are lower case, so these checks depend on StringUtil.EqualsIgnoreCase treating them as equal.
      if (StringUtil.EqualsIgnoreCase(protocol, "box")) {
        // The Box calls pass no callback, unlike the other providers. A refresh is chosen only
        // when grant_type is exactly "REFRESH" (case-sensitive Equals), and the stored
        // oauthrefreshtoken is first copied to refresh_token.
        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
          ProviderSettings.RunAuthorizationUrlOperation(context, inputItem);
        }
        else if (!StringUtil.IsNullOrEmpty(inputItem.GetAttr("grant_type")) &&
            inputItem.GetAttr("grant_type").Equals("REFRESH")) {
          inputItem.SetAttr("refresh_token", inputItem.GetAttr("oauthrefreshtoken"));
          ProviderSettings.RunGrantRefresh(context, inputItem);
        }
        else {
          ProviderSettings.RunRefreshOperation(context, inputItem);
        }
        return;
      }
      else if (StringUtil.EqualsIgnoreCase(protocol, "GDrive") || StringUtil.EqualsIgnoreCase(protocol, "GS")) {
        // Mapping runs before the defaults, and ApplyGoogleDefaults fills only empty attributes,
        // so any value already present on the item survives.
        MapAuthorizeParams(inputItem);
        ApplyGoogleDefaults(inputItem);
        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
          ProviderSettings.RunGoogleAuthOperation(context, inputItem, outerCallback);
        }
        else {
          ProviderSettings.RunOAuthOperation(context, inputItem, outerCallback);
        }
        return;
      }
      else if (StringUtil.EqualsIgnoreCase(protocol, "Dropbox")) {

        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
          ProviderSettings.RunDropboxOperation(context, inputItem, outerCallback);
          return;
        }
        // Dropbox has three outcomes: the authorization URL, a refresh for
        // "RefreshOAuthAccessToken", and a token exchange for any other operation, including an
        // empty one.
        if (StringUtil.EqualsIgnoreCase(operation, "RefreshOAuthAccessToken")) {
          ProviderSettings.RunTokenRefreshOperation(context, inputItem, outerCallback);
        }
        else {
          ProviderSettings.RunTokenExchangeOperation(context, inputItem, outerCallback);
        }
        return;
      }
      else if (StringUtil.EqualsIgnoreCase(protocol, "SpRest")) {
        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
          ProviderSettings.RunSpRestOperation(context, inputItem, outerCallback);
          return;
        }
        else {
          ProviderSettings.RunSpRestRefreshOperation(context, inputItem, outerCallback);
        }
        return;
      }
      else if (StringUtil.EqualsIgnoreCase(protocol, "OneDrive")) {
        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
          ProviderSettings.RunOneDriveOperation(context, inputItem, outerCallback);
          return;
        }
        else {
          ProviderSettings.RunOneDriveRefreshOperation(context, inputItem, outerCallback);
        }
        return;
      }
      else if (StringUtil.EqualsIgnoreCase(protocol, "ADL") || StringUtil.EqualsIgnoreCase(protocol, "ABFSS")) {
        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
          ProviderSettings.RunAzureOperation(context, inputItem, outerCallback);
          return;
        }
        else {
          ProviderSettings.RunAzureRefreshOperation(context, inputItem, outerCallback);
          return;
        }
      }
      else if (StringUtil.EqualsIgnoreCase(protocol, "S3")) {
        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
          ProviderSettings.RunS3Operation(context, inputItem, outerCallback);
          return;
        }
        else {
          ProviderSettings.RunS3RefreshOperation(context, inputItem, outerCallback);
          return;
        }
      }
      else if (StringUtil.EqualsIgnoreCase(protocol, "AzureBlob")) {
        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
          ProviderSettings.RunAzureBlobOperation(context, inputItem, outerCallback);
          return;
        }
        else {
          ProviderSettings.RunAzureBlobRefreshOperation(context, inputItem, outerCallback);
          return;
        }
      }
      else if (StringUtil.EqualsIgnoreCase(protocol, "ibmobjectstorage")) {
        // IBM acts only on GetOAuthAccessToken; any other operation returns without a call.
        if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAccessToken")) {
          ProviderSettings.RunIbmOperation(context, inputItem, outerCallback);
        }
        return;
      }

      // Generic path for an empty or unmatched protocol; these calls pass no callback. A
      // grant_type of exactly "REFRESH" is copied into GrantType before the access-token call.
      if (StringUtil.EqualsIgnoreCase(operation, "GetOAuthAuthorizationURL")) {
        context.Call(new GetAuthUrlOp(), inputItem);
      }
      else {
        if (!StringUtil.IsNullOrEmpty(inputItem.GetAttr("grant_type")) &&
            inputItem.GetAttr("grant_type").Equals("REFRESH")) {
          inputItem.SetAttr("GrantType", "REFRESH");
        }
        context.Call(new GetAccessTokenOp(), inputItem);
      }
    }
    /// <summary>
    /// Receives result items from provider calls started with this callback. Each item goes through
    /// OAuthRequestBuilder.MigrateLegacyTokenAttrs, then a push through the context saved by Exec.
    /// </summary>
    public void FireItem(RSBItem item) {
      OAuthRequestBuilder.MigrateLegacyTokenAttrs(item);
      operationContext.PushItem();
    }

    public string Info() {
      return "";
    }

    /// <summary>
    /// Sets authmode WEB, the Drive plus Cloud Storage full-control scope, and OFFLINE access_type,
    /// each only when empty; a caller-supplied scope, for example, is kept as is.
    /// </summary>
    private static void ApplyGoogleDefaults(RSBItem inputItem) {
      if (StringUtil.IsNullOrEmpty(inputItem.GetAttr("authmode")))
        inputItem.SetAttr("authmode", "WEB");
      if (StringUtil.IsNullOrEmpty(inputItem.GetAttr("scope")))
        inputItem.SetAttr("scope", "https://www.googleapis.com/auth/drive https://www.googleapis.com/auth/devstorage.full_control");
      if (StringUtil.IsNullOrEmpty(inputItem.GetAttr("access_type")))
        inputItem.SetAttr("access_type", "OFFLINE");
    }
    private static void MapAuthorizeParams(RSBItem inputItem) {
      OAuthRequestBuilder.MapOAuthAuthorizeParams(inputItem);
    }
}
}
