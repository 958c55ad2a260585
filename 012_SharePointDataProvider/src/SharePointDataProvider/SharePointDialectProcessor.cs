using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The SQL dialect the provider registers with the parser: the engine's default reading and
    /// writing of statements.
    /// </summary>
    internal class SharePointDialectProcessor : Dialect
    {
    }
}
