// Namespaces that the part's files import and take no type from.
namespace EvdeFen.Core
{
}

namespace EvdeFen.Sql.Json
{
}
