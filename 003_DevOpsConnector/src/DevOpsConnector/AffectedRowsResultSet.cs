/*
 * Wraps a fixed affected-row count, set once at construction, as a result set whose
 * GetRowsAffected returns that count unchanged.
 */
namespace DevOpsConnector
{
    internal sealed class AffectedRowsResultSet : EvdeFen.Sql.ResultSetBase
    {
        public AffectedRowsResultSet(int rowsAffected)
        {
            affectedRows = rowsAffected;
        }

        public override int GetRowsAffected()
        {
            return affectedRows;
        }

        private int affectedRows = 0;
    }
}
