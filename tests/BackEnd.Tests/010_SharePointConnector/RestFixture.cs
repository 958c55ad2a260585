using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using SharePointConnector;
using Stubs.Rest;

namespace BackEnd.Tests.SharePointConnector
{
    /// <summary>
    /// The stand-in REST source with five people, and the core connection a passed licence check
    /// would open on it (the tests start right behind RESTConnection.ValidateLicense).
    /// </summary>
    internal static class RestFixture
    {
        public static RestSourceServer Server()
        {
            RestSourceServer server = new RestSourceServer();
            for (int i = 1; i <= 5; i++)
            {
                server.Add("people", new Dictionary<string, object> { { "name", "Person " + i }, { "age", 20 + i } });
            }
            return server;
        }

        public static CoreConnection Open(string connectionString)
        {
            CoreConnection core = new CoreConnection(connectionString);
            core.Connect();
            return core;
        }

        /// <summary>A self-signed certificate for the host (made with openssl) in a new folder: cert.pem, key.pem and cert.pfx (password pw).</summary>
        public static X509Certificate2 Certificate(string host, out string folder)
        {
            folder = TempFolder();
            foreach (string arguments in new[] { "req -x509 -newkey rsa:2048 -keyout key.pem -out cert.pem -days 1 -nodes -subj /CN=" + host,
                "pkcs12 -export -out cert.pfx -inkey key.pem -in cert.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1" })
            {
                var start = new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
                using (var process = Process.Start(start))
                {
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                }
            }
            return new X509Certificate2(Path.Combine(folder, "cert.pfx"), "pw");
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rest010_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>
    /// A source (or proxy) on 127.0.0.1 that answers every request with one JSON document, until
    /// the client closes the connection: with Tunnel it reads the first request itself, answering a CONNECT and
    /// going on in the tunnel; with a Certificate it speaks TLS, asking for the client certificate
    /// whose hash ClientCertificateHash holds. Each request line (and CONNECT) is kept.
    /// </summary>
    internal sealed class DocumentServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string document;
        public bool Tunnel;
        public X509Certificate2 Certificate;
        public string ClientCertificateHash;
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        public DocumentServer(string document)
        {
            this.document = document;
            listener.Start();
            new Thread(() => { try { while (true) { TcpClient client = listener.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Handle(client)); } } catch (SocketException) { } }) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Dispose()
        {
            listener.Stop();
        }

        private void Handle(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    string line = Tunnel ? RequestLine(stream) : null;
                    if (line != null && line.StartsWith("CONNECT "))
                    {
                        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        line = null;
                    }
                    if (Certificate != null && line == null)
                    {
                        SslStream tls = new SslStream(stream, false, (sender, certificate, chain, errors) => certificate != null && certificate.GetCertHashString() == ClientCertificateHash);
                        tls.AuthenticateAsServer(Certificate, ClientCertificateHash != null, System.Security.Authentication.SslProtocols.Tls12, false);
                        stream = tls;
                    }
                    for (; (line = line ?? RequestLine(stream)).Length > 0; line = null)
                    {
                        Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + Encoding.UTF8.GetByteCount(document) + "\r\n\r\n" + document);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Reads a request's head; keeps and hands back its first line.</summary>
        private string RequestLine(Stream stream)
        {
            StringBuilder head = new StringBuilder();
            for (int b; !head.ToString().EndsWith("\r\n\r\n") && (b = stream.ReadByte()) >= 0;)
            {
                head.Append((char)b);
            }
            string line = head.ToString().Split('\r')[0];
            if (line.Length > 0)
            {
                Requests.Enqueue(line);
            }
            return line;
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }
    }
}
