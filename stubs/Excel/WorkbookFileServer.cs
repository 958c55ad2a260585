// Stand-in for the remote file host that 004's URI setting points at (an HTTP(S) location
// holding an .xlsx workbook). Replaces that host for tests: a small HttpListener on 127.0.0.1 at a
// free port chosen at run time, keeping its files in memory by path. It answers the call the part
// makes (GET of a file, downloaded to a temporary .xlsx) and PUT to store a file; an unknown path
// answers 404. Compiled into the test project by a link.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs.Excel
{
    internal sealed class WorkbookFileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Thread thread;

        public WorkbookFileServer(int port = 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public string BaseUrl { get; private set; }

        /// <summary>The number of GET requests answered with a file.</summary>
        public int Downloads { get; private set; }

        public void Put(string path, byte[] content)
        {
            lock (files) files[path.TrimStart('/')] = content;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            HttpListenerResponse response = context.Response;
            if (context.Request.HttpMethod == "PUT")
            {
                using (MemoryStream body = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(body);
                    Put(path, body.ToArray());
                }
                response.StatusCode = 201;
                response.Close();
                return;
            }
            byte[] content;
            lock (files) files.TryGetValue(path, out content);
            if (context.Request.HttpMethod != "GET" || content == null)
            {
                response.StatusCode = content == null ? 404 : 405;
                response.Close();
                return;
            }
            Downloads++;
            response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
            response.Close();
        }

        public void Dispose()
        {
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
