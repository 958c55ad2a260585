using System;
using System.Net;
using System.Net.Sockets;
using Stubs.DALRITRO;
using DALRITRO.Api;
using Xunit;

namespace BackEnd.Tests.DALRITROLibs
{
    public class SCWebClientTests
    {
        [Fact]
        public void DownloadsThroughTheProxyAddress()
        {
            using (var server = new RoadmapServer())
            using (var proxy = new ProxyServer())
            {
                // The resource is seeded directly, not through the proxy, so only the download
                // below goes through the proxy.
                using (var upload = new WebClient())
                {
                    upload.Headers[HttpRequestHeader.ContentType] = "application/json";
                    upload.UploadString(server.BaseUri + "roadmaps/7", "{\"Name\":\"via proxy\"}");
                }

                // A host name that only the proxy knows: the download reaches the server through the proxy alone.
                var address = "http://roadmaps.invalid:" + new Uri(server.BaseUri).Port + "/roadmaps/7";
                using (var client = new SCWebClient(proxy.Address) { Timeout = 10 })
                {
                    Assert.Equal("{\"Name\":\"via proxy\"}", client.DownloadString(address));
                }
                // The proxy records the full address, which is how a request sent through a proxy
                // names its target.
                Assert.Contains(address, proxy.Requested);
            }
        }

        [Fact]
        public void ADownloadThatOutlastsTheTimeoutFails()
        {
            // This listener is started but never accepts or answers, so a request to it waits
            // until the client's Timeout ends it.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var address = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/slow";
                using (var client = new SCWebClient(null) { Timeout = 1 })
                {
                    var started = DateTime.UtcNow;
                    var error = Assert.Throws<WebException>(() => client.DownloadString(address));
                    Assert.Equal(WebExceptionStatus.Timeout, error.Status);
                    // The bound shows the short Timeout ended the wait, not some much longer
                    // default.
                    Assert.True(DateTime.UtcNow - started < TimeSpan.FromSeconds(20));
                }
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion above fails.
                silent.Stop();
            }
        }
    }
}
