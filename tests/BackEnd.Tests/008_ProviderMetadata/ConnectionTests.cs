using System;
using EvdeFen.Sql;
using ProviderMetadata;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// Open and close with the authentication the server asks for, TestConnection, and the
    /// server's error for a wrong password. These start behind the licence check: they open the
    /// engine connection that MySQLConnection.Open opens once its licence passes.
    /// </summary>
    public class ConnectionTests : IClassFixture<MariaDbFixture>
    {
        [Fact]
        public void OpenTestAndClose()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            Assert.True(session.P());
            session.TestConnection();
            Assert.Equal(MariaDbFixture.Database, session.GetCatalogName());
            session.Close();
            Assert.False(session.P());
        }

        /// <summary>
        /// The data access opens over an engine connection that is not the extended one too:
        /// its connection then converts values with a proxy client of its own.
        /// </summary>
        [Fact]
        public void OpenOverAPlainEngineConnection()
        {
            ArgumentDictionary settings = new ArgumentDictionary();
            settings.S("server", MariaDbFixture.Host);
            settings.S("port", MariaDbFixture.Port);
            settings.S("user", MariaDbFixture.User);
            settings.S("password", MariaDbFixture.Password);
            settings.S("database", MariaDbFixture.Database);
            MySqlDataAccess access = new MySqlDataAccess(new ConnectionProxy(settings, null));
            access.Connect();
            try
            {
                access.TestConnection();
                Assert.NotNull(access.Connection.GetProxyClient());
            }
            finally
            {
                access.Disconnect();
            }
        }

        [Fact]
        public void WrongPasswordReportsTheServerError()
        {
            NativeSession session = MariaDbFixture.Session("not-the-password");
            Exception error = Assert.ThrowsAny<Exception>(() => session.Open());
            Assert.Contains("28000", error.Message);
            Assert.Contains("Access denied", error.Message);
            Assert.False(session.P());
        }

        [Fact]
        public void AfterAWrongPasswordTheRightOneOpens()
        {
            NativeSession session = MariaDbFixture.Session("not-the-password");
            Assert.ThrowsAny<Exception>(() => session.Open());
            session.SetConnectionProperty("Password", MariaDbFixture.Password);
            session.Open();
            Assert.Equal(MariaDbFixture.Database, session.GetCatalogName());
            session.Close();
        }

        /// <summary>
        /// A database name in backticks is one name to ChangeCatalog, whatever backticks it
        /// holds: the server refuses that whole name.
        /// </summary>
        [Fact]
        public void ChangeCatalogTakesAQuotedNameWhole()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                IRelationalDataAccess access = (IRelationalDataAccess)session.GetDataAccess();
                access.ChangeCatalog("`" + MariaDbFixture.Database + "`");
                Exception error = Assert.ThrowsAny<Exception>(() => access.ChangeCatalog("`" + MariaDbFixture.Database + "`x`"));
                Assert.Contains("database '" + MariaDbFixture.Database + "`x'", error.Message);
            }
            finally
            {
                session.Close();
            }
        }
    }
}
