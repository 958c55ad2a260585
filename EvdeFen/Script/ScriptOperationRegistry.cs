using System;
using System.Collections.Generic;

namespace EvdeFen.Script
{
    /// <summary>
    /// The operations a part registers, by name in any letter case. A script names an operation as
    /// module plus name ("restadoTestConnection"); the parts register it as
    /// "MELMETRO.RESTADOOPS.TESTCONNECTION". Resolve tries the name as written, then that form.
    /// </summary>
    public class ScriptOperationRegistry
    {
        private readonly Dictionary<string, Func<object>> factories = new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase);

        public void Register(string name, Type operationType)
        {
            factories[name] = () => Activator.CreateInstance(operationType, true);
        }

        public void Register(string name, Func<object> factory)
        {
            factories[name] = factory;
        }

        /// <summary>
        /// A new instance of the operation, or null when nothing is registered under the name.
        /// </summary>
        public object Resolve(string name)
        {
            Func<object> factory;
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (factories.TryGetValue(name, out factory) || factories.TryGetValue(QualifiedName(name), out factory))
            {
                return factory();
            }
            return null;
        }

        /// <summary>
        /// "restadoTestConnection" gives "MELMETRO.RESTADOOPS.TESTCONNECTION": the lower-case run
        /// before the first capital is the module.
        /// </summary>
        public static string QualifiedName(string name)
        {
            int split = 0;
            while (split < name.Length && !char.IsUpper(name[split]))
            {
                split++;
            }
            if (split == 0 || split == name.Length)
            {
                return name.ToUpperInvariant();
            }
            return "MELMETRO." + name.Substring(0, split).ToUpperInvariant() + "OPS." + name.Substring(split).ToUpperInvariant();
        }
    }
}
