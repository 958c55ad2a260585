using System.ComponentModel;
using System.Data.CData.AzureDevOps;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    public class BuilderTests
    {
        [Fact]
        public void BuilderReadsPropertiesByNameOrDisplayNameAndKeepsItsDefaults()
        {
            var builder = new AzureDevOpsConnectionStringBuilder("Organization=org;Auth Scheme=Basic;PersonalAccessToken=abc");
            Assert.Equal("org", builder.Organization);
            Assert.Equal("Basic", builder.AuthScheme);
            Assert.Equal("abc", builder.PersonalAccessToken);
            Assert.Equal("6.0", builder.AzureDevOpsServiceAPI);
            builder.AzureDevOpsServiceAPI = "5.1";
            Assert.Contains("azure dev ops service api=5.1", builder.ConnectionString);
        }

        [Fact]
        public void AboutEditorIsModalAndChangesNothing()
        {
            var editor = new AboutAzureDevOpsConnectionTypeEditor();
            Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.Modal, editor.GetEditStyle((ITypeDescriptorContext)null));
            Assert.Equal("about", editor.EditValue(null, null, "about"));
        }
    }
}
