using System.Collections.Generic;

namespace SharePointDataProvider
{
    /// <summary>
    /// The state a statement keeps across its page requests (the row counter "rowspushed"), by name.
    /// </summary>
    internal class StatementStateStore
    {
        private readonly Dictionary<string, RowCounterBase> values = new Dictionary<string, RowCounterBase>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>The value under the name, or null.</summary>
        public RowCounterBase Get(string name)
        {
            RowCounterBase value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Keeps the value under the name.</summary>
        public void Set(string name, RowCounterBase value)
        {
            values[name] = value;
        }
    }
}
