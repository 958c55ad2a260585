/*
 * Holds the static steps that ConnectOperation uses to prepare and start provider OAuth calls. The
 * Apply and Copy methods fill attributes on a request item from connection properties, mostly only
 * where the item has no value yet, with fixed fallbacks for some. Each Run method hands the item
 * to one provider operation through context.Call and passes the caller's callback when one is
 * given. ConnectOperation runs an Apply step and then a Run step on the same item.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector {
internal class ProviderSettings {
    
    /// <summary>
    /// Item values win over connection properties. The item's OAuthVersion is copied to version;
    /// otherwise the connection's OAuthVersion is used only when version is empty or "disabled"
    /// (any case) and the connection value is not "disabled". For example, version "Disabled" with
    /// a connection value of "2.0" becomes "2.0". Token, secret, client and browser settings are
    /// copied only into empty attributes.
    /// </summary>
    public static void CopyOAuthSettings(RSBItem txn, IDataConnection connObject) {
      if (!StringUtil.IsNullOrEmpty(txn.GetAttr("OAuthVersion"))) {
        txn.SetAttr("version", txn.GetAttr("OAuthVersion"));
      }
      else if ((StringUtil.IsNullOrEmpty(txn.GetAttr("version")) || txn.GetAttr("version").ToLower().Equals("disabled")) &&
          !StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("OAuthVersion")) && !connObject.GetConnectionProperty("OAuthVersion").ToLower().Equals("disabled")) {
        txn.SetAttr("version", connObject.GetConnectionProperty("OAuthVersion"));
      }

      if (StringUtil.IsNullOrEmpty(txn.GetAttr("token")) && !StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("OAuthAccessToken"))) {
        txn.SetAttr("token", connObject.GetConnectionProperty("OAuthAccessToken"));
      }

      if (StringUtil.IsNullOrEmpty(txn.GetAttr("token_secret")) && !StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("OAuthAccessTokenSecret"))) {
        txn.SetAttr("token_secret", connObject.GetConnectionProperty("OAuthAccessTokenSecret"));
      }

      if (StringUtil.IsNullOrEmpty(txn.GetAttr("client_id")) && !StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("OAuthClientId"))) {
        txn.SetAttr("client_id", connObject.GetConnectionProperty("OAuthClientId"));
      }

      if (StringUtil.IsNullOrEmpty(txn.GetAttr("client_secret")) && !StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("OAuthClientSecret"))) {
        txn.SetAttr("client_secret", connObject.GetConnectionProperty("OAuthClientSecret"));
      }

      if (StringUtil.IsNullOrEmpty(txn.GetAttr("launch_browser_cmd")) && !StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("OAuthLaunchBrowserCmd"))) {
        txn.SetAttr("launch_browser_cmd", connObject.GetConnectionProperty("OAuthLaunchBrowserCmd"));
      }
    }

    public static void CopyS3Settings(RSBItem inputItem, IDataConnection connection) {
      // The connection's AmazonS3Region fills Region only when the item has none. A region that credential
      // resolution returns then replaces any region set here.
      if (StringUtil.IsNullOrEmpty(inputItem.GetAttr("Region")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("AmazonS3Region"))) {
        inputItem.SetAttr("Region", connection.GetConnectionProperty("AmazonS3Region"));
      }

      AwsCredentialResolver.ResolveCredentials(inputItem, (ConnectionInfo)(object)connection);
      if (!StringUtil.IsNullOrEmpty(inputItem.GetAttr("AWSResolvedRegion"))) {
        inputItem.SetAttr("Region", inputItem.GetAttr("AWSResolvedRegion"));
      }
      else if (!StringUtil.IsNullOrEmpty(inputItem.GetAttr("Region"))) {
        inputItem.SetAttr("Region", RegionResolver.F(inputItem.GetAttr("Region")));
      }
    }
    /// <summary>
    /// Credentials are resolved first, and the region logic then overwrites Region.
    /// OracleObjectStorage defaults to us-ashburn-1 and S3CompatibleStorage to us-east-1, and the
    /// connection's Region wins over either. For any other adapter, Region is set only when the
    /// connection has one. For example, Oracle with no connection Region gives "us-ashburn-1".
    /// </summary>
    public static void ApplyOracleRegion(RSBContext context, RSBItem inputItem, IDataConnection connection, EntryKind adapter) {
      AwsCredentialResolver.ResolveCredentials(inputItem, (ConnectionInfo)(object)connection);
      string region = null;

      if (adapter == EntryKind.OracleObjectStorage) {
        region = "us-ashburn-1";
        if (StringUtil.IsNullOrEmpty(inputItem.GetAttr("OracleNamespace")) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OracleNamespace"))) {
          inputItem.SetAttr("OracleNamespace", connection.GetConnectionProperty("OracleNamespace"));
        }
      }
      else if (adapter == EntryKind.S3CompatibleStorage) {
        region = "us-east-1";
      }

      if (region != null) {
        inputItem.SetAttr("Region", StringUtil.IfEmpty(connection.GetConnectionProperty("Region"), region));
      }
      else if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("Region"))) {
        inputItem.SetAttr("Region", connection.GetConnectionProperty("Region"));
      }

      // UseVirtualHosting defaults to "true" and is set only when the item has none.
      if (StringUtil.IsNullOrEmpty(inputItem.GetAttr("UseVirtualHosting"))) {
          inputItem.SetAttr("UseVirtualHosting", StringUtil.IfEmpty(connection.GetConnectionProperty("UseVirtualHosting"), "true"));
      }
    }
    public static void ApplyConnectionDefaults(RSBItem txn, IDataConnection connObject) {
      BoxConnectionSettings.ApplyBoxSettings(connObject, txn);
    }
    public static void ApplyBoxSettings(RSBContext context, RSBItem inputItem) {
      BoxConnectionSettings.ApplyBoxSettingsFromContext(context, inputItem);
    }
    public static void RunAuthorizationUrlOperation(RSBContext context, RSBItem inputItem) {
      context.Call(new AuthorizationUrlOperation(), inputItem);
    }
    public static void RunRefreshOperation(RSBContext context, RSBItem inputItem) {
      context.Call(new RefreshTokenOperation(), inputItem);
    }
    public static void RunGrantRefresh(RSBContext context, RSBItem inputItem) {
      context.Call(new RefreshGrantOperation(), inputItem);
    }
    public static void ApplyGdriveSettings(RSBItem txn, IDataConnection connection) {
      GoogleDriveSettings.ApplyDriveSettings(connection, txn);
    }
    public static void ApplyGdriveContext(RSBContext context, RSBItem inputItem) {
      GoogleDriveSettings.ApplyDriveSettingsFromContext(context, inputItem);
    }
    public static void RunGoogleAuthOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new GoogleAuthOperation(), inputItem, callback);
    }
    public static void RunOAuthOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new OAuthTokenOperation(), inputItem, callback);
    }
    /// <summary>
    /// Runs the Dropbox settings step with no context, then always sets IncludeTeamResources, to
    /// "false" when the connection property is empty.
    /// </summary>
    public static void ApplyDropboxTeamSettings(RSBItem txn, IDataConnection connection) {
      new DropboxSettings().Execute(null, connection, txn);
      txn.SetAttr("IncludeTeamResources", StringUtil.IfEmpty(connection.GetConnectionProperty("IncludeDropboxTeamResources"), "false"));
    }
    public static void ApplyDropboxConnection(RSBContext context, RSBItem inputItem) {
      // Takes the connection from the context's "connection" object, the same object Exec reads.
      new DropboxSettings().Execute(context, (IDataConnection)context.GetObject("connection"), inputItem);
    }
    public static void RunDropboxOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new DropboxTokenOperation(), inputItem, callback);
    }
    public static void RunTokenRefreshOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new DropboxRefreshOperation(), inputItem, callback);
    }
    public static void RunTokenExchangeOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new DropboxExchangeOperation(), inputItem, callback);
    }
    /// <summary>
    /// Shared by the Azure storage paths. The account comes from the first non-empty of the item's
    /// account, AzureStorageAccount, AzureAccount and Account. The access key and the shared access
    /// signature each try the prefixed property before the plain one, and each fills only an empty
    /// attribute.
    /// </summary>
    private static void ApplyAzureAccountSettings(RSBItem inputItem, IDataConnection connObject) {
      inputItem.SetAttr("account", StringUtil.IfEmpty(inputItem.GetAttr("account"), StringUtil.IfEmpty(connObject.GetConnectionProperty("AzureStorageAccount"), StringUtil.IfEmpty(connObject.GetConnectionProperty("AzureAccount"), connObject.GetConnectionProperty("Account")))));
      if (StringUtil.IsNullOrEmpty(inputItem.GetAttr("accesskey"))) {
        if (!StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("AzureAccessKey"))) {
          inputItem.SetAttr("accesskey", connObject.GetConnectionProperty("AzureAccessKey"));
        }
        else if (!StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("accesskey"))) {
          inputItem.SetAttr("accesskey", connObject.GetConnectionProperty("accesskey"));
        }
      }
      if (StringUtil.IsNullOrEmpty(inputItem.GetAttr("AzureSharedAccessSignature"))) {
        if (!StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("AzureSharedAccessSignature"))) {
          inputItem.SetAttr("AzureSharedAccessSignature", connObject.GetConnectionProperty("AzureSharedAccessSignature"));
        }
        else if (!StringUtil.IsNullOrEmpty(connObject.GetConnectionProperty("SharedAccessSignature"))) {
          inputItem.SetAttr("AzureSharedAccessSignature", connObject.GetConnectionProperty("SharedAccessSignature"));
        }
      }

      // AzureEnvironment is always overwritten from the connection, with GLOBAL when unset, so a
      // value already on the item is not kept.
      inputItem.SetAttr("AzureEnvironment", StringUtil.IfEmpty(connObject.GetConnectionProperty("AzureEnvironment"), "GLOBAL"));
    }

    public static void ApplyStorageSource(RSBContext context, RSBItem inputItem) {
      // Marks the item as a storage-source request before the account and OAuth settings are
      // added.
      inputItem.SetAttr("StorageSourceMode", "true");
      ApplyAzureAccountSettings(inputItem, (IDataConnection)context.GetObject("connection"));
      new AzureOAuthSettings().Execute(null, (IDataConnection)context.GetObject("connection"), inputItem);
      // Set after AzureOAuthSettings runs, so version 2.0 replaces anything that step set.
      // GrantType takes grant_type, or oauthgranttype when grant_type is empty.
      inputItem.SetAttr("OAuthVersion", "2.0");
      inputItem.SetAttr("GrantType", StringUtil.IfEmpty(inputItem.GetAttr("grant_type"), inputItem.GetAttr("oauthgranttype")));
    }

    public static void RunAzureOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new AzureDataLakeAuthUrlOperation(), inputItem, callback);
    }

    public static void RunAzureRefreshOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new AzureDataLakeAccessTokenOperation(), inputItem, callback);
    }
    /// <summary>
    /// Uses the same account handling as the other Azure paths, plus generation and filesystem.
    /// Each of these comes from the prefixed property first, then the plain one, and only when the
    /// item lacks it.
    /// </summary>
    public static void ApplyDataLakeSettings(RSBItem txn, IDataConnection connection) {
      ApplyAzureAccountSettings(txn, connection);
      if (StringUtil.IsNullOrEmpty(txn.GetAttr("generation"))) {
        if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("AzureDataLakeStoreGeneration"))) {
          txn.SetAttr("generation", connection.GetConnectionProperty("AzureDataLakeStoreGeneration"));
        }
        else if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("generation"))) {
          txn.SetAttr("generation", connection.GetConnectionProperty("generation"));
        }
      }

      if (StringUtil.IsNullOrEmpty(txn.GetAttr("filesystem"))) {
        if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("AzureFileSystem"))) {
          txn.SetAttr("filesystem", connection.GetConnectionProperty("AzureFileSystem"));
        }
        else if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("filesystem"))) {
          txn.SetAttr("filesystem", connection.GetConnectionProperty("filesystem"));
        }
      }

      txn.SetAttr("OAuthVersion", "2.0");
      txn.SetAttr("GrantType", StringUtil.IfEmpty(txn.GetAttr("grant_type"), txn.GetAttr("oauthgranttype")));
    }
    /// <summary>
    /// The OAuth input is built fresh from the context, not from txn; txn is used only in the final
    /// call.
    /// </summary>
    public static void ApplySpRestSettings(RSBItem txn, RSBContext context) {
      var oauthInput = new TokenRequestBuilder().CreateRequestItem(context);
      oauthInput.SetAttr("oauthversion", "2.0");
      oauthInput.SetAttr("granttype", oauthInput.GetAttr("grant_type"));
      StringUtil.wK(oauthInput, txn, false);
    }
    /// <summary>
    /// The callback is passed on, so SharePoint REST results reach
    /// FireItem.
    /// </summary>
    public static void RunSpRestOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new SpRestOperation(), inputItem, callback);
    }
    public static void RunSpRestRefreshOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new SpRestRefreshOperation(), inputItem, callback);
    }
    /// <summary>
    /// Follows the same steps as ApplySpRestSettings: a fresh item from the context, version 2.0,
    /// and granttype copied from grant_type.
    /// </summary>
    public static void ApplyOneDriveSettings(RSBContext context, RSBItem txn) {
      var oauthInput = new TokenRequestBuilder().CreateRequestItem(context);
      oauthInput.SetAttr("oauthversion", "2.0");
      oauthInput.SetAttr("granttype", oauthInput.GetAttr("grant_type"));
      StringUtil.wK(oauthInput, txn, false);
    }
    public static void RunOneDriveOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new GraphAuthUrlOperation(), inputItem, callback);
    }
    public static void RunOneDriveRefreshOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new GraphAccessTokenOperation(), inputItem, callback);
    }
    public static void ApplyGoogleSettings(RSBContext context, RSBItem txn) {
      GoogleCloudSettings.ApplyGoogleCloudSettings(context, txn);
    }
    /// <summary>
    /// Forces OAuthVersion to 2.0 before the SAML token acquisition.
    /// </summary>
    public static void RunS3Operation(RSBContext context, RSBItem txn, RSBCallback callback) {
      txn.SetAttr("OAuthVersion", "2.0");
      context.Call(new SamlTokenAcquisitionOperation(), txn, callback);
    }
    public static void RunS3RefreshOperation(RSBContext context, RSBItem txn, RSBCallback callback) {
      txn.SetAttr("OAuthVersion", "2.0");
      // An existing GrantType is kept; grant_type fills it only when it is empty.
      txn.SetAttr("GrantType", StringUtil.IfEmpty(txn.GetAttr("GrantType"), txn.GetAttr("grant_type")));
      context.Call(new TokenIssueOperation(true), txn, callback);
    }
    /// <summary>
    /// Used for azureblob addresses: account settings plus a fixed OAuth 2.0 version and GrantType,
    /// without generation or filesystem.
    /// </summary>
    public static void ApplyAdlSettings(RSBItem inputItem, IDataConnection connection) {
      ApplyAzureAccountSettings(inputItem, connection);
      inputItem.SetAttr("OAuthVersion", "2.0");
      inputItem.SetAttr("GrantType", StringUtil.IfEmpty(inputItem.GetAttr("grant_type"), inputItem.GetAttr("oauthgranttype")));
    }
    /// <summary>
    /// Authorization-URL run for Azure Blob; the refresh run below uses ExchangeTokenOperation
    /// instead.
    /// </summary>
    public static void RunAzureBlobOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new ResolveAuthOperation(), inputItem, callback);
    }
    public static void RunAzureBlobRefreshOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new ExchangeTokenOperation(), inputItem, callback);
    }
    public static void ApplyIbmSettings(RSBContext context, RSBItem inputItem, IDataConnection connection) {
       // Passes both the context and the connection through to the IBM settings step.
       new IbmCloudSettings().Execute(context, connection, inputItem);
    }
    public static void RunIbmOperation(RSBContext context, RSBItem inputItem, RSBCallback callback) {
      context.Call(new IbmOperation(), inputItem, callback);
    }
}
}
