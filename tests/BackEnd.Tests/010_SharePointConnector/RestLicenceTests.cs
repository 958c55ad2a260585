using System;
using System.Data;
using System.Data.CData.REST;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    public class RestLicenceTests
    {
        [Fact]
        public void OpenIsRefusedWithoutALicenceAndWithAnyOemKey()
        {
            using (var server = RestFixture.Server())
            {
                // No key, an OEM key and a runtime key must all be refused.
                foreach (string extra in new[] { "", ";OEMKey=DataSync_ANYTHING", ";RTK=ANYTHING" })
                {
                    using (var connection = new RESTConnection("URI=" + server.Url + "people.json;Format=JSON" + extra))
                    {
                        Assert.ThrowsAny<Exception>(() => connection.Open());
                        Assert.NotEqual(ConnectionState.Open, connection.State);
                        // CheckRuntimeLicense stays false after a refusal.
                        Assert.False(connection.CheckRuntimeLicense);
                    }
                }
                // No request reaches the server, so the refusal happens before any network call.
                Assert.Empty(server.Requests);
            }
        }
    }
}
