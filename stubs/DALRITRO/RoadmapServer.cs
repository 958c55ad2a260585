// Stand-in for the roadmap service that 014's TinyLight calls (and that SCWebClient downloads from): a small
// HttpListener on 127.0.0.1 at a free port. It keeps in memory what is posted to each resource and returns it:
// POST stores the body under the resource's path and replies with what it stored; GET replies with what is stored
// under the path, or 404 with a JSON error. Session cookies are checked: a request without a "session" cookie is
// anonymous and its reply sets a new session cookie; a request with one must carry a session this server issued
// (else 401); each reply sets the session cookie again. With Gzip set, replies are gzip-compressed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.DALRITRO
{
    public sealed class RoadmapServer : IDisposable
    {
        public const string SessionCookie = "session";

        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, KeyValuePair<string, byte[]>> _resources = new ConcurrentDictionary<string, KeyValuePair<string, byte[]>>();
        private readonly ConcurrentDictionary<string, bool> _sessions = new ConcurrentDictionary<string, bool>();
        private readonly Thread _thread;

        public RoadmapServer(int port = 0)
        {
            port = port == 0 ? FreePort() : port;
            BaseUri = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUri);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>The server's address, ending in a slash.</summary>
        public string BaseUri { get; }

        /// <summary>When set, replies are sent gzip-compressed with Content-Encoding: gzip.</summary>
        public bool Gzip { get; set; }

        /// <summary>The session cookie value each request arrived with (null when none), in order.</summary>
        public ConcurrentQueue<string> SessionsReceived { get; } = new ConcurrentQueue<string>();

        /// <summary>Opens a session, as a sign-in would, and returns its token.</summary>
        public string IssueSession()
        {
            var token = Guid.NewGuid().ToString("N");
            _sessions[token] = true;
            return token;
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var session = request.Cookies[SessionCookie]?.Value;
                SessionsReceived.Enqueue(session);
                if (session == null)
                {
                    session = IssueSession();
                }
                else if (!_sessions.ContainsKey(session))
                {
                    Reply(response, 401, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"unknown session\"}"), null);
                    return;
                }

                var path = request.Url.AbsolutePath;
                if (request.HttpMethod == "POST" || request.HttpMethod == "PUT")
                {
                    byte[] body;
                    using (var buffer = new MemoryStream())
                    {
                        request.InputStream.CopyTo(buffer);
                        body = buffer.ToArray();
                    }
                    var stored = new KeyValuePair<string, byte[]>(request.ContentType ?? "application/octet-stream", body);
                    _resources[path] = stored;
                    Reply(response, 200, stored.Key, stored.Value, session);
                }
                else if (request.HttpMethod == "GET" && _resources.TryGetValue(path, out var found))
                {
                    Reply(response, 200, found.Key, found.Value, session);
                }
                else if (request.HttpMethod == "GET")
                {
                    Reply(response, 404, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"no resource " + path + "\"}"), session);
                }
                else
                {
                    Reply(response, 405, "application/json", Encoding.UTF8.GetBytes("{\"error\":\"method not allowed\"}"), session);
                }
            }
            catch (Exception)
            {
                try { response.Abort(); } catch (Exception) { }
            }
        }

        private void Reply(HttpListenerResponse response, int status, string contentType, byte[] body, string session)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            if (session != null)
            {
                response.Headers.Add(HttpResponseHeader.SetCookie, SessionCookie + "=" + session + "; path=/");
            }
            if (Gzip)
            {
                using (var compressed = new MemoryStream())
                {
                    using (var gzip = new GZipStream(compressed, CompressionMode.Compress, true))
                    {
                        gzip.Write(body, 0, body.Length);
                    }
                    body = compressed.ToArray();
                }
                response.AddHeader("Content-Encoding", "gzip");
            }
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
