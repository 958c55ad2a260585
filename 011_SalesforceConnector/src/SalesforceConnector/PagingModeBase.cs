namespace SalesforceConnector
{
    /// <summary>
    /// Picks how a query is paged (DbOptions.PagingMode): the mode given at construction unless a
    /// subclass decides per query (BulkApiPagingMode). w, S and d name the modes.
    /// </summary>
    internal class PagingModeBase
    {
        public static int w = 0;
        public static int S = 1;
        public static int d = 2;
        private readonly int mode;

        public PagingModeBase(int mode) { this.mode = mode; }

        public virtual int ResolvePagingStrategy(EvdeFen.Sql.IDataConnection c, EvdeFen.Sql.SQLQuery d) { return mode; }
    }
}
