using System.IO;
using System.Linq;
using Stubs.DALRITRO;
using Xunit;

namespace BackEnd.Tests.DALRITROLibs
{
    public class ProgramRequestTests
    {
        [Fact]
        public void PostThenGetPrintTheServersReplyAndAMissingResourceFails()
        {
            using (var server = new RoadmapServer())
            {
                var posted = new StringWriter();
                // A successful post makes Run return 0 and print the server's reply body, here the
                // stored JSON echoed back.
                Assert.Equal(0, global::BackEnd.Program.Run(new[] { "post", server.BaseUri, "notes/1", "{\"Text\":\"hello\"}" }, posted));
                Assert.Equal("{\"Text\":\"hello\"}", posted.ToString().Trim());

                var got = new StringWriter();
                Assert.Equal(0, global::BackEnd.Program.Run(new[] { "get", server.BaseUri, "notes/1" }, got));
                Assert.Equal("{\"Text\":\"hello\"}", got.ToString().Trim());

                // A reply for a resource the server does not have makes Run return 1.
                Assert.Equal(1, global::BackEnd.Program.Run(new[] { "get", server.BaseUri, "notes/2" }, new StringWriter()));

                // The session the first reply set is sent with the later requests.
                var sessions = server.SessionsReceived.ToArray();
                Assert.Null(sessions[0]);
                Assert.NotNull(sessions[1]);
                // Both later requests carry the same session, so the session outlives the single
                // Run call that received it.
                Assert.Equal(new[] { sessions[1], sessions[1] }, sessions.Skip(1));
            }
        }
    }
}
