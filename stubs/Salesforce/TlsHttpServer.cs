// Stand-in transport for the Salesforce stand-in (tests only): a small HTTPS/1.1 server on
// 127.0.0.1 (a free port chosen at run time) with a self-signed test certificate. It
// replaces the TLS endpoints of the Salesforce cloud, which the part reaches through its LoginURL
// and OAuth URL settings (the part always speaks https there; its SSLServerCert setting accepts
// this certificate). The certificate and key embedded below protect only loopback test traffic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Stubs.Salesforce
{
    public sealed class TlsHttpRequest
    {
        public string Method;
        public string Path;
        public string Query;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Body;
    }

    public sealed class TlsHttpResponse
    {
        public int Status = 200;
        public string ContentType = "text/xml; charset=utf-8";
        public string Body = "";
    }

    public sealed class TlsHttpServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Func<TlsHttpRequest, TlsHttpResponse> handler;
        private readonly Thread thread;
        private volatile bool stopped;

        public X509Certificate2 Certificate { get; private set; }

        public int Port { get; private set; }

        public TlsHttpServer(Func<TlsHttpRequest, TlsHttpResponse> handler, int port = 0)
        {
            this.handler = handler;
            Certificate = CreateCertificate();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            thread = new Thread(Loop) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// A self-signed certificate for CN=127.0.0.1 made for this stand-in (PKCS#12, password
        /// "standin"); it protects nothing but the test traffic on the loopback address.
        /// </summary>
        private const string TestCertificate = ""
            + "MIIJSQIBAzCCCQ8GCSqGSIb3DQEHAaCCCQAEggj8MIII+DCCA68GCSqGSIb3DQEHBqCCA6AwggOcAgEAMIIDlQYJKoZIhvcNAQcB"
            + "MBwGCiqGSIb3DQEMAQMwDgQIh1a5QJ4ulHECAggAgIIDaPZI/DpOXkpsyfE1Bv3/uc9v6k6zc8ZRNUBd4mZBI2p7P0gNcBCx+rDE"
            + "5sxI+yTIWikXpscPWS3scBM3R7dhu+v4DTDxF/wK4iKVgObxGVDxdWOdN4Sam+yWNvu5I6oZ2pGfBM9IsLfADstHzaJEI5a779F6"
            + "i6cI3K8y2QccqRik4uG+o0cpyGua3/0Hc/In8ralHo9n3TXf9SHsa+iHHHE8JYBWwOSE5yd1laHdfeNOI0hqiexzRAjKsZzjdsV7"
            + "OdwicbbH7ET3/k7atFF66bPHzQZfFvXHnG6unNFWIVUhZRK5qjOM4EjmdH/g7fIyTQHzDL+ytu42fHQ/d7BCRPguDRytMYGtZPn1"
            + "ZfB9xcDiL/wTju+pzDkvhlLHoyDNL0IogXFHz4efvAzBpQEE+AQ+HNdHBwoSB01dcEZcrLTR3R5rj8vJUgVD5iIvSoYjXfUwIEU5"
            + "cWG8x9EGqJ3b+uZTk9fUSOHExuZWop5BimxuFtPMIJ2J1QPj2LUZED1URbT077WGS5ryvgFPtwn1QbYDVpQH+ddDLhr0wFRNtx0e"
            + "Iy5Y+Ffp6yumYz+KKBTiuMOyjTm0tH3rG3ulG3rmHJKz/zUcPwL+nVxInFy2JEUJHxSrOinb44As0v4hT6OemgYe77IFLFPeGCYc"
            + "VbM8Gv/DinRQYRU/+zmeJZ/rwnj3/xLQpEJTVRCiXfihTOPMhTX9/Wj7b18Uc0W0q9oRWJEzVU5+fpXqMYruZyZt7i1sN5Do9YHK"
            + "mFBPSyx7x9TISv2OIB6DZWdrF4HWa11fCQAGHoytQy4VQwy7d+aDF/KxZdAkEQb66QAXhvGeex2OqeTg+iWAuvLFvpNiLW5YbWQq"
            + "/QdsTEEbIi+OucOoPHZs1esGcKQiDe7aPfOyROYJ+6fqGFt9wAUpOsOPMsL8hpKV9iqXeynu7XAi97e6XPkRMhK8Dc77cKTnZTUE"
            + "3+n5oEPK+TyNkMm+7kw1LP1391FLTEdFBxbnAJxHI92O5uhO6IyiLaIn+6m+T76brYjXpR/3A9adn+a4wJq4rMMouZcumbTPz1U5"
            + "KTsWc8tLhlHp/rpkyeO47xzI1JB3DopUJHIFT1xlHrMIfZbbzb4U6C1w71EuyPIr7etwq0lQYqyE6Tw0405dZUA6ScMWVPJXEXV6"
            + "hxSuMSJvMIIFQQYJKoZIhvcNAQcBoIIFMgSCBS4wggUqMIIFJgYLKoZIhvcNAQwKAQKgggTuMIIE6jAcBgoqhkiG9w0BDAEDMA4E"
            + "CP6icN1nC97EAgIIAASCBMiCORf5tCpu8VQzgeGgHidKDeYoOWrIGAZ3i0D+IBH0Ike32uGqG4VcwpnkdL1CL8BJeMhwCQZPVBuI"
            + "88mdzhxULVe8PhutPf3slqpPV41NGcZuvX08C/ERsMWAMMx9Sy/wk+VesqD9BVfesJ37s5atM63d/OlyrCpOxEVUBtY1JCZQEveb"
            + "EjHfGq3GmoPSikbgEVrschFrRVQlA597u8TgkC2rfn8/izbaMpweusCmol6i+BqqWZcRtszz83umwmjypU1E80I9j+NfLJeA2koU"
            + "DcTHkWGNsloq2yCFljvpSeBAJdfrSBQE7AtTPrMvqIiqvLokHJLJoEg59D0+FSJk4rPkPByCBMdzzBthJI+2c7Lm2em0VoeV5z5y"
            + "YADshKWl4qBYMJvQYtUIjparngEKuVgwY1v5h75y6Ttr1UJHviZF427muO24AhyFbV3SZQB8Aa0qifIb8kq6NLkeH5y4K0NYuaar"
            + "fX3TF606wdNyffwcf5KbZVX6JENZnIbAVho4JL+h3mNin/1x6F0cfspo0birXJsI8X5Mk+HIjnEb5y6VO3pToVRXkvo/ToCDlV9+"
            + "8gl4Z2nQT+T9dn6XQXwYRASfooVUXwLuXrGkTVN/X4IGC3uZPqxWNdIqK4t+g+rlvlos6Yt0l4vDW8vpVuzYDW2KRCdonfOJmFhr"
            + "wG8lahgFCkpgC6hJ1keu4M+0swUMiWEm2uRjkGmdyu5ro4ufcPlzo7FSY0peXkf+2WEcC4ldtE5KdDiQgmIIgYMVRoU7NrxhvAwi"
            + "HruqzyiDuW41wab8xKz7dEhCdDL/owSPnM5uK8m/ZFGPTRg/Q3Ry4kFMKfixFNWW5s2SKklI1Qo+p9ZYsBJAgn6ZsiMgtmnTMt1g"
            + "7QtRCp3kv3EsBFCk20EzJG97S0BA9FpEHZ493AT3gnC1xilifUBMBslHYCdNzwVFlITkPwWm/rrYggVngx3uBgpi+joKgwySxv1z"
            + "TD9jop6gHSis7t41qLDvwZJ2NMkQj43mNSWUI0x9k0l9rbZ9xrQAkLgaK+KZdXUMUgRT12/YTMBC6SepEtUnrherqL5iBFC5gk61"
            + "Sh+L3TepRytwyXjWWYenU0VvM/6kNa2taaRZRxmh9bmB9eWoHkhG76wKLsIZFvvmpQBSswQWKzFxUWlxsyP1Imt/ChmIEXCmcTB9"
            + "+15gwSqSM7JQrL5Cf/ycHa1PKkw6erNxw2zUkYD4Yh0XKyvqRI9htmbkJpy3g/SLZjPBhBGlX6dKssCXJcPa8+SarD57O2PVwsE5"
            + "ojiBlEy5v7YtkAa51xadLi1i8YUytSMlv365cerrPpVdB+iApvC1qzdi7HwCHHbZMfHEsHgqS0SwR9oOjb/b6HSsjY965e6FDwms"
            + "46RDCzxZy0h/XuHbpse3myiutvKp6D/FuOacPVkFKTYkXma18b3v82cxzC1p8U/EIAGKqFxJ9BsNitvgfOqK187AIWfS1kV/pvM/"
            + "QcCBHsnhRpi3fZpqRgL+CT6In8vA5JI8om0Rqu3VD8jGkcN07NI0nde4nuefHfq+MBXYYx6EpLIz0U8NHROcBKIGKXqijQ4Ge+Ka"
            + "ws4NDC+VmOltEYqjIOQ7ifkVJtqdsodISHkb4S+28kTv9J7Lb6wJ2McxJTAjBgkqhkiG9w0BCRUxFgQURAx5q0XxG50fhvaE1oKJ"
            + "m5ntPaMwMTAhMAkGBSsOAwIaBQAEFM71ghZLF4H/MeqXTvUaVEK/wnpcBAh6Hs/1nPZgBwICCAA=";

        private static X509Certificate2 CreateCertificate()
        {
            return new X509Certificate2(Convert.FromBase64String(TestCertificate), "standin", X509KeyStorageFlags.Exportable);
        }

        private void Loop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    SslStream ssl = new SslStream(client.GetStream(), false);
                    // The handshake offers TLS 1.2 alone and asks for no client certificate.
                    ssl.AuthenticateAsServer(Certificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
                    TlsHttpRequest request = Read(ssl);
                    if (request == null) return;
                    TlsHttpResponse response;
                    try { response = handler(request); }
                    catch (Exception ex) { response = new TlsHttpResponse { Status = 500, ContentType = "text/plain", Body = ex.ToString() }; }
                    byte[] body = Encoding.UTF8.GetBytes(response.Body ?? "");
                    // Each connection answers one request and is then closed, where an HTTP/1.1
                    // server keeps the connection open for further requests unless asked
                    // otherwise.
                    string head = "HTTP/1.1 " + response.Status + " " + (response.Status < 400 ? "OK" : "Error") + "\r\nContent-Type: " + response.ContentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    ssl.Write(headBytes, 0, headBytes.Length);
                    ssl.Write(body, 0, body.Length);
                    ssl.Flush();
                    ssl.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private static TlsHttpRequest Read(Stream stream)
        {
            List<byte> head = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.Add((byte)b);
                int n = head.Count;
                if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n') break;
            }
            if (head.Count == 0) return null;
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] first = lines[0].Split(' ');
            TlsHttpRequest request = new TlsHttpRequest { Method = first[0] };
            string target = first[1];
            int q = target.IndexOf('?');
            request.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
            request.Query = q < 0 ? "" : target.Substring(q + 1);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0) request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            string lengthText;
            // Only a Content-Length body is read here, so a chunked request body gets an empty
            // Body, although an HTTP/1.1 server must accept chunked bodies.
            int length = request.Headers.TryGetValue("Content-Length", out lengthText) ? int.Parse(lengthText) : 0;
            byte[] body = new byte[length];
            int read = 0;
            while (read < length)
            {
                int got = stream.Read(body, read, length - read);
                if (got <= 0) break;
                read += got;
            }
            request.Body = Encoding.UTF8.GetString(body, 0, read);
            return request;
        }

        public void Dispose()
        {
            stopped = true;
            listener.Stop();
        }
    }
}
