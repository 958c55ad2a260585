/*
 * Builds an FTP or FTPS client from connection settings and adapts it to the connector's
 * remote-session, firewall, SSL and logging interfaces. The constructor applies host, port,
 * credentials, timeout and encryption mode, then passes itself to ConnectionConfigurator for
 * logging, firewall and SSL setup. If SetContext has supplied a context listener, certificate
 * checks and errors go to it. Otherwise the certificate is checked against the configured server
 * certificate, and errors are written to the log file.
 */
using System;
using System.IO;
using RSSBus;

namespace SharePointConnector
{
  internal sealed class ConfiguredFtpClient : FtpConnection, ConnectionConfigurator.IRemoteFileSession, ConnectionConfigurator.IFirewallConfigurable, ConnectionConfigurator.ISslConfigurable, ConnectionConfigurator.ILogOptionSink
  {
    private readonly string serverCert;
    private readonly string logFile;
    private readonly int verbosity;
    private dOd contextListener;

    public ConfiguredFtpClient(ConnectionSettings settings)
    {
      // SSLServerCert wins; SSLCert is used only when it is empty.
      this.serverCert = StringUtil.IfEmpty(settings.GetAttribute("SSLServerCert"), settings.GetAttribute("SSLCert"));
      this.logFile = settings.GetAttribute("Logfile");
      this.verbosity = StringUtil.ParseInt(settings.GetAttribute("Verbosity"), -1);
      this.SetLogLevel(2);
      this.SetHost(settings.GetPropertyOrDefault("host", ""));
      this.SetPort(int.Parse(settings.GetPropertyOrDefault("port", "21")));
      // Any casing of "true" selects mode 0, the value SetEncryptionModeByName maps from
      // AUTOMATIC. An SSLMode setting further down overrides it, since it is applied later.
      if ("true".Equals(settings.GetStringAttribute("secure", "").ToLower()))
        this.SetEncryptionMode(0);
      this.SetUserName(settings.GetAttribute("user"));
      this.SetPassword(settings.GetAttribute("password"));
      this.SetTimeout(settings.GetIntAttribute("Timeout", 60));
      string option = settings.GetAttribute("SSLMode");
      if (!StringUtil.IsNullOrEmpty(option))
      {
        // IMPLICIT forces port 990, even when a port property was given.
        if (StringUtil.EqualsIgnoreCase(option, "IMPLICIT"))
          this.SetPort(990);
        this.SetEncryptionModeByName(option);
      }
      this.SetOption("MaskSensitive=true");
      ConnectionConfigurator.ConfigureLogging(this, settings);
      ConnectionConfigurator.ConfigureFirewall(this, settings);
      ConnectionConfigurator.ConfigureSsl(this, settings);
    }

    public void SetContext(object listener)
    {
      // The cast throws if listener is not a dOd. The same object also becomes the base listener,
      // so every other event reaches it too.
      this.contextListener = (dOd) listener;
      this.SetListener(this.contextListener);
    }

    public void BeginListing()
    {
      this.Disconnect();
    }

    public override void OnData(byte[] certificate, string subject, string issuer, string status, bool[] accept)
    {
      if (this.contextListener != null)
      {
        this.contextListener.x(certificate, subject, issuer, status, accept);
      }
      else if (!accept[0])
      {
        // Without a listener, an already accepted certificate is left alone. Otherwise acceptance
        // is decided against serverCert, and an RSBException leaves accept[0] false.
        try
        {
          accept[0] = BlobUploader.p(this.serverCert, this.logFile, certificate, false);
        }
        catch (RSBException)
        {
        }
      }
    }

    public override void OnError(int code, string message)
    {
      // With no listener and no log file, the error is dropped.
      if (this.contextListener != null)
        this.contextListener.Qo(code, message);
      else if (!StringUtil.IsNullOrEmpty(this.logFile))
        ConnectionConfigurator.WriteLog(this.logFile, this.verbosity, code, message);
    }

    public string GetEntryPath(int index)
    {
      // Always returns null; GetEntryModified does the same.
      return null;
    }

    public string GetEntryModified(int index)
    {
      return null;
    }

    public void AddProgressReporter(BodyStream stream)
    {
      // Hands the stream to RetrieveStream, which casts it to NativeStream.
      this.RetrieveStream((Stream) stream);
    }

    public void RemoveProgressReporter(BodyStream stream)
    {
      this.StoreStream((Stream) stream);
    }
  }
}
