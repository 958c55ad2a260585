using System;
using System.Data;
using System.Data.CData.MySQL;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// The licence check stays in force: no runtime key, OEM key or installed licence passes, so
    /// MySQLConnection.Open refuses and leaves the connection closed.
    /// </summary>
    public class LicenseTests : IClassFixture<MariaDbFixture>
    {
        private static string ConnectionString(string extra)
        {
            return "Server=" + MariaDbFixture.Host + ";Port=" + MariaDbFixture.Port + ";User=" + MariaDbFixture.User
                + ";Password=" + MariaDbFixture.Password + ";Database=" + MariaDbFixture.Database + extra;
        }

        [Fact]
        public void OpenIsRefusedWithoutALicence()
        {
            MySQLConnection connection = new MySQLConnection(ConnectionString(""));
            Exception error = Assert.ThrowsAny<Exception>(() => connection.Open());
            Assert.Contains("license", error.Message, StringComparison.OrdinalIgnoreCase);
            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.False(connection.CheckRuntimeLicense);
        }

        [Fact]
        public void RuntimeAndOemKeysAreRefused()
        {
            Assert.ThrowsAny<Exception>(() => new MySQLConnection(ConnectionString(""), "ABCDEF-123456"));
            MySQLConnection withOem = new MySQLConnection(ConnectionString(";OEMKey=DataSync_XYZ;RTK=KEY-1"));
            Exception error = Assert.ThrowsAny<Exception>(() => withOem.Open());
            Assert.Contains("license", error.Message, StringComparison.OrdinalIgnoreCase);
            Assert.Equal(ConnectionState.Closed, withOem.State);
        }
    }
}
