using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A set of DbOptions values a provider configures for a schema: one value, or a list
    /// when several are given.
    /// </summary>
    public class DbOptionBuilder
    {
        private readonly Dictionary<DbOptions, object> values = new Dictionary<DbOptions, object>();

        public DbOptionBuilder Config(DbOptions option, params object[] value)
        {
            values[option] = value != null && value.Length == 1 ? value[0] : value;
            return this;
        }

        public object GetConfig(DbOptions option)
        {
            object value;
            return values.TryGetValue(option, out value) ? value : null;
        }

        public bool HasConfig(DbOptions option)
        {
            return values.ContainsKey(option);
        }

        public ICollection<DbOptions> GetOptions()
        {
            return values.Keys;
        }
    }
}
