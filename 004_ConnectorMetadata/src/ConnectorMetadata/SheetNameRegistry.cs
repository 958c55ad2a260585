using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The sheets a formula may name, by position.</summary>
    internal sealed class SheetNameRegistry
    {
        private readonly List<string> names = new List<string>();

        public void Add(string name)
        {
            names.Add(name);
        }

        /// <summary>The position of the sheet, or -1.</summary>
        public int IndexOf(string name)
        {
            return names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
