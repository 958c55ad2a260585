using System;
using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// Named settings in the order they were written. Tr sets a name (a name ending in "#" is a
    /// repeating key: each write adds one more value), CC sets one slot of a repeating name, BB
    /// reads the first value of a name (null when unset), or with no name lists the names. Names
    /// ignore case.
    /// </summary>
    internal class ConnectionSettings
    {
        private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public void Tr(string name, string value)
        {
            if (name.EndsWith("#"))
            {
                Slots(name.Substring(0, name.Length - 1)).Add(value);
                return;
            }
            List<string> slots = Slots(name);
            slots.Clear();
            slots.Add(value);
        }

        public void CC(string name, string value, int index)
        {
            List<string> slots = Slots(name);
            while (slots.Count <= index)
                slots.Add(null);
            slots[index] = value;
        }

        /// <summary>The names set, in the order they were first written.</summary>
        public string[] BB()
        {
            return new List<string>(values.Keys).ToArray();
        }

        public string BB(string name)
        {
            List<string> slots;
            if (!values.TryGetValue(name.TrimEnd('#'), out slots) || slots.Count == 0)
                return null;
            return slots[0];
        }

        private List<string> Slots(string name)
        {
            List<string> slots;
            if (!values.TryGetValue(name, out slots))
            {
                slots = new List<string>();
                values[name] = slots;
            }
            return slots;
        }
    }
}
