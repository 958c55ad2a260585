namespace EvdeFen.Cache
{
    /// <summary>
    /// The options of one cache write. Transfer actions (m): 1 prepare the table again from the
    /// source columns, 2 write rows, 4 deleted rows. Schema options (y, k): 1 drop the existing
    /// table, 2 add columns, 32 alter column types. Write flags (O): 1 empty the table first.
    /// Q is the write mode asked for (0: the writer's own), j forces the incremental (merge)
    /// write, G allows bulk writes, I matches column names case-sensitively, U is the backup
    /// mode (0: none). KeyColumnMode 1 makes a column a key only when KeyColumnNames names it;
    /// KeyColumnGroup is the caller's own group of key columns, when it names them;
    /// TempTableKeyMode 1 makes a table copy (backup) without keys.
    /// </summary>
    public class QueryContext
    {
        public int Q;
        public int y;
        public bool j;
        public bool G;
        public bool I;
        public int U;
        public int TransferActions = 2;
        public int WriteFlags;
        public int KeyColumnMode;
        public string[] KeyColumnNames;
        public object KeyColumnGroup;
        public int TempTableKeyMode;

        /// <summary>A copy, so a write can change its options without changing the caller's.</summary>
        public QueryContext h()
        {
            return (QueryContext)MemberwiseClone();
        }

        public bool m(int action)
        {
            return (TransferActions & action) != 0;
        }

        public bool k(int option)
        {
            return (y & option) != 0;
        }

        public bool O(int flag)
        {
            return (WriteFlags & flag) != 0;
        }
    }
}
