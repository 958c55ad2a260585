using DevOpsConnector;

namespace EvdeFen.Sql
{
    /// <summary>
    /// What a formula is evaluated against: the connection it runs on.
    /// </summary>
    public class FormulaEvaluationContext
    {
        private readonly IDataConnection connection;
        protected bool _acceptSourceDateTimeString;
        /// <summary>
        /// Stays null unless a subclass assigns it, so GetPreEvaluateValues can return null.
        /// </summary>
        protected CacheDictionary<string, object> _preEvaluateValues;

        /// <summary>
        /// Leaves the connection null, so a subclass built this way has to override GetConnection.
        /// </summary>
        protected FormulaEvaluationContext()
        {
        }

        public FormulaEvaluationContext(IDataConnection connection)
        {
            this.connection = connection;
        }

        public virtual IDataConnection GetConnection()
        {
            return connection;
        }

        /// <summary>
        /// The base context has no converter, comparer, metadata or function, so every lookup
        /// returns null and callers must handle that; subclasses supply real ones.
        /// </summary>
        public virtual IValueConverter GetConverter()
        {
            return null;
        }

        public virtual IValueConverter GetClientConverter()
        {
            return null;
        }

        public virtual IValueComparer GetComparer()
        {
            return null;
        }

        public virtual ColumnInfo GetMetadata(SqlColumn column)
        {
            return null;
        }

        public virtual IFunction GetFunction(SqlFormulaColumn column)
        {
            return null;
        }

        public virtual bool GetAcceptSourceDateTimeString()
        {
            return _acceptSourceDateTimeString;
        }

        public virtual CacheDictionary<string, object> GetPreEvaluateValues()
        {
            return _preEvaluateValues;
        }
    }
}
