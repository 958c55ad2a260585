using System;
using System.Threading;
using Cluster.Failover;
using EvdeFen.Sql;
using Stubs.Xero;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>
    /// Retry and server switching: the data-access links over the link that reaches the
    /// stand-in accounting server, opened as the part opens itself (a DataConnection of the "ado"
    /// catalog under a ClusterConnection2).
    /// </summary>
    public class ClusterFailoverTests
    {
        /// <summary>
        /// Every test connection gets RetryWaitTime 0, so retries run without a pause unless a test
        /// sets its own wait.
        /// </summary>
        private static ClusterConnection2 Open(string server, string port, string token)
        {
            var connection = new ClusterConnection2(ProviderSettings.CreateConnection("ado"));
            connection.SetConnectionProperty("Server", server);
            connection.SetConnectionProperty("Port", port);
            connection.SetConnectionProperty("OAuthAccessToken", token);
            connection.SetConnectionProperty("RetryWaitTime", "0");
            return connection;
        }

        [Fact]
        public void LostConnectionIsRetriedAfterTheWait()
        {
            int port = XeroStandIn.FreePort();
            XeroStandIn server = null;
            Exception startError = null;
            var connection = Open("127.0.0.1", port.ToString(), "t");
            // This wait has to outlast the starter's 300 ms sleep, so the first try fails and the
            // retry finds the server up.
            connection.SetConnectionProperty("RetryWaitTime", "3000");
            var access = new RetryingDataAccess(connection, new BaseDataAccess(connection, null));
            // The server comes up while the first try's wait runs.
            var starter = new Thread(() =>
            {
                try
                {
                    Thread.Sleep(300);
                    server = new XeroStandIn(port);
                    // The token has to come from the running server, so it can only be set once
                    // the server exists and before the retry reads it.
                    connection.SetConnectionProperty("OAuthAccessToken", server.IssueToken());
                }
                catch (Exception ex)
                {
                    // An exception on this thread would otherwise be lost; it is kept and asserted
                    // on the test thread.
                    startError = ex;
                }
            });
            starter.Start();
            try
            {
                access.Connect();
                // Join before the asserts, so the thread's writes to server and startError are
                // seen.
                starter.Join();
                Assert.Null(startError);
                // Exactly one request: the first try found nothing listening, and the retry
                // reached the server once.
                Assert.Equal(1, server.Requests);
            }
            finally
            {
                // Joining again here means the thread never outlives the test, and any server it
                // started is disposed.
                starter.Join();
                server?.Dispose();
            }
        }

        [Fact]
        public void RetriesEndWithTheLostConnection()
        {
            // Nothing ever listens on this port, so every retry fails and the lost connection
            // surfaces.
            var connection = Open("127.0.0.1", XeroStandIn.FreePort().ToString(), "t");
            var access = new RetryingDataAccess(connection, new BaseDataAccess(connection, null));
            Assert.Throws<ConnectionLostException>(() => access.TestConnection());
        }

        [Fact]
        public void FailoverSwitchesToTheNextServerOfTheList()
        {
            using (var live = new XeroStandIn())
            {
                int dead = XeroStandIn.FreePort();
                // Server and Port are comma lists paired by position: the first pair is a dead
                // port, the second is the live server.
                var connection = Open("127.0.0.1,127.0.0.1", dead + "," + live.Port, live.IssueToken());
                var access = new FailoverDataAccess(
                    XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.Default), connection);

                access.TestConnection();

                // Failover rewrites the connection's Port to the server that answered.
                Assert.Equal(live.Port.ToString(), connection.GetConnectionProperty("Port"));
                Assert.True(live.Requests >= 2);
            }
        }

        [Fact]
        public void StartSwitchesBetweenServersThatShareOnePort()
        {
            using (var live = new XeroStandIn())
            {
                live.Add("Contacts", new System.Collections.Generic.Dictionary<string, string> { { "Name", "Bob" } });
                var output = new System.IO.StringWriter();
                // Nothing listens on 127.0.0.2, a loopback address too.
                var cs = "Server=127.0.0.2,127.0.0.1;Port=" + live.Port + ";OAuthAccessToken=" + live.IssueToken();

                Assert.Equal(0, global::BackEnd.Program.Run(new[] { "013", cs, "SELECT Name FROM Contacts" }, output));

                // Trimming and dropping "\r" make the comparison independent of line endings.
                Assert.Equal("Name\nBob", output.ToString().Trim().Replace("\r", ""));
            }
        }

        [Fact]
        public void FailoverRethrowsWhenEveryServerIsDown()
        {
            // Two free ports with nothing listening, so every server is down and the lost
            // connection is rethrown.
            var connection = Open("127.0.0.1,127.0.0.1", XeroStandIn.FreePort() + "," + XeroStandIn.FreePort(), "t");
            var access = new FailoverDataAccess(
                XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.Default), connection);
            Assert.Throws<ConnectionLostException>(() => access.TestConnection());
        }

        [Fact]
        public void ErrorsThatAreNotRetryableDoNotSwitch()
        {
            using (var first = new XeroStandIn())
            using (var second = new XeroStandIn())
            {
                // A refused token is the server's answer, not a lost server.
                var connection = Open("127.0.0.1,127.0.0.1", first.Port + "," + second.Port, "not-a-token");
                var access = new FailoverDataAccess(
                    XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.Default), connection);
                Assert.Throws<XeroException>(() => access.TestConnection());
                // The Port is still the first server's, which shows no switch happened.
                Assert.Equal(first.Port.ToString(), connection.GetConnectionProperty("Port"));
            }
        }

        [Fact]
        public void StartSwitchesToAnAlternateServerByTheNamedStrategy()
        {
            using (var live = new XeroStandIn())
            {
                live.Add("Contacts", new System.Collections.Generic.Dictionary<string, string> { { "Name", "Bob" } });
                var output = new System.IO.StringWriter();
                // The primary port is free and unused; the live server is reachable only through
                // AlternateServers, given as host:port.
                var cs = "Server=127.0.0.1;Port=" + XeroStandIn.FreePort() + ";AlternateServers=127.0.0.1:" + live.Port
                    + ";SwitchStrategy=bestResponse;OAuthAccessToken=" + live.IssueToken();

                Assert.Equal(0, global::BackEnd.Program.Run(new[] { "013", cs, "SELECT Name FROM Contacts" }, output));

                Assert.Equal("Name\nBob", output.ToString().Trim().Replace("\r", ""));
            }
        }

        [Fact]
        public void ClusterWithoutSwitchingRethrows()
        {
            using (var live = new XeroStandIn())
            {
                var context = ProviderSettings.CreateConnection("ado");
                context.SetConnectionProperty("Server", "127.0.0.1");
                context.SetConnectionProperty("Port", XeroStandIn.FreePort().ToString());
                context.SetConnectionProperty("AlternateServers", "127.0.0.1:" + live.Port);
                // SwitchMode none keeps the lost primary even though an alternate is live, so the
                // connect fails with FatalException.
                context.SetConnectionProperty("SwitchMode", "none");
                var access = new ClusterDataAccess(context, new BaseDataAccess(context, null), new ServerClusterConnection(context));
                Assert.Throws<FatalException>(() => access.Connect());
            }
        }

        [Fact]
        public void AlternateServerListIsRead()
        {
            // A bracketed IPv6 address can carry a port. A bare IPv6 address gets the default 443,
            // because its colons are not read as a port. Spaces after commas are ignored.
            var parser = new AlternateServerParser("[fe80::1]:5000, db2:6000,db3,fe80::2", 443);
            parser.ParseServers();
            var servers = parser.GetServers();

            Assert.Equal(new[] { "fe80::1", "db2", "db3", "fe80::2" }, Array.ConvertAll(servers, s => s.Host));
            Assert.Equal(new[] { 5000, 6000, 443, 443 }, Array.ConvertAll(servers, s => s.Port));
            // A non-numeric port throws; Assert.Throws requires exactly Exception, not a subtype.
            Assert.Throws<Exception>(() => new AlternateServerParser("db4:60x", 443).ParseServers());
        }
    }
}
