namespace EvdeFen.Sql
{
    /// <summary>
    /// Oracle's SQL: double-quoted, upper-case names and no LIMIT/OFFSET clause.
    /// </summary>
    public class OracleDialect : Dialect
    {
        public OracleDialect()
        {
            SetRebuildOptions(RebuildOptions.Oracle.Clone());
        }
    }
}
