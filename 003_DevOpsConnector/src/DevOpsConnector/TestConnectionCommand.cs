namespace DevOpsConnector
{
    internal class TestConnectionCommand : TestConnectionCommandBase
    {
        public override void BuildProjectsUrl()
        {
            // The host defaults to dev.azure.com, and the organization is added as the first path
            // segment.
            Url = (StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/" + Settings.Dz("Organization") + "/_apis/projects?api-version=" + L();
        }
    }
}
