/*
 * Serves as an abstract function resolver that stores the connection handed to it and leaves
 * lookup, resolution, registration and server-side checks to derived classes.
 */
namespace DevOpsConnector
{
    internal abstract class FunctionResolverBase : EvdeFen.Sql.IFunctionResolver, EvdeFen.Sql.ISupportConnection
    {
        public abstract EvdeFen.Sql.IFunction ResolveFunction(EvdeFen.Sql.SqlFormulaColumn formula);

        public abstract EvdeFen.Sql.IFunction Lookup(string name, int kind, string schema);

        public abstract void Register(EvdeFen.Sql.IFunction function);

        public abstract bool IsServerSideFunction(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.SqlFormulaColumn formula);

        public void SetConnection(EvdeFen.Sql.IDataConnection connection)
        {
            this.Connection = connection;
        }
        public EvdeFen.Sql.IDataConnection GetConnection()
        {
            return this.Connection;
        }
        /// <summary>
        /// Derived resolvers read this field directly; it stays null until SetConnection is called.
        /// </summary>
        protected internal EvdeFen.Sql.IDataConnection Connection;
    }
}
