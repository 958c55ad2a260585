/*
 * Records a target table together with the parameters bound for it, and tells whether another
 * table names the same one.
 */
using EvdeFen.Sql;

namespace ProviderMetadata
{
    internal sealed class ParameterBinder
    {
        /// <summary>
        /// Entries are appended, so repeated calls accumulate parameters, and a null list adds
        /// none. The table is kept as its Clone, and 0 is returned every time.
        /// </summary>
        public int Bind(SqlTable table, CachedList<StatementParameter> values)
        {
            if (values != null)
            {
                for (int i = 0; i < values.I(); i++)
                {
                    this.parameters.Add(values.E(i));
                }
            }
            this.table = (SqlTable)table.Clone();
            return 0;
        }

        /// <summary>
        /// Bind must have set the table first. A null catalog or schema on the stored table matches
        /// any value. The parts that are set, and the name, compare case-insensitively.
        /// </summary>
        public bool IsSameTable(SqlTable value)
        {
            string catalog = this.table.GetCatalog();
            if (catalog != null && !StringCutter.EqualsIgnoreCase(catalog, value.GetCatalog()))
            {
                return false;
            }
            string schema = this.table.GetSchema();
            if (schema != null && !StringCutter.EqualsIgnoreCase(schema, value.GetSchema()))
            {
                return false;
            }
            return StringCutter.EqualsIgnoreCase(this.table.GetName(), value.GetName());
        }

        public CachedList<StatementParameter> GetParameters()
        {
            return this.parameters;
        }

        private SqlTable table;

        private CachedList<StatementParameter> parameters = new CachedList<StatementParameter>();
    }
}
