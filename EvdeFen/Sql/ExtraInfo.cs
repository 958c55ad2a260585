using System;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// The name/value pairs the metadata records carry as a flat list (name, value, name,
    /// value...). Names compare without case.
    /// </summary>
    internal static class ExtraInfo
    {
        /// <summary>
        /// Returns null when the list is null or the name is absent.
        /// </summary>
        public static string Get(IList<string> extras, string name)
        {
            if (extras == null)
            {
                return null;
            }
            // Names sit at even indexes. A trailing name without a value is ignored, and the first
            // of duplicate names wins.
            for (int i = 0; i + 1 < extras.Count; i += 2)
            {
                if (string.Equals(extras[i], name, StringComparison.OrdinalIgnoreCase))
                {
                    return extras[i + 1];
                }
            }
            return null;
        }

        public static string[] Names(IList<string> extras)
        {
            List<string> names = new List<string>();
            if (extras != null)
            {
                // Lists the names in order, duplicates included; an unpaired last entry is
                // skipped.
                for (int i = 0; i + 1 < extras.Count; i += 2)
                {
                    names.Add(extras[i]);
                }
            }
            return names.ToArray();
        }

        public static IList<string> Copy(IList<string> extras)
        {
            // A shallow copy into a new list; null stays null.
            return extras == null ? null : new List<string>(extras);
        }
    }
}
