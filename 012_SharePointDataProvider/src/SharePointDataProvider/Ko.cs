using System.Collections.Generic;

namespace SharePointDataProvider
{
    /// <summary>
    /// The state a statement keeps across its page requests (the row counter "rowspushed"), by name.
    /// </summary>
    internal class Ko
    {
        private readonly Dictionary<string, dm> values = new Dictionary<string, dm>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>The value under the name, or null.</summary>
        public dm rP(string name)
        {
            dm value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Keeps the value under the name.</summary>
        public void Wk(string name, dm value)
        {
            values[name] = value;
        }
    }
}
