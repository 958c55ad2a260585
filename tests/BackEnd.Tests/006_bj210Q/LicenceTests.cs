using bj210Q;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    public class LicenceTests {
        [Fact]
        public void NoLicenceSerialOrTrialIsReported() {
            Assert.Null(ProviderInfo.GetProperty("License"));
            Assert.Null(ProviderInfo.GetProperty("SNO"));
            Assert.False(ProviderInfo.GetLicense().IsValid());
        }
    }
}
