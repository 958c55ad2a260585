/*
 * Builds an HTTP client for one Azure Blob Storage account from connection settings and decides
 * where its log and data events go. The constructor sets baseline options and forwards every
 * setting property except a fixed set of credential and path names. It then applies the timeout,
 * endpoint suffix, credentials, logging, proxy, firewall and SSL, in that order. Once SetListener
 * has supplied a listener, OnResponse and OnData hand their events to it. Until then OnResponse
 * writes to the configured log file, and OnData passes data with an unset flag to BlobUploader
 * together with the server certificate and log path.
 */
using System;

namespace SharePointConnector
{
  internal sealed class AzureBlobClient : ProtocolClient2, ConnectionConfigurator.IFirewallConfigurable, ConnectionConfigurator.IProxyConfigurable, ConnectionConfigurator.ISslConfigurable, ConnectionConfigurator.ILogOptionSink
  {
    /// <summary>
    /// Read from SSLServerCert with SSLCert as the alternative given to StringUtil.IfEmpty; it is
    /// read once here and used only by OnData.
    /// </summary>
    private readonly string serverCert;
    private readonly string logFile;
    private readonly ConnectionSettings settings;
    /// <summary>
    /// Passed to WriteHttpLog, which applies it only to the log types it masks.
    /// </summary>
    private readonly StringList<string> sensitiveUrlParams;
    /// <summary>
    /// Stays null until SetListener is called; while it is null, OnResponse and OnData use their
    /// log-file and BlobUploader paths instead.
    /// </summary>
    private ITransferListener callback;

    public AzureBlobClient(ConnectionSettings settings)
    {
      this.settings = settings;
      serverCert = StringUtil.IfEmpty(settings.GetAttribute("SSLServerCert"), settings.GetAttribute("SSLCert"));
      logFile = settings.GetAttribute("Logfile");
      sensitiveUrlParams = ConnectionConfigurator.GetSensitiveUrlParams(settings);
      // These baseline options are set before the property loop, so a forwarded property with the
      // same name is applied after them.
      SetOption("FollowRedirects=1");
      SetOption("KeepAlive=" + StringUtil.Yz(StringUtil.ToBool(settings.GetConnectionProperty("UseHTTPKeepAlive"), true)));
      SetOption("SimpleUploadLimit=-1");
      string name;
      // Each property that IsForwardedProperty accepts is passed on as name=value, with "" as the
      // default handed to GetPropertyOrDefault.
      ItemEnumerator<string> names = settings.ListProperties().c();
      try
      {
        while (names.MoveNext())
        {
          name = names.Current;
          bool skip = !this.IsForwardedProperty(name);
          if (!skip)
          {
            SetOption(name + "=" + settings.GetPropertyOrDefault(name, ""));
          }
        }
      }
      finally
      {
        if (names != null)
        {
          ((IDisposable)names).Dispose();
        }
      }

      // Timeout defaults to 60. It and TransferredDataLimit are set after the loop, so they are
      // applied after any forwarded property.
      this.SetTimeout(settings.GetIntAttribute("Timeout", 60));
      SetOption("TransferredDataLimit=10000000");
      // Endpoint is set before authentication. ConfigureAuthentication can throw
      // AzureConfigException, and then the options already set stay on this object.
      ConfigureEndpoint(this, settings);
      ConfigureAuthentication(this, settings);
      ConnectionConfigurator.ConfigureLogging(this, settings);
      ConnectionConfigurator.ConfigureProxy(this, settings);
      ConnectionConfigurator.ConfigureFirewall(this, settings);
      ConnectionConfigurator.ConfigureSsl(this, settings);
    }

    /// <summary>
    /// The cast means an object that is not an ITransferListener throws InvalidCastException, while
    /// null is accepted and turns the fallbacks back on. The base class receives the same listener
    /// so that its other event handlers forward to it too.
    /// </summary>
    public void SetListener(object listener)
    {
      callback = (ITransferListener)listener;
      base.SetListener(callback);
    }

    /// <summary>
    /// With a listener the event goes only to it. Without one it is written through WriteHttpLog
    /// when Logfile is non-empty and is dropped when Logfile is empty.
    /// </summary>
    public override void OnResponse(int level, string message, string logType)
    {
      bool noCallback = (callback == null);
      if (!noCallback)
      {
        callback.N(level, message, logType);
      }
      else
      {
        bool noLog = StringUtil.IsNullOrEmpty(logFile);
        if (!noLog)
        {
          ConnectionConfigurator.WriteHttpLog(settings, sensitiveUrlParams, logFile, level, message, logType);
        }
      }
    }

    /// <summary>
    /// With no listener, flags[0] is read and written, so flags needs at least one element. When
    /// flags[0] is already true the data is left alone; otherwise BlobUploader's result is stored
    /// in it. An RSBException from BlobUploader is caught, and flags[0] keeps its false value.
    /// </summary>
    public override void OnData(byte[] data, string first, string second, string third, bool[] flags)
    {
      bool noCallback = (callback == null);
      if (!noCallback)
      {
        callback.x(data, first, second, third, flags);
      }
      else
      {
        bool handled = flags[0];
        if (!handled)
        {
          try
          {
            flags[0] = BlobUploader.p(serverCert, logFile, data, false);
          }
          catch (RSSBus.RSBException) {}
        }
      }
    }

    /// <summary>
    /// Takes exactly one credential, in priority order: access key, then shared access signature,
    /// then token. For example, with both accesskey and token set, only the key reaches
    /// SetUserName. The account, which falls back to user, is required and is set as the server
    /// before any credential.
    /// </summary>
    private static void ConfigureAuthentication(AzureBlobClient client, ConnectionSettings settings)
    {
      string user = settings.GetAttribute("user");
      string account = settings.GetStringAttribute("account", user);
      string accessKey = settings.GetAttribute("accesskey");
      string sharedAccessSignature = settings.GetAttribute("AzureSharedAccessSignature");
      string token = settings.GetAttribute("token");
      bool present = !StringUtil.IsNullOrEmpty(account);
      if (!present)
      {
        throw new AzureConfigException("AzureStorageAccount is required to connect to Azure Blob Storage.");
      }

      client.SetServer(account);
      bool empty = StringUtil.IsNullOrEmpty(accessKey);
      if (!empty)
      {
        // Any exception from this call is reported as an invalid Base-64 key, so SetUserName runs
        // only after the call succeeds.
        try
        {
          StringUtil.Bs(accessKey);
        }
        catch (System.Exception)
        {
          throw new AzureConfigException("The provided AzureAccessKey is not a valid Base-64 string.");
        }

        client.SetUserName(accessKey);
      }
      else
      {
        empty = StringUtil.IsNullOrEmpty(sharedAccessSignature);
        if (!empty)
        {
          client.SetOption("SharedAccessSignature=" + sharedAccessSignature);
        }
        else
        {
          empty = StringUtil.IsNullOrEmpty(token);
          if (!empty)
          {
            // The token is passed to SetRemoteDirectory with a "Bearer " prefix.
            client.SetRemoteDirectory("Bearer " + token);
          }
          else
          {
            // Reached only when accesskey, AzureSharedAccessSignature and token are all empty.
            throw new AzureConfigException("One of the following properties is required to authenticate with Azure Blob Storage: \r\nAzureAccessKey\r\nAzureSharedAccessSignature\r\nOAuthAccessToken");
          }
        }
      }
    }

    /// <summary>
    /// Matches AzureEnvironment case-insensitively. USGOVT and USGOVTDOD share one suffix, GERMANY
    /// and CHINA each have their own, and any other value keeps .core.windows.net. For example,
    /// "germany" gives Endpoint=.core.cloudapi.de.
    /// </summary>
    private static void ConfigureEndpoint(AzureBlobClient client, ConnectionSettings settings)
    {
      string environment = StringUtil.IfEmpty(settings.GetAttribute("AzureEnvironment"), "GLOBAL");
      string endpoint = ".core.windows.net";
      bool notMatched = !StringUtil.EqualsIgnoreCase(environment, "USGOVT") && !StringUtil.EqualsIgnoreCase(environment, "USGOVTDOD");
      if (!notMatched)
      {
        endpoint = ".core.usgovcloudapi.net";
      }
      else
      {
        notMatched = !StringUtil.EqualsIgnoreCase(environment, "GERMANY");
        if (!notMatched)
        {
          endpoint = ".core.cloudapi.de";
        }
        else
        {
          notMatched = !StringUtil.EqualsIgnoreCase(environment, "CHINA");
          if (!notMatched)
          {
            endpoint = ".core.chinacloudapi.cn";
          }
        }
      }

      client.SetOption("Endpoint=" + endpoint);
    }

    /// <summary>
    /// The comparison is case-sensitive and holds back exactly eight names, so "AccessKey" or "URL"
    /// would still be forwarded.
    /// </summary>
    private bool IsForwardedProperty(string name)
    {
      bool forwarded = (!name.Equals("accesskey") && !name.Equals("secretkey") && !name.Equals("remotepath") && !name.Equals("user") && !name.Equals("password") &&
                !name.Equals("url") && !name.Equals("StorageBaseURL") && !name.Equals("remotefile"));
      return forwarded;
    }
  }
}
