using EvdeFen.Sql;
namespace SharePointDataProvider {
    class RestDeleteHandler : RestDeleteHandlerBase, IOperation {
        public void Execute(RequestContext f) {
            d(f);
            AuthSettingsProvider.ConfigureConnection(ddt, f, ddm);
            // Requests go to the site's _api endpoint.
            ddm.HU("url", ddn + "_api");
            l(f);
        }
    }
}
