using System;
using Cluster.Failover;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>The licence engine refuses: no licence text, no serial number, nothing licensed.</summary>
    public class LicenseTests
    {
        [Fact]
        public void NoLicenceIsReported()
        {
            Assert.Null(ProviderSettings.GetProperty("License"));
            Assert.Null(ProviderSettings.GetProperty("SNO"));
            Assert.Throws<InvalidOperationException>(() => LicenseProvider.h(new bool[1], new bool[1], new int[1]));
        }
    }
}
