using System.Collections.Generic;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// Reads a qualified name (catalog.schema.name, catalog.name or name) from a tokenizer, up to
    /// an opening parenthesis, a semicolon or the end.
    /// </summary>
    internal static class SqlParameterParser
    {
        /// <summary>
        /// The parts as { catalog, schema, name }; a two-part name gives catalog and name, a
        /// one-part name only the name. Missing parts are null.
        /// </summary>
        internal static string[] D(SqlTokenizer tokenizer)
        {
            List<string> parts = new List<string>();
            while (!tokenizer.EOF())
            {
                SqlToken token = tokenizer.NextToken();
                if (token.IsEmpty() || token.Equals("(") || token.Equals(";"))
                    break;
                if (token.Equals("."))
                    continue;
                parts.Add(token.Value);
            }
            string[] result = new string[3];
            if (parts.Count >= 3)
            {
                result[0] = parts[parts.Count - 3];
                result[1] = parts[parts.Count - 2];
            }
            else if (parts.Count == 2)
            {
                result[0] = parts[0];
            }
            result[2] = parts.Count > 0 ? parts[parts.Count - 1] : null;
            return result;
        }
    }
}
