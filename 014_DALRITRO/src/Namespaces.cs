// Namespaces that the files import with a using directive but from which they use no type.
namespace DALRITRO.Common.Classes { }
namespace DALRITRO.Common.ErrorReporting { }
namespace DALRITRO.Entities.Interfaces { }
namespace DALRITRO.Util.Json { }
namespace DALRITRO.API.ComInterop.Models { }
namespace Scribe.OblaDor.Roadmaps.DTO { }
