/*
 * Wraps one NativeClient behind named setters and forwards its events to an optional
 * ITransferListener. Each setter calls a single NativeClient member and rethrows a CryptoException
 * as ConnectionException, so callers catch only that type. The getters for the last response and
 * for listing entries call the client without that wrapping. The event methods are virtual, do
 * nothing while no listener is set, and otherwise pass their arguments straight to the listener,
 * which lets subclasses such as AzureBlobClient override the routing. After Dispose, client is
 * null, so any later setter or getter throws NullReferenceException.
 */
using System;

namespace SharePointConnector
{
  internal class ProtocolClient2 : ConnectionBase2, IConnectionSession, IConnectionOptions, IDisposable
  {
    public ProtocolClient2() : this(null)
    {
    }

    public ProtocolClient2(ITransferListener listener) : this(listener, null)
    {
    }

    /// <summary>
    /// Set to null by Dispose; it also stays null when the NativeClient constructor throws a
    /// CryptoException.
    /// </summary>
    private NativeClient client = null;
    private ITransferListener listener = null;

    /// <summary>
    /// The NativeClient receives this object, and also receives it as the second argument unless an
    /// owner is given. Its initial values are set right after creation, including 60 through the
    /// same call that SetTimeout uses. A CryptoException anywhere in this setup is caught and
    /// construction continues.
    /// </summary>
    public ProtocolClient2(ITransferListener listener, object owner)
    {
      this.listener = listener;
      try
      {
        client = new NativeClient(this, ((owner == null) ? this : owner));
        client.y("");
        client.O(0);
        client.k("");
        client.r(false);
        client.GZ(60);
      }
      catch (CryptoException)
      {
      }
    }

    /// <summary>
    /// A second call does nothing, because client is null after the first.
    /// </summary>
    public void Dispose()
    {
      bool isDisposed = (client == null);
      if (!isDisposed)
      {
        client.Dispose();
        client = null;
      }
    }

    /// <summary>
    /// The new listener receives the next event; null turns off every forwarding handler here.
    /// </summary>
    public void SetListener(ITransferListener listener)
    {
      this.listener = listener;
    }

    public void SetUserName(string value)
    {
      try
      {
        client.c(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetServer(string value)
    {
      try
      {
        client.h(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetRemoteDirectory(string value)
    {
      try
      {
        client.y(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetPrivateKey(byte[] value)
    {
      try
      {
        client.g(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetCharset(string value)
    {
      try
      {
        client.n(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// Unlike the setters, this getter and the entry getters below let any exception pass
    /// unwrapped.
    /// </summary>
    public string GetLastResponse()
    {
      return client.V();
    }

    public int GetEntryCount()
    {
      return client.s().Count;
    }

    public string GetEntryName(int index)
    {
      // Each list element is cast to NativeEntry, so an element of another type throws
      // InvalidCastException.
      return ((NativeEntry)client.s()[index]).oW();
    }

    public string GetEntryPath(int index)
    {
      return ((NativeEntry)client.s()[index]).oy();
    }

    public string GetEntryModified(int index)
    {
      return ((NativeEntry)client.s()[index]).oS();
    }

    public void SetTransferMode(string value)
    {
      try
      {
        client.P(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void ResetFirewall()
    {
      try
      {
        // Installs a new NativeAuthRequest; ConfigureFirewall calls this before the firewall
        // setters below.
        client.wB(new NativeAuthRequest());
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
        client.tV().g(value);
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
        client.tV().s(value);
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
        client.tV().U(value);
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
        client.tV().P(value);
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
        client.tV().e(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetDebug(bool value)
    {
      try
      {
        client.r(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetDirectory(string value)
    {
      try
      {
        client.F(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetProxy(string server, int port)
    {
      try
      {
        client.VG(new NativeProxySettings(server, port));
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// SetProxyAuthTypeByName uses this after turning a scheme name into its code.
    /// </summary>
    public void SetProxyAuthType(int value)
    {
      try
      {
        client.iy().q(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// Matches the upper-cased name: BASIC is 0, DIGEST 1, PROPRIETARY 2, NONE 3, NTLM 4 and
    /// NEGOTIATE 5. A null or unlisted name throws CryptoException, which the catch turns into
    /// ConnectionException. For example, "ntlm" sets 4.
    /// </summary>
    public void SetProxyAuthTypeByName(string authType)
    {
      try
      {
        bool hasValue = (authType != null);
        if (!hasValue)
        {
          throw new CryptoException("The Enum string value can't be null.");
        }

        switch (authType.ToUpper())
        {
          case "BASIC":
            SetProxyAuthType(0);
            break;
          case "DIGEST":
            SetProxyAuthType(1);
            break;
          case "PROPRIETARY":
            SetProxyAuthType(2);
            break;
          case "NONE":
            SetProxyAuthType(3);
            break;
          case "NTLM":
            SetProxyAuthType(4);
            break;
          case "NEGOTIATE":
            SetProxyAuthType(5);
            break;
          default:
            throw new CryptoException("The Enum string value '" + authType + "' is invalid.");
        }
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetProxyUseSsl(bool value)
    {
      try
      {
        client.iy().c(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetProxyPassword(string value)
    {
      try
      {
        client.iy().F(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetProxyAuthMethod(int value)
    {
      try
      {
        client.iy().k(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetProxyUser(string value)
    {
      try
      {
        client.iy().V(value);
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
        client.hT(new CertificateData(value));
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
        // Clones the array so that the caller's own array is not handed to CertificateData; null
        // is passed on as null.
        client.hT(new CertificateData(value != null ? (byte[])value.Clone() : null));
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
        client.EQ(new CertificateData(storeType, store, password, subject));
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
        client.GZ(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// Passes the name and number separately; ChunkedUploader uses this to record each block id
    /// with the value 1.
    /// </summary>
    public void SetOption(string name, int value)
    {
      try
      {
        client.y(name, value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// Reaches the client through its ICryptoEngine interface and returns its result.
    /// AzureBlobClient and ILogOptionSink callers pass name=value text here.
    /// </summary>
    public string SetOption(string value)
    {
      try
      {
        return ((ICryptoEngine)client).w(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public string ReadOption(string first, string second, string third)
    {
      try
      {
        return client.F(first, second, third);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// ChunkedUploader calls this once with the blob name, mode 0 and limit 0 before queuing any
    /// part.
    /// </summary>
    public void SetRemoteLimit(string name, int mode, long limit)
    {
      try
      {
        client.P(name, mode, limit);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetLocalFile(string path, int mode)
    {
      try
      {
        client.g(path, mode);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetTransferLog(string value)
    {
      try
      {
        client.z(value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void Reconnect()
    {
      try
      {
        client.Gj();
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetServerCredentials(string server, int port, string user, int mode)
    {
      try
      {
        client.e(server, port, user, mode);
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
        client.w();
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// UploadPartJob calls this with the blob name and its block id after loading the block bytes.
    /// </summary>
    public string GetSetting(string name, string value)
    {
      try
      {
        return client.V(name, value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// ChunkedUploader calls this with the blob name and "" only after every part has finished.
    /// </summary>
    public void SetSetting(string name, string value)
    {
      try
      {
        client.s(name, value);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    public void SetCertificateStream(System.IO.Stream stream)
    {
      try
      {
        // The cast means any Stream that is not a NativeStream throws InvalidCastException, which
        // the CryptoException catch does not handle.
        client.X((NativeStream)stream);
      }
      catch (CryptoException ex)
      {
        throw new ConnectionException(ex);
      }
    }

    /// <summary>
    /// Like every forwarder below, this does nothing without a listener; AzureBlobClient overrides
    /// OnResponse and OnData to add its own fallback.
    /// </summary>
    public virtual void OnTransferProgress(string value, string path, int code, string name, long size, string date, string owner, string group, string permissions, bool isDirectory, bool isLink, int index)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.x(value, path, code, name, size, date, owner, group, permissions, isDirectory, isLink, index);
      }
    }

    public virtual void OnEntry(string name, int first, int second)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.Am(name, first, second);
      }
    }

    public virtual void OnStatus(string first, string second, string third, bool flag, int code)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.o(first, second, third, flag, code);
      }
    }

    public virtual void OnTransferCompleted(int code)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.f(code);
      }
    }

    public virtual void OnMessage(int code, string message)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.Y(code, message);
      }
    }

    /// <summary>
    /// The flags array is shared with the listener, so anything the listener writes into it is
    /// visible to the caller.
    /// </summary>
    public virtual void OnChunk(int first, int second, bool[] flags)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.dW(first, second, flags);
      }
    }

    public virtual void OnHeader(string name, string value)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.p(name, value);
      }
    }

    public virtual void OnResponse(int level, string message, string logType)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.N(level, message, logType);
      }
    }

    public virtual void OnError(string first, string second, string third, string fourth, string fifth)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.T(first, second, third, fourth, fifth);
      }
    }

    public virtual void OnFileEvent(string value)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.pQ(value);
      }
    }

    public virtual void OnBytesSent(int direction, long sent, long total, int percent)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.xC(direction, sent, total, percent);
      }
    }

    /// <summary>
    /// The flags array is passed on as is; AzureBlobClient's override reads and sets flags[0] when
    /// no listener is set.
    /// </summary>
    public virtual void OnData(byte[] data, string first, string second, string third, bool[] flags)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.x(data, first, second, third, flags);
      }
    }

    public virtual void OnWarning(string message)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.m(message);
      }
    }

    public virtual void OnProgress(int value)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.Y(value);
      }
    }

    public virtual void OnBlock(int direction, long offset, int length, byte[] data)
    {
      bool noListener = (listener == null);
      if (!noListener)
      {
        listener.x(direction, offset, length, data);
      }
    }
  }
}
