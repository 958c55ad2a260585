// Namespaces the part's files import and that hold none of the types this part uses by name
// (the part's own copies of those engine types are in namespace SalesforceConnector).
namespace EvdeFen.Core { }
namespace EvdeFen.Database { }
namespace EvdeFen.Security { }
namespace EvdeFen.JSON { }
