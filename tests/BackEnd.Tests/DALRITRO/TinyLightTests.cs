using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Stubs.DALRITRO;
using DALRITRO.Infrastructure;
using Xunit;

namespace BackEnd.Tests.DALRITROLibs
{
    public class TinyLightTests : IDisposable
    {
        private const string Json = "{\"Name\":\"Plan 2027\",\"Horizon\":5}";
        private readonly RoadmapServer _server = new RoadmapServer();

        public TinyLightTests()
        {
            // xUnit makes a new instance for each test, so the shared AppGlobal is pointed at that
            // test's own server.
            AppGlobal.Current.BaseUri = _server.BaseUri;
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Blocks until the subscriber has run once and fails after 30 seconds. The reset event
        /// makes the callback's write to result visible here, even when the callback runs on
        /// another thread.
        /// </summary>
        internal static T Await<T>(ISubscribeToResponse<T> subscription)
        {
            var result = default(T);
            using (var done = new ManualResetEventSlim())
            {
                subscription.Subscribe(r => { result = r; done.Set(); });
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "no reply reached the subscriber");
            }
            return result;
        }

        /// <summary>
        /// Issues a session the server knows and hands it to the client as the session cookie.
        /// </summary>
        private TinyLight SignedIn(out string session)
        {
            session = _server.IssueSession();
            return new TinyLight(_server.BaseUri, new InMemoryAuthProvider(new KeyValuePair<string, string>(RoadmapServer.SessionCookie, session)));
        }

        [Fact]
        public void PostJsonResourceSendsTheSessionCookieAndDeliversTheStoredReply()
        {
            var client = SignedIn(out var session);

            var reply = Await(client.PostJSONResource("roadmaps/1", Json));

            Assert.Null(reply.Error);
            Assert.Equal(HttpStatusCode.OK, reply.HttpStatusCode);
            Assert.Equal(Json, reply.Result);
            Assert.Contains(session, _server.SessionsReceived);
        }

        [Fact]
        public void GetJsonResourceDecodesAGzipReply()
        {
            var client = SignedIn(out _);
            Await(client.PostJSONResource("roadmaps/2", Json));
            // Gzip is switched on only after the post, so only the get reply is compressed.
            _server.Gzip = true;

            var reply = Await(client.GetJsonResource("roadmaps/2"));

            Assert.Null(reply.Error);
            // The header still says gzip while Result holds the decoded text.
            Assert.Equal("gzip", reply.Headers["Content-Encoding"]);
            Assert.Equal(Json, reply.Result);
        }

        [Fact]
        public void GetVideoResourceBuffersTheWholeBody()
        {
            var client = SignedIn(out var session);
            // 5000 bytes cycling through 0..250, so a dropped or reordered chunk changes the
            // content.
            var bytes = Enumerable.Range(0, 5000).Select(i => (byte)(i % 251)).ToArray();
            using (var upload = new WebClient())
            {
                // The upload carries the session cookie; a session the server never issued is
                // refused, as the forged one further down shows.
                upload.Headers[HttpRequestHeader.Cookie] = RoadmapServer.SessionCookie + "=" + session;
                upload.Headers[HttpRequestHeader.ContentType] = "video/mp4";
                upload.UploadData(_server.BaseUri + "videos/intro", bytes);
            }

            var stream = Await(client.GetVideoResource("videos/intro"));

            // The whole body has been read into the stream, which is left at its end, so it must
            // be rewound before reading.
            Assert.Equal(stream.Length, stream.Position);
            stream.Position = 0;
            var read = new MemoryStream();
            stream.CopyTo(read);
            Assert.Equal(bytes, read.ToArray());
        }

        [Fact]
        public void ErrorRepliesReachTheSubscriberWithStatusBodyAndException()
        {
            var client = SignedIn(out _);

            var missing = Await(client.GetJsonResource("roadmaps/none"));
            Assert.Equal(HttpStatusCode.NotFound, missing.HttpStatusCode);
            Assert.IsType<WebException>(missing.Error);
            Assert.Contains("no resource /roadmaps/none", missing.Result);
            // A failed video fetch delivers null rather than an error object.
            Assert.Null(Await(client.GetVideoResource("videos/none")));

            var stranger = new TinyLight(_server.BaseUri, new InMemoryAuthProvider(new KeyValuePair<string, string>(RoadmapServer.SessionCookie, "forged")));
            var refused = Await(stranger.PostJSONResource("roadmaps/3", Json));
            Assert.Equal(HttpStatusCode.Unauthorized, refused.HttpStatusCode);
            Assert.IsType<WebException>(refused.Error);
            Assert.Contains("unknown session", refused.Result);
        }

        [Fact]
        public void ARequestThatGetsNoReplyReportsTheConnectionErrorToTheSubscriber()
        {
            // A listener that is started and then stopped leaves a port nothing listens on, so
            // connecting fails at once.
            var closed = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
            closed.Stop();
            var client = new TinyLight(address, new InMemoryAuthProvider());

            var get = Await(client.GetJsonResource("roadmaps/1"));
            var post = Await(client.PostJSONResource("roadmaps/1", Json));

            Assert.Equal(WebExceptionStatus.ConnectFailure, Assert.IsType<WebException>(get.Error).Status);
            Assert.Equal(WebExceptionStatus.ConnectFailure, Assert.IsType<WebException>(post.Error).Status);
            Assert.Null(Await(client.GetVideoResource("videos/1")));
        }

        [Fact]
        public void TheReplysCookiesBecomeTheTokensOfTheNextRequest()
        {
            var auth = new InMemoryAuthProvider();
            var client = new TinyLight(_server.BaseUri, auth);

            Await(client.PostJSONResource("roadmaps/4", Json));
            // The cookie set by the first reply is stored in the provider and sent with the next
            // request.
            var issued = auth.GetAuthTokens()[RoadmapServer.SessionCookie];
            var reply = Await(client.GetJsonResource("roadmaps/4"));

            Assert.Equal(Json, reply.Result);
            // The first request carried no session; the second carried the one the first reply
            // issued.
            Assert.Equal(new string[] { null, issued }, _server.SessionsReceived.ToArray());
        }
    }
}
