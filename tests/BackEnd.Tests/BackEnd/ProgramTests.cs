using System.IO;
using Xunit;

namespace BackEnd.Tests.Start
{
    public class ProgramTests
    {
        [Fact]
        public void AnUnknownPartPrintsTheUsageAndFails()
        {
            Assert.Equal(2, global::BackEnd.Program.Run(new[] { "999", "x", "SELECT 1" }, new StringWriter()));
        }
    }
}
