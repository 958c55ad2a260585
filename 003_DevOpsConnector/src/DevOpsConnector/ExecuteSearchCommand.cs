/*
 * Runs analytics searches: it sets dcs to 4.0, configures dcr and dcn from the request, and then
 * passes the request to ProcessQuery.
 */
namespace DevOpsConnector
{
    internal class ExecuteSearchCommand : ODataQueryProcessor, IOperation
    {
        public void ExecuteQuery4(IRequestContext context)
        {
            ((RequestHandlerBase)this).L(context);
            dcs = "4.0";
            ConnectionConfigurator configurator = new ConnectionConfigurator();
            configurator.Initialize(context, dcr, dcn);
            ProcessQuery(context);
        }
    }
}
