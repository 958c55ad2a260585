// Stand-in for the way to Atlassian's fixed hosts (auth.atlassian.com, api.atlassian.com), which 006_bj210Q names
// for OAuth 2.0 and for cloud sites. It is the HTTP proxy that the part's ProxyServer/ProxyPort settings point at: a
// TcpListener on 127.0.0.1 (a free port) that answers CONNECT, ends the TLS itself with the certificate it is given
// (the part trusts it through its SSLServerCert setting), and hands each request to the JiraStandIn: the token
// addresses as they are, and api.atlassian.com/ex/jira/{cloudId}/rest/... as the site's own /rest/...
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

namespace Stubs.Jira {
    public sealed class AtlassianProxy : IDisposable {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly JiraStandIn _site;
        private readonly X509Certificate2 _certificate;

        /// <summary>The hosts reached through CONNECT, in order.</summary>
        public readonly ConcurrentQueue<string> Connected = new ConcurrentQueue<string>();

        public AtlassianProxy(JiraStandIn site, X509Certificate2 certificate) {
            _site = site;
            _certificate = certificate;
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        public void Dispose() {
            _listener.Stop();
        }

        private void Serve() {
            while (true) {
                TcpClient client;
                try {
                    client = _listener.AcceptTcpClient();
                } catch (Exception) {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(client));
            }
        }

        private void Handle(TcpClient client) {
            using (client) {
                try {
                    var stream = client.GetStream();
                    var head = ReadHead(stream);
                    string[] requestLine = head[0].Split(' ');
                    if (requestLine[0] != "CONNECT") {
                        Write(stream, 405, "text/plain", Encoding.ASCII.GetBytes("only CONNECT"));
                        return;
                    }
                    string host = requestLine[1].Split(':')[0];
                    Connected.Enqueue(host);
                    byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                    stream.Write(ok, 0, ok.Length);
                    using (var tls = new SslStream(stream, false)) {
                        tls.AuthenticateAsServer(_certificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
                        Forward(host, tls);
                    }
                } catch (Exception) {
                }
            }
        }

        private void Forward(string host, Stream tls) {
            var head = ReadHead(tls);
            string[] requestLine = head[0].Split(' ');
            var headers = head.Skip(1).Where(l => l.Contains(":")).ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim(), StringComparer.OrdinalIgnoreCase);
            string length;
            byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
            for (int read = 0; read < body.Length;) {
                read += tls.Read(body, read, body.Length - read);
            }
            string path = requestLine[1];
            string prefix = "/ex/jira/" + _site.CloudId + "/";
            if (host == "api.atlassian.com" && path.StartsWith("/ex/jira/")) {
                if (!path.StartsWith(prefix)) {
                    Write(tls, 404, "application/json", Encoding.UTF8.GetBytes("{\"errorMessages\":[\"No site with that cloud id.\"]}"));
                    return;
                }
                path = "/" + path.Substring(prefix.Length);
            } else if (!(host == "auth.atlassian.com" && path.StartsWith("/oauth/token")) && !(host == "api.atlassian.com" && path.StartsWith("/oauth/token/accessible-resources"))) {
                Write(tls, 404, "text/plain", Encoding.ASCII.GetBytes("no such address"));
                return;
            }
            var request = (HttpWebRequest)WebRequest.Create(_site.Url + path);
            request.Method = requestLine[0];
            foreach (var header in headers) {
                if (header.Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase) || header.Key.StartsWith("X-", StringComparison.OrdinalIgnoreCase)) {
                    request.Headers[header.Key] = header.Value;
                } else if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) {
                    request.ContentType = header.Value;
                }
            }
            if (body.Length > 0 || request.Method == "POST" || request.Method == "PUT") {
                using (var upload = request.GetRequestStream()) {
                    upload.Write(body, 0, body.Length);
                }
            }
            HttpWebResponse response;
            try {
                response = (HttpWebResponse)request.GetResponse();
            } catch (WebException ex) when (ex.Response is HttpWebResponse) {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (var memory = new MemoryStream()) {
                response.GetResponseStream().CopyTo(memory);
                Write(tls, (int)response.StatusCode, response.ContentType, memory.ToArray());
            }
        }

        private static List<string> ReadHead(Stream stream) {
            var lines = new List<string>();
            var line = new StringBuilder();
            while (true) {
                int b = stream.ReadByte();
                if (b < 0) {
                    throw new IOException("closed");
                }
                if (b == '\n') {
                    string text = line.ToString().TrimEnd('\r');
                    if (text.Length == 0) {
                        return lines;
                    }
                    lines.Add(text);
                    line.Clear();
                } else {
                    line.Append((char)b);
                }
            }
        }

        private static void Write(Stream stream, int status, string contentType, byte[] body) {
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (status < 400 ? "OK" : "Error") + "\r\nContent-Type: " + (contentType ?? "application/json") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}
