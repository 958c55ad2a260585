using System;
using System.Collections.Generic;

namespace EvdeFen.Script
{
    /// <summary>
    /// One element of a parsed script: its name ("rsb:set", "attr"), its attributes and its child
    /// elements.
    /// </summary>
    internal class ScriptNode
    {
        public ScriptNode(string name)
        {
            Name = name;
            int colon = name.IndexOf(':');
            LocalName = colon < 0 ? name : name.Substring(colon + 1);
            Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Children = new List<ScriptNode>();
        }

        public string Name { get; private set; }

        /// <summary>
        /// The name without its prefix: "set" for both "rsb:set" and "api:set".
        /// </summary>
        public string LocalName { get; private set; }

        public Dictionary<string, string> Attributes { get; private set; }

        public List<ScriptNode> Children { get; private set; }

        /// <summary>
        /// The text written inside the element, between its child elements (entities decoded,
        /// CDATA sections as written); empty when there is none.
        /// </summary>
        public string Text { get; set; } = "";

        /// <summary>
        /// The value of the first of the given attributes that is present, or null.
        /// </summary>
        public string Attr(params string[] names)
        {
            string value;
            foreach (string name in names)
            {
                if (Attributes.TryGetValue(name, out value))
                {
                    return value;
                }
            }
            return null;
        }
    }
}
