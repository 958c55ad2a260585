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

        public object GetConfigAsObject(DbOptions option)
        {
            return GetConfig(option);
        }

        /// <summary>
        /// The value as text; a list is joined with commas. The default when unset.
        /// </summary>
        public string GetConfigAsString(DbOptions option, string defaultValue = null)
        {
            object value = GetConfig(option);
            if (value == null)
            {
                return defaultValue;
            }
            object[] list = value as object[];
            return list != null ? string.Join(",", System.Array.ConvertAll(list, v => System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))) : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// True for true, a non-zero number, or the text true/yes/*; the default when unset.
        /// </summary>
        public bool GetConfigAsBoolean(DbOptions option, bool defaultValue = false)
        {
            object value = GetConfig(option);
            if (value == null)
            {
                return defaultValue;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            return new SqlValue(SqlValueType.STRING, GetConfigAsString(option)).GetValueAsBool() || GetConfigAsString(option) == "*";
        }

        /// <summary>
        /// The value as a number; -1 when unset or not a number.
        /// </summary>
        public int GetConfigAsInteger(DbOptions option)
        {
            int number;
            return int.TryParse(GetConfigAsString(option), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : -1;
        }

        /// <summary>
        /// The values as text: a list item by item, a single text split at commas.
        /// </summary>
        public string[] GetConfigAsStringArray(DbOptions option, string[] defaultValue = null)
        {
            object value = GetConfig(option);
            if (value == null)
            {
                return defaultValue;
            }
            object[] list = value as object[];
            if (list != null)
            {
                return System.Array.ConvertAll(list, v => System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
            }
            string[] strings = value as string[];
            return strings ?? System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture).Split(',');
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
