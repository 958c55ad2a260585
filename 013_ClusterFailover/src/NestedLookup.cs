/*
 * Part of a lookup class that pairs a per-instance string-to-string map with a static, two-level
 * map shared by all instances.
 */
namespace Cluster.Failover
{
    using System.Runtime.CompilerServices;
    using System.Management;

    internal partial class NestedLookup
    {
        private static StringIndexMap<string, StringIndexMap<string, string>> sharedTable;
        private StringIndexMap<string, string> entries = new StringIndexMap<string, string>();

        /// <summary>
        /// Private, so only code inside this class can create instances.
        /// </summary>
        private NestedLookup()
        {
        }
    }
}
