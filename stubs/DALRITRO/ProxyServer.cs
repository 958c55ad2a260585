// Stand-in for an HTTP proxy that 014's SCWebClient is pointed at (its proxyURL): a TcpListener on 127.0.0.1 at a
// free port (or a given one). It reads each request (request line with an absolute address), records the address,
// and forwards the request to this machine (127.0.0.1) at the address's port, whatever its host name, with
// "Host: 127.0.0.1:<port>" and "Connection: close", then pipes the reply back with "Proxy-Connection: close" (the
// connection serves one request; the client opens a new one for the next). So a client can name a host that exists
// only behind the proxy (the runtime sends requests for loopback addresses directly, bypassing any proxy).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.DALRITRO
{
    public sealed class ProxyServer : IDisposable
    {
        private readonly TcpListener _listener;

        public ProxyServer(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/";
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The proxy's address.</summary>
        public string Address { get; }

        /// <summary>The absolute addresses requested through the proxy, in order.</summary>
        public ConcurrentQueue<string> Requested { get; } = new ConcurrentQueue<string>();

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Forward(client));
            }
        }

        private void Forward(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var clientStream = client.GetStream();
                    var head = ReadHead(clientStream);
                    var lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    var parts = lines[0].Split(' ');
                    var target = new Uri(parts[1]);
                    Requested.Enqueue(target.AbsoluteUri);

                    var forwarded = new StringBuilder();
                    forwarded.Append(parts[0]).Append(' ').Append(target.PathAndQuery).Append(' ').Append(parts[2]).Append("\r\n");
                    long contentLength = 0;
                    for (var i = 1; i < lines.Length; i++)
                    {
                        if (lines[i].Length == 0) continue;
                        var name = lines[i].Substring(0, lines[i].IndexOf(':'));
                        if (name.Equals("Proxy-Connection", StringComparison.OrdinalIgnoreCase) || name.Equals("Connection", StringComparison.OrdinalIgnoreCase) || name.Equals("Host", StringComparison.OrdinalIgnoreCase)) continue;
                        if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) contentLength = long.Parse(lines[i].Substring(name.Length + 1).Trim());
                        forwarded.Append(lines[i]).Append("\r\n");
                    }
                    forwarded.Append("Host: 127.0.0.1:" + target.Port + "\r\n");
                    forwarded.Append("Connection: close\r\n\r\n");

                    using (var server = new TcpClient())
                    {
                        server.Connect(IPAddress.Loopback, target.Port);
                        var serverStream = server.GetStream();
                        var headBytes = Encoding.ASCII.GetBytes(forwarded.ToString());
                        serverStream.Write(headBytes, 0, headBytes.Length);
                        var buffer = new byte[8192];
                        while (contentLength > 0)
                        {
                            var read = clientStream.Read(buffer, 0, (int)Math.Min(buffer.Length, contentLength));
                            if (read <= 0) break;
                            serverStream.Write(buffer, 0, read);
                            contentLength -= read;
                        }
                        var replyHead = Encoding.ASCII.GetBytes(ReadHead(serverStream) + "\r\nProxy-Connection: close\r\n\r\n");
                        clientStream.Write(replyHead, 0, replyHead.Length);
                        serverStream.CopyTo(clientStream);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                var b = stream.ReadByte();
                if (b < 0) break;
                head.Append((char)b);
            }
            return head.ToString().TrimEnd('\r', '\n');
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
