/*
 * Wraps the internal lpa FTP engine behind plain setters and commands, turning each
 * CryptoException it throws into a ConnectionException. The constructor creates the engine with
 * this object, or a given owner, and resets it to defaults. Callers then configure it, run
 * commands, and read listing results by index. Engine events arrive through the virtual On
 * methods, which forward to an optional dOd listener and can be overridden, as ConfiguredFtpClient
 * does.
 */
using System;
using System.IO;

namespace SharePointConnector
{
  internal class FtpConnection : dds, IConnectionOptions, IDisposable
  {
    public FtpConnection()
      : this((dOd) null)
    {
    }

    public FtpConnection(dOd listener)
      : this(listener, (object) null)
    {
    }

    private lpa client = null;
    private dOd listener = null;

    public FtpConnection(dOd listener, object owner)
    {
      this.listener = listener;
      try
      {
        // The default owner is this object. A CryptoException during setup is swallowed and leaves
        // client null; only Dispose checks for that.
        this.client = new lpa(this, owner == null ? (object) this : owner);
        this.client.WU("");
        this.client.EL("");
        this.client.n(false);
        this.client.WJ(true);
        // Password, file name, host and directory start empty, through the same calls their
        // setters use.
        this.client.Wg("");
        this.client.Ws("");
        this.client.Ef("");
        this.client.WO("");
        // The defaults are encryption mode 3 (which SetEncryptionModeByName maps from NONE),
        // timeout 60, log level 0 and an empty user name.
        this.client.hC(3);
        this.client.GZ(60);
        this.client.Wt(0);
        this.client.Wa("");
      }
      catch (CryptoException)
      {
      }
    }

    public void Dispose()
    {
      // A second call does nothing, because client is cleared after disposal.
      if (this.client == null)
        return;
      this.client.Dispose();
      this.client = null;
    }

    public void SetListener(dOd listener)
    {
      // May be null, in which case events are dropped.
      this.listener = listener;
    }

    public int GetEntryTotal()
    {
      // Counts the engine's current listing. The index-based readers below cast each item to
      // FtpListEntry.
      return this.client.Pr().Count;
    }

    public string GetEntryName(int index)
    {
      return ((FtpListEntry) this.client.Pr()[index]).Em();
    }

    public bool IsEntryDirectory(int index)
    {
      return ((FtpListEntry) this.client.Pr()[index]).EY();
    }

    public void ResetFirewall()
    {
      try
      {
        this.client.wB(new NativeAuthRequest());
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetFirewallType(int value)
    {
      try
      {
        // Every firewall setter writes to the object returned by tV().
        this.client.tV().g(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetFirewallServer(string value)
    {
      try
      {
        this.client.tV().s(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetFirewallPassword(string value)
    {
      try
      {
        this.client.tV().U(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetFirewallPort(int value)
    {
      try
      {
        this.client.tV().P(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetFirewallUser(string value)
    {
      try
      {
        this.client.tV().e(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetPassword(string value)
    {
      try
      {
        this.client.Wg(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetFileName(string value)
    {
      try
      {
        this.client.Ws(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetHost(string value)
    {
      try
      {
        this.client.Ef(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void ChangeDirectory(string value)
    {
      try
      {
        this.client.WO(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetPort(int value)
    {
      try
      {
        this.client.wy(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetSslCertificateName(string value)
    {
      try
      {
        this.client.hT(new CertificateData(value));
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetSslCertificateBytes(byte[] value)
    {
      try
      {
        // The bytes are cloned, so later changes to the caller's array don't reach the engine;
        // null passes through.
        this.client.hT(new CertificateData(value != null ? (byte[]) value.Clone() : (byte[]) null));
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetSslClientCertificate(int storeType, string store, string password, string subject)
    {
      try
      {
        this.client.EQ(new CertificateData(storeType, store, password, subject));
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetEncryptionMode(int value)
    {
      try
      {
        this.client.hC(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetEncryptionModeByName(string value)
    {
      try
      {
        // Matching ignores case. Null or an unknown name ends as a ConnectionException.
        if (value == null)
          throw new CryptoException("The Enum string value can't be null.");
        string upper = value.ToUpper();
        if (upper == "AUTOMATIC")
          this.SetEncryptionMode(0);
        else if (upper == "IMPLICIT")
          this.SetEncryptionMode(1);
        else if (upper == "EXPLICIT")
          this.SetEncryptionMode(2);
        else if (upper == "NONE")
          this.SetEncryptionMode(3);
        else
          throw new CryptoException("The Enum string value '" + value + "' is invalid.");
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetTimeout(int value)
    {
      try
      {
        this.client.GZ(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetLogLevel(int value)
    {
      try
      {
        this.client.Wt(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetUserName(string value)
    {
      try
      {
        this.client.Wa(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// Returns whatever the engine reports for the option string, such as "MaskSensitive=true".
    /// </summary>
    public string SetOption(string value)
    {
      try
      {
        return ((ICryptoEngine) this.client).w(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void DeleteFile(string value)
    {
      try
      {
        this.client.J(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetPassword()
    {
      try
      {
        this.client.q();
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void EndListing()
    {
      try
      {
        this.client.Gj();
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void Login()
    {
      try
      {
        this.client.J();
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void Disconnect()
    {
      try
      {
        this.client.O();
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void RemoveDirectory(string value)
    {
      try
      {
        this.client.t(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void RetrieveStream(Stream value)
    {
      try
      {
        // The Stream must be a NativeStream, or the cast throws.
        this.client.P((NativeStream) value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void StoreStream(Stream value)
    {
      try
      {
        // Same NativeStream requirement as RetrieveStream.
        this.client.k((NativeStream) value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetAuthMethod()
    {
      try
      {
        // FtpStorage.UploadItem calls this last, after SetFileName and the stream hand-off.
        this.client.U();
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// Each On method forwards to the listener only when one is set.
    /// </summary>
    public virtual void OnResponse(string command, int code, string text)
    {
      if (this.listener == null)
        return;
      this.listener.i(command, code, text);
    }

    public virtual void OnListing(string name, string path, bool isDirectory, long size, string modified)
    {
      if (this.listener == null)
        return;
      this.listener.K(name, path, isDirectory, size, modified);
    }

    public virtual void OnReturnCode(int code)
    {
      if (this.listener == null)
        return;
      this.listener.f(code);
    }

    public virtual void OnMessage(int code, string message)
    {
      if (this.listener == null)
        return;
      this.listener.Y(code, message);
    }

    public virtual void OnError(int code, string message)
    {
      if (this.listener == null)
        return;
      this.listener.Qo(code, message);
    }

    /// <summary>
    /// accept[0] holds the acceptance result, and handlers may set it.
    /// </summary>
    public virtual void OnData(byte[] certificate, string subject, string issuer, string status, bool[] accept)
    {
      if (this.listener == null)
        return;
      this.listener.x(certificate, subject, issuer, status, accept);
    }

    public virtual void OnText(string text)
    {
      if (this.listener == null)
        return;
      this.listener.m(text);
    }

    public virtual void OnCount(int count)
    {
      if (this.listener == null)
        return;
      this.listener.Y(count);
    }

    public virtual void OnBlock(int direction, long bytesTransferred, int percentDone, byte[] text)
    {
      if (this.listener == null)
        return;
      this.listener.x(direction, bytesTransferred, percentDone, text);
    }
  }
}
