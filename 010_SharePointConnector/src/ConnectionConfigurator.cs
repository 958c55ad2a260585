/*
 * Static helpers that apply connection settings to protocol clients through small interfaces, and
 * that list, locate and log remote files. Each Configure method reads one group of attributes and
 * pushes it onto an IFirewallConfigurable, IProxyConfigurable, ISslConfigurable or ILogOptionSink,
 * so one client class can implement all of them. ListDirectory, UploadFile and SetRemotePath drive
 * an IRemoteFileSession by changing directory, naming a file and reading entry details. WriteLog
 * and WriteHttpLog send messages to a LogManager log file, and WriteHttpLog can filter and mask
 * them first. The Map methods turn setting values into the integer codes the clients take.
 */
using System;

namespace SharePointConnector
{
  internal sealed class ConnectionConfigurator
  {
    /// <summary>
    /// The session context is cleared during the listing and is always set back to args in the
    /// finally block, even when a session call throws. Only the copy sent to ChangeDirectory gains
    /// a leading slash. For example, "docs" is listed as "/docs/", but entry paths are built as
    /// "docs/" + name.
    /// </summary>
    public static FilteredItemList<RemoteFileInfo> ListDirectory(ConnectionConfigurator.IRemoteFileSession session, ConnectionSettings settings, StorageArgs args, string path)
    {
      session.SetContext(null);
      FilteredItemList<RemoteFileInfo> result;
      try
      {
        path = (path.EndsWith("/") ? path : path + "/");
        session.ChangeDirectory(path.StartsWith("/") ? path : "/" + path);
        session.BeginListing();
        int count = session.GetEntryTotal();
        // With exactly one entry, the StringUtil.wx test on path and that entry's name plus "/"
        // decides the outcome: when it returns true, no entries are added. Any other entry count
        // adds every entry, and zero entries add nothing.
        bool isListing = count != 1 || !StringUtil.wx(path, session.GetEntryName(0) + "/", true);
        if (!isListing)
        {
          result = ConnectionStringParser.BuildFileFilter(settings);
        }
        else
        {
          result = ConnectionStringParser.BuildFileFilter(settings);
          for (int index = 0; index < count; index++)
          {
            string name = session.GetEntryName(index);
            bool isDirectory = session.IsEntryDirectory(index);
            string entryPath = path + name;
            // isListing is reused here to mean "not a directory"; directory paths get a trailing
            // slash.
            isListing = !isDirectory;
            if (!isListing)
            {
              entryPath += "/";
            }

            // Empty values become -1. GetEntryPath supplies the first time and GetEntryModified
            // the second, and they are passed to RemoteFileInfo in that order.
            long firstTime = !StringUtil.IsNullOrEmpty(session.GetEntryPath(index)) ? DateTimeValue.D(session.GetEntryPath(index)).YL() : -1L;
            long secondTime = !StringUtil.IsNullOrEmpty(session.GetEntryModified(index)) ? DateTimeValue.D(session.GetEntryModified(index)).YL() : -1L;
            result.Add(new RemoteFileInfo(settings.GetStorageType(), entryPath, name, !isDirectory, firstTime, secondTime));
          }
        }
      }
      finally
      {
        session.SetContext(args);
      }

      FilteredItemList<RemoteFileInfo> listing = result;
      return listing;
    }

    /// <summary>
    /// Points the session at the file's path with one trailing slash removed, then sets the context
    /// and calls SetPassword. Any failure becomes an RSBException. A failure whose lower-cased
    /// message contains "please specify a remote file" is replaced with "Remote file was not
    /// found.".
    /// </summary>
    public static void UploadFile(ConnectionConfigurator.IRemoteFileSession session, StorageArgs args, RemoteFileInfo file)
    {
      try
      {
        ConnectionConfigurator.SetRemotePath(session, ConnectionConfigurator.TrimTrailingSlash(file.g()));
        session.SetContext(args);
        session.SetPassword();
      }
      catch (System.Exception ex)
      {
        bool notMissing = !StringUtil.Td(ex).ToLower().Contains("please specify a remote file");
        if (!notMissing)
        {
          throw new RSSBus.RSBException("", "Remote file was not found.");
        }

        throw new RSSBus.RSBException("", StringUtil.Td(ex));
      }
    }

    /// <summary>
    /// With no slash, the whole path is the file name and the directory is "/". Otherwise the path
    /// is split at the last slash, so a path ending in a slash gets an empty file name. A directory
    /// without a leading slash gets one before ChangeDirectory.
    /// </summary>
    public static void SetRemotePath(ConnectionConfigurator.IRemoteFileSession session, string path)
    {
      string directory = "/";
      string fileName = path;
      bool noSlash = !path.Contains("/");
      if (!noSlash)
      {
        int index = path.LastIndexOf("/");
        directory = StringSlicer.F(path, 0, index);
        fileName = ((index + 1) == path.Length) ? "" : StringSlicer.P(path, index + 1);
      }

      noSlash = directory.StartsWith("/");
      if (!noSlash)
      {
        directory = "/" + directory;
      }

      session.ChangeDirectory(directory);
      session.SetFileName(fileName);
    }

    /// <summary>
    /// Does nothing unless FirewallServer is set. ResetFirewall runs before the other setters, and
    /// the port defaults to 0. User and password are set together only when FirewallUser is
    /// non-empty, so an empty password is still passed.
    /// </summary>
    public static void ConfigureFirewall(ConnectionConfigurator.IFirewallConfigurable firewall, ConnectionSettings settings)
    {
      string server = settings.GetAttribute("FirewallServer");
      bool notMatched = StringUtil.IsNullOrEmpty(server);
      if (!notMatched)
      {
        int port = settings.GetIntAttribute("FirewallPort", 0);
        string user = settings.GetAttribute("FirewallUser");
        string password = settings.GetAttribute("FirewallPassword");
        string type = settings.GetStringAttribute("FirewallType", "");
        firewall.ResetFirewall();
        firewall.SetFirewallServer(server);
        firewall.SetFirewallPort(port);
        notMatched = StringUtil.IsNullOrEmpty(user);
        if (!notMatched)
        {
          firewall.SetFirewallUser(user);
          firewall.SetFirewallPassword(password);
        }

        // StringSlicer.b tests the type against "none", "tunnel", "socks4" and "socks5" in turn.
        // The first match sets type 0, 1, 2 or 3, and if none matches no type is set.
        notMatched = !StringSlicer.b(type, "none");
        if (!notMatched)
        {
          firewall.SetFirewallType(0);
        }
        else
        {
          notMatched = !StringSlicer.b(type, "tunnel");
          if (!notMatched)
          {
            firewall.SetFirewallType(1);
          }
          else
          {
            notMatched = !StringSlicer.b(type, "socks4");
            if (!notMatched)
            {
              firewall.SetFirewallType(2);
            }
            else
            {
              notMatched = !StringSlicer.b(type, "socks5");
              if (!notMatched)
              {
                firewall.SetFirewallType(3);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// A server certificate value of "*" sets AcceptAnyServerCert; for any other non-empty value,
    /// StringUtil.z decides whether it is passed as a name or as the bytes from StringUtil.Tr. A
    /// client certificate is set only when SSLClientCert is non-empty. The password defaults to
    /// empty, the subject defaults to "*", and a type code of -1 from StringUtil.Tk throws with the
    /// raw type in the message.
    /// </summary>
    public static void ConfigureSsl(ConnectionConfigurator.ISslConfigurable ssl, ConnectionSettings settings)
    {
      string serverCert = StringUtil.IfEmpty(settings.GetAttribute("SSLServerCert"), settings.GetAttribute("SSLCert"));
      bool notMatched = StringUtil.IsNullOrEmpty(serverCert);
      if (!notMatched)
      {
        notMatched = !serverCert.Equals("*");
        if (!notMatched)
        {
          ssl.SetOption("AcceptAnyServerCert=true");
        }
        else
        {
          notMatched = !StringUtil.z(serverCert);
          if (!notMatched)
          {
            ssl.SetSslCertificateName(serverCert);
          }
          else
          {
            ssl.SetSslCertificateBytes(StringUtil.Tr(serverCert));
          }
        }
      }

      notMatched = StringUtil.IsNullOrEmpty(settings.GetAttribute("SSLClientCert"));
      if (!notMatched)
      {
        int storeType = StringUtil.Tk(settings.GetAttribute("SSLClientCertType"));
        string store = settings.GetAttribute("SSLClientCert");
        string password = settings.GetStringAttribute("SSLClientCertPassword", "");
        string subject = settings.GetStringAttribute("SSLClientCertSubject", "*");
        notMatched = (storeType != -1);
        if (!notMatched)
        {
          throw new RSSBus.RSBException("", "The SSLClientCertType value '" + settings.GetAttribute("SSLClientCertType") + "' is invalid.");
        }

        ssl.SetSslClientCertificate(storeType, store, password, subject);
      }
    }

    /// <summary>
    /// Proxy settings are applied only when proxy_server is set and proxy_auto is not "true" in any
    /// case. The port defaults to 0, and user, password and token are each set only when non-empty.
    /// When proxy_auto is "true", RaiseProxyReadErrors is turned off and SetProxyUseSsl(true) is
    /// called whether or not a server is given.
    /// </summary>
    public static void ConfigureProxy(ConnectionConfigurator.IProxyConfigurable proxy, ConnectionSettings settings)
    {
      string sslType = "auto";
      string server = settings.GetAttribute("proxy_server");
      string auto = settings.GetStringAttribute("proxy_auto", "false").ToLower();
      bool skip = StringUtil.IsNullOrEmpty(server) || auto.Equals("true");
      if (!skip)
      {
        string user = settings.GetAttribute("proxy_user");
        string password = settings.GetAttribute("proxy_password");
        string authToken = settings.GetAttribute("proxy_authtoken");
        string authScheme = settings.GetAttribute("");
        string configuredSslType = settings.GetAttribute("proxy_ssltype");
        // Only a null proxy_ssltype keeps the "auto" default. An empty string is passed on, and
        // MapProxySslType also maps it to 0.
        skip = (configuredSslType == null);
        if (!skip)
        {
          sslType = configuredSslType;
        }

        proxy.SetProxy(server, settings.GetIntAttribute("proxy_port", 0));
        skip = StringUtil.IsNullOrEmpty(authScheme);
        if (!skip)
        {
          proxy.SetProxyAuthTypeByName(authScheme.ToUpper());
        }

        skip = StringUtil.IsNullOrEmpty(user);
        if (!skip)
        {
          proxy.SetProxyUser(user);
        }

        skip = StringUtil.IsNullOrEmpty(password);
        if (!skip)
        {
          proxy.SetProxyPassword(password);
        }

        skip = StringUtil.IsNullOrEmpty(authToken);
        if (!skip)
        {
          proxy.SetOption("ProxyAuthorization=" + authToken);
        }

        proxy.SetProxyAuthMethod(MapProxySslType(sslType));
      }

      skip = !auto.Equals("true");
      if (!skip)
      {
        proxy.SetOption("RaiseProxyReadErrors=false");
        proxy.SetProxyUseSsl(true);
      }
    }

    /// <summary>
    /// Maps Verbosity to the LogLevel code: 1 or less gives 0, 2 gives 1, and 3 or more gives 3, so
    /// no input gives 2. For example, verbosity 4 sets LogLevel=3.
    /// </summary>
    public static int MapSslMode(int value)
    {
      int result;
      bool isHigh = (value > 1);
      if (!isHigh)
      {
        result = 0;
      }
      else
      {
        isHigh = !(value == 2);
        if (!isHigh)
        {
          result = 1;
        }
        else
        {
          result = 3;
        }
      }

      return result;
    }

    /// <summary>
    /// Maps the level WriteHttpLog receives to the level given to LogManager: 0 or less gives 1, 1
    /// gives 2, and 2 or more gives 3.
    /// </summary>
    public static int MapTransferMode(int value)
    {
      int result;
      bool isPositive = (value > 0);
      if (!isPositive)
      {
        result = 1;
      }
      else
      {
        isPositive = !(value == 1);
        if (!isPositive)
        {
          result = 2;
        }
        else
        {
          result = 3;
        }
      }

      return result;
    }

    /// <summary>
    /// LogLevel is set only for a Verbosity of 0 or higher. When ParseInt falls back to -1, the
    /// client's level is left as it was.
    /// </summary>
    public static void ConfigureLogging(ConnectionConfigurator.ILogOptionSink sink, ConnectionSettings settings)
    {
      int verbosity = StringUtil.ParseInt(settings.GetAttribute("Verbosity"), -1);
      bool unset = (verbosity <= -1);
      if (!unset)
      {
        sink.SetOption("LogLevel=" + MapSslMode(verbosity));
      }
    }

    /// <summary>
    /// Source 0 is labelled Client, source 1 Server, and any other value Info.
    /// </summary>
    public static void WriteLog(string logFile, int level, int source, string message)
    {
      string prefix = "Info";
      bool notMatched = !(source == 0);
      if (!notMatched)
      {
        prefix = "Client";
      }
      else
      {
        notMatched = !(source == 1);
        if (!notMatched)
        {
          prefix = "Server";
        }
      }

      LogManager.h(logFile).t(level, prefix + ": " + message, "FTP", null);
    }

    /// <summary>
    /// Request bodies are dropped when hidingrequest is true, and response bodies when
    /// hidingreponse is true. Info and header entries always go through StringUtil.P with
    /// sensitiveParams. Request bodies do so only with encodingsensitivepostdata, and response
    /// bodies only with encodingsensitiveattributes; any other log type is never passed through it.
    /// An RSBException raised while logging is caught and does not reach the caller.
    /// </summary>
    public static void WriteHttpLog(ConnectionSettings settings, StringList<string> sensitiveParams, string logFile, int level, string message, string logType)
    {
      try
      {
        bool hideRequest = StringUtil.ToBool(settings.GetConnectionProperty("hidingrequest"), false);
        bool hideResponse = StringUtil.ToBool(settings.GetConnectionProperty("hidingreponse"), false);
        bool shouldLog = (!hideRequest || !StringUtil.EqualsIgnoreCase(logType, "RequestBody")) && (!hideResponse || !StringUtil.EqualsIgnoreCase(logType, "ResponseBody"));
        if (!shouldLog)
        {
          return;
        }

        bool encodeAttributes = StringUtil.ToBool(settings.GetConnectionProperty("encodingsensitiveattributes"), false);
        bool encodePostData = StringUtil.ToBool(settings.GetConnectionProperty("encodingsensitivepostdata"), false);
        bool mask;
        if (StringUtil.EqualsIgnoreCase(logType, "Info") || StringUtil.EqualsIgnoreCase(logType, "RequestHeaders") || StringUtil.EqualsIgnoreCase(logType, "ResponseHeaders") ||
            (StringUtil.EqualsIgnoreCase(logType, "RequestBody") && encodePostData))
        {
          mask = true;
        }
        else
        {
          mask = StringUtil.EqualsIgnoreCase(logType, "ResponseBody") && encodeAttributes;
        }

        if (mask)
        {
          message = StringUtil.P(sensitiveParams, message, null, false);
        }

        LogManager.h(logFile).t(MapTransferMode(level), message, "HTTP", null);
      }
      catch (RSSBus.RSBException) {}
    }

    /// <summary>
    /// Splits sensitiveurlparams at commas; when it is empty, a new empty list is returned.
    /// </summary>
    public static StringList<string> GetSensitiveUrlParams(ConnectionSettings settings)
    {
      StringList<string> result;
      bool empty = StringUtil.IsNullOrEmpty(settings.GetAttribute("sensitiveurlparams"));
      if (!empty)
      {
        result = StringUtil.Tx(StringUtil.Split(settings.GetAttribute("sensitiveurlparams"), ","));
      }
      else
      {
        result = new StringList<string>();
      }

      return result;
    }

    /// <summary>
    /// Matches auto, always, never and tunnel, case-insensitively, to 0 through 3. Any other value,
    /// including empty, falls back to 0 like auto, and a null value throws from ToLower.
    /// </summary>
    private static int MapProxySslType(string value)
    {
      value = value.ToLower();
      int result;
      bool notMatched = !value.Equals("auto");
      if (!notMatched)
      {
        result = 0;
      }
      else
      {
        notMatched = !value.Equals("always");
        if (!notMatched)
        {
          result = 1;
        }
        else
        {
          notMatched = !value.Equals("never");
          if (!notMatched)
          {
            result = 2;
          }
          else
          {
            notMatched = !value.Equals("tunnel");
            if (!notMatched)
            {
              result = 3;
            }
            else
            {
              result = 0;
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Paths without a trailing slash are returned unchanged.
    /// </summary>
    public static string TrimTrailingSlash(string path)
    {
      return !path.EndsWith("/") ? path : StringSlicer.F(path, 0, path.Length - 1);
    }

    /// <summary>
    /// Setters that ConfigureProxy drives. It extends ILogOptionSink so the same object also
    /// accepts the ProxyAuthorization and RaiseProxyReadErrors options.
    /// </summary>
    internal interface IProxyConfigurable : ConnectionConfigurator.ILogOptionSink
    {
      void SetProxy(string p0, int p1);

      void SetProxyAuthTypeByName(string p0);

      void SetProxyUser(string p0);

      void SetProxyPassword(string p0);

      void SetProxyAuthMethod(int p0);

      void SetProxyUseSsl(bool p0);
    }

    /// <summary>
    /// Session calls used by ListDirectory, UploadFile and SetRemotePath. There, the entry
    /// accessors are called after BeginListing with indexes from 0 to GetEntryTotal() - 1.
    /// </summary>
    internal interface IRemoteFileSession
    {
      void SetPassword();

      void SetAuthMethod();

      void AddProgressReporter(BodyStream p0);

      void RemoveProgressReporter(BodyStream p0);

      void SetContext(object p0);

      void BeginListing();

      int GetEntryTotal();

      bool IsEntryDirectory(int p0);

      string GetEntryName(int p0);

      string GetEntryPath(int p0);

      string GetEntryModified(int p0);

      void ChangeDirectory(string p0);

      void SetFileName(string p0);

      void EndListing();

      void Dispose();
    }

    /// <summary>
    /// Certificate setters that ConfigureSsl drives. It also accepts the AcceptAnyServerCert option
    /// through ILogOptionSink.
    /// </summary>
    internal interface ISslConfigurable : ConnectionConfigurator.ILogOptionSink
    {
      void SetSslClientCertificate(int p0, string p1, string p2, string p3);

      void SetSslCertificateBytes(byte[] p0);

      void SetSslCertificateName(string p0);
    }

    /// <summary>
    /// Takes one name=value string, the form every Configure method passes.
    /// </summary>
    internal interface ILogOptionSink
    {
      string SetOption(string p0);
    }

    /// <summary>
    /// Setters that ConfigureFirewall calls, always starting with ResetFirewall.
    /// </summary>
    internal interface IFirewallConfigurable
    {
      void ResetFirewall();

      void SetFirewallServer(string p0);

      void SetFirewallPort(int p0);

      void SetFirewallUser(string p0);

      void SetFirewallPassword(string p0);

      void SetFirewallType(int p0);
    }
  }
}
