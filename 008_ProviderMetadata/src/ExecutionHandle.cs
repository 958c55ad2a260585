using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// The items that one run of an operation carries (the connection under "connection", ...):
    /// BH reads an item, jN hands a handler its settings for the run.
    /// </summary>
    internal class ExecutionHandle
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<object, ConnectionSettings>> handlers = new List<KeyValuePair<object, ConnectionSettings>>();

        public object BH(string name)
        {
            object value;
            return items.TryGetValue(name, out value) ? value : null;
        }

        public void jN(object handler, ConnectionSettings settings)
        {
            handlers.Add(new KeyValuePair<object, ConnectionSettings>(handler, settings));
        }
    }
}
