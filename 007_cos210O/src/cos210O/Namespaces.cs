// Namespaces the files import whose types this part does not use: declared so the using
// directives resolve.
namespace EvdeFen.Api { }
namespace EvdeFen.Api.Internal { }
namespace System.Data.CData.MicrosoftProject.ExtensionMethods { }
namespace System.Data.CData.MicrosoftProject.Schema { }
