using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The provider-specific column types, by name.
    /// </summary>
    internal static class TypeDefinitionRegistry
    {
        private static readonly Dictionary<string, CustomTypeDefinition> types = new Dictionary<string, CustomTypeDefinition>(StringComparer.OrdinalIgnoreCase);

        public static void Register(CustomTypeDefinition definition)
        {
            // Registering a name again replaces the earlier definition; names match without case.
            lock (types) types[definition.Name] = definition;
        }

        public static CustomTypeDefinition Find(string name)
        {
            CustomTypeDefinition definition;
            // Null when no definition has that name.
            lock (types) return types.TryGetValue(name, out definition) ? definition : null;
        }
    }
}
