namespace EvdeFen.Sql
{
    /// <summary>
    /// MySQL's SQL: back-quoted names and LIMIT/OFFSET.
    /// </summary>
    public class MySQLDialect : Dialect
    {
        public MySQLDialect()
        {
            SetRebuildOptions(RebuildOptions.MySQL.Clone());
        }
    }
}
