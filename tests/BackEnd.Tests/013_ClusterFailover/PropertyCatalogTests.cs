using System;
using System.Linq;
using Cluster.Failover;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>The connection-property tables of the eight host products, as ProviderResolver picks them.</summary>
    public class PropertyCatalogTests
    {
        [Fact]
        public void EveryHostGetsAWholePropertyTable()
        {
            foreach (string alias in ProviderResolver.ProviderAliases)
            {
                DataConnection connection = ProviderSettings.CreateConnection(alias);
                Assert.NotNull(connection);
                Assert.Contains("AuthScheme", connection.ListConnectionPropertyNames());
                Assert.Equal("ACCOUNTING", connection.GetConnectionProperty("Schema"), StringComparer.OrdinalIgnoreCase);
            }
            Assert.Null(ProviderSettings.CreateConnection("nosuchhost"));

            // Each record is 16 slots and repeats its name in slot 15: a missing or extra string
            // would shift every later record.
            foreach (ConnectorBase catalog in new ConnectorBase[] {
                new XeroConnectionPropertyCatalog(), new ConnectionPropertyCatalog2(), new ConnectionPropertyCatalog(),
                new PropertyCatalog(), new XeroConnectionProperties(), new ConnectionPropertyCatalog4(),
                new ConnectionPropertyCatalog5(), new ConnectionPropertyCatalog3() })
            {
                string[] table = catalog.GetCatalogTable();
                Assert.Equal(0, table.Length % 16);
                for (int i = 0; i < table.Length; i += 16)
                    Assert.True(table[i] == table[i + 15], catalog.GetType().Name + ": record at " + i + " is " + table[i] + "/" + table[i + 15]);
            }
        }
    }
}
