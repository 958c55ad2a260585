// Stand-in for the way to the fixed cloud hosts that the parts name (003_DevOpsConnector's Azure DevOps and sign-in
// hosts, 005_dho210N's HubSpot API host, 006_bj210Q's Atlassian hosts, 007_cos210O's token service, 013_ClusterFailover's
// accounting API and sign-in hosts): the shared part of their stand-ins. It is the HTTP proxy that a part's
// ProxyServer/ProxyPort settings point at: a TcpListener on 127.0.0.1 (a free port) that answers CONNECT, ends the TLS
// itself with the certificate it is given (the part trusts it through its SSLServerCert setting), reads each request and
// hands it to the stand-in built on it, which answers it from its own records or forwards it (Forward) to a stand-in
// server on this machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Stubs.Tls {
  public abstract class TlsEndingProxy : IDisposable {
    private readonly TcpListener listener;
    private readonly X509Certificate2 certificate;

    /// <summary>The hosts reached through CONNECT, in order.</summary>
    public readonly ConcurrentQueue<string> Connected = new ConcurrentQueue<string>();

    protected TlsEndingProxy(X509Certificate2 certificate, int port = 0) {
      this.certificate = certificate;
      listener = new TcpListener(IPAddress.Loopback, port);
      listener.Start();
      Port = ((IPEndPoint)listener.LocalEndpoint).Port;
      new Thread(Serve) { IsBackground = true }.Start();
    }

    public int Port { get; private set; }

    public void Dispose() {
      listener.Stop();
    }

    /// <summary>One request read from the TLS stream.</summary>
    protected sealed class Request {
      public string Host, Method, Target;
      public Dictionary<string, string> Headers;
      public byte[] Body;
    }

    protected sealed class Reply {
      public readonly int Status;
      public readonly string ContentType;
      public readonly byte[] Body;
      public Reply(int status, string contentType, byte[] body) { Status = status; ContentType = contentType; Body = body; }
      public Reply(int status, string contentType, string text) : this(status, contentType, Encoding.UTF8.GetBytes(text)) { }
    }

    /// <summary>The answer to a CONNECT for this authority (host:port) when it is refused; null to go on.</summary>
    protected virtual Reply Refuse(string authority) { return null; }

    protected abstract Reply Answer(Request request);

    /// <summary>True to answer further requests on one connection until the client asks to close it.</summary>
    protected virtual bool KeepAlive { get { return false; } }

    private void Serve() {
      while (true) {
        TcpClient client;
        try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
        ThreadPool.QueueUserWorkItem(_ => Handle(client));
      }
    }

    private void Handle(TcpClient client) {
      using (client) {
        try {
          NetworkStream stream = client.GetStream();
          string[] requestLine = ReadHead(stream)[0].Split(' ');
          if (requestLine[0] != "CONNECT") {
            Write(stream, new Reply(405, "text/plain", "only CONNECT"));
            return;
          }
          string host = requestLine[1].Split(':')[0];
          Connected.Enqueue(host);
          Reply refused = Refuse(requestLine[1]);
          if (refused != null) {
            Write(stream, refused);
            return;
          }
          byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
          stream.Write(ok, 0, ok.Length);
          using (SslStream tls = new SslStream(stream, false)) {
            tls.AuthenticateAsServer(certificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
            while (true) {
              Request request = Read(host, tls);
              Write(tls, Answer(request));
              string connection;
              if (!KeepAlive || (request.Headers.TryGetValue("Connection", out connection) && connection.Equals("close", StringComparison.OrdinalIgnoreCase))) return;
            }
          }
        } catch (Exception) {
        }
      }
    }

    private static Request Read(string host, Stream tls) {
      List<string> head = ReadHead(tls);
      string[] requestLine = head[0].Split(' ');
      Request request = new Request { Host = host, Method = requestLine[0], Target = requestLine[1] };
      request.Headers = head.Skip(1).Where(l => l.Contains(":")).ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim(), StringComparer.OrdinalIgnoreCase);
      string length;
      request.Body = new byte[request.Headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
      for (int read = 0; read < request.Body.Length;) {
        int n = tls.Read(request.Body, read, request.Body.Length - read);
        if (n <= 0) break;
        read += n;
      }
      return request;
    }

    /// <summary>
    /// Sends the request to the stand-in server at url + path and hands back its answer; headers that start with one of
    /// the given prefixes go with it as well.
    /// </summary>
    protected static Reply Forward(Request original, string url, string path, params string[] alsoPassed) {
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + path);
      request.Method = original.Method;
      request.Proxy = null;
      foreach (KeyValuePair<string, string> header in original.Headers) {
        if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = header.Value;
        else if (header.Key.Equals("Accept", StringComparison.OrdinalIgnoreCase)) request.Accept = header.Value;
        else if (header.Key.Equals("If-Modified-Since", StringComparison.OrdinalIgnoreCase)) request.IfModifiedSince = DateTime.Parse(header.Value, System.Globalization.CultureInfo.InvariantCulture);
        else if (header.Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase) || header.Key.StartsWith("X-", StringComparison.OrdinalIgnoreCase) || header.Key.StartsWith("OData-", StringComparison.OrdinalIgnoreCase)
          || alsoPassed.Any(prefix => header.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))) request.Headers[header.Key] = header.Value;
      }
      if (original.Body.Length > 0 || request.Method == "POST" || request.Method == "PUT") {
        using (Stream upload = request.GetRequestStream()) upload.Write(original.Body, 0, original.Body.Length);
      }
      HttpWebResponse response;
      try {
        response = (HttpWebResponse)request.GetResponse();
      } catch (WebException ex) when (ex.Response is HttpWebResponse) {
        response = (HttpWebResponse)ex.Response;
      }
      using (response)
      using (MemoryStream memory = new MemoryStream()) {
        response.GetResponseStream().CopyTo(memory);
        return new Reply((int)response.StatusCode, response.ContentType, memory.ToArray());
      }
    }

    private static List<string> ReadHead(Stream stream) {
      List<string> lines = new List<string>();
      StringBuilder line = new StringBuilder();
      while (true) {
        int b = stream.ReadByte();
        if (b < 0) throw new IOException("closed");
        if (b == '\n') {
          string text = line.ToString().TrimEnd('\r');
          if (text.Length == 0) {
            if (lines.Count == 0) continue;
            return lines;
          }
          lines.Add(text);
          line.Clear();
        } else {
          line.Append((char)b);
        }
      }
    }

    private void Write(Stream stream, Reply reply) {
      byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + reply.Status + " " + (reply.Status < 400 ? "OK" : "Error") + "\r\nContent-Type: " + (reply.ContentType ?? "application/json") + "\r\nContent-Length: " + reply.Body.Length + (KeepAlive ? "" : "\r\nConnection: close") + "\r\n\r\n");
      stream.Write(head, 0, head.Length);
      stream.Write(reply.Body, 0, reply.Body.Length);
      stream.Flush();
    }
  }
}
