using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// A cache database as the cache writer (CacheLogger) sees it: its data access, what it
    /// allows, and its table operations.
    /// </summary>
    public interface IConnectionSource : IDataAccess
    {
        SchemaOptions GetStatementFilter();
        bool HasCapability(int capability);
        bool HasDmlCapability(int capability);
        string GetUserConnectionId();
        ProviderTypeInfo GetDialect();
        void DropTable(SqlTable table, bool ifExists);
        SqlTable CreateTempTableFrom(SqlTable source, SqlTable target, bool temporary, QueryContext context);
        void MergeTables(SqlTable source, SqlTable target);
        void LogWithLogger(int level, string prefix, string message, string[] args);
    }
}
