using System.Collections.Generic;

namespace EvdeFen.Script
{
    /// <summary>
    /// One attr, input or output line of a script's info block, with every setting written on it
    /// (xs:type, key, readonly, required, desc, default, values, other:...).
    /// </summary>
    public class ScriptInfoField
    {
        private readonly Dictionary<string, string> settings;

        internal ScriptInfoField(ScriptNode node)
        {
            settings = node.Attributes;
            Name = node.Attr("name");
        }

        public string Name { get; private set; }

        /// <summary>
        /// The setting of that name, or null: Get("xs:type"), Get("other:filterable").
        /// </summary>
        public string Get(string setting)
        {
            string value;
            return settings.TryGetValue(setting, out value) ? value : null;
        }

        /// <summary>
        /// The names of every setting written on the line, as written.
        /// </summary>
        public IEnumerable<string> Names
        {
            get { return settings.Keys; }
        }

        public string Description
        {
            get { return Get("desc") ?? Get("description"); }
        }
    }
}
