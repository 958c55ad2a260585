/*
 * Tests the connection against the url setting, used unchanged.
 */
namespace DevOpsConnector
{
    internal class AnalyticsTestConnectionCommand : TestConnectionCommandBase
    {
        public override void ResolveBaseUrl()
        {
            Url = Settings.Dz("url");
        }
    }
}
