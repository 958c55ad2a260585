/*
 * Hands the request to the inherited M, along with auth settings built from the "AdminAuthURL"
 * key.
 */
namespace SharePointDataProvider {
    class AdminAuthHandler : AdminHandlerBase, IOperation {
        public void Execute(RequestContext a) {
            M(a, new AuthSettingsProvider("AdminAuthURL"));
        }
    }
}
