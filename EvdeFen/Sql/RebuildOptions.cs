using System;
using System.Text.RegularExpressions;

namespace EvdeFen.Sql
{
    /// <summary>
    /// How a tree is written back for one kind of database: identifier quoting, the parameter
    /// marker, identifier case, and whether row limits are written as TOP or LIMIT/OFFSET.
    /// </summary>
    public class RebuildOptions
    {
        public static readonly RebuildOptions SQL = new RebuildOptions("[{0}]", "?", false, true, false, false, false);
        public static readonly RebuildOptions MySQL = new RebuildOptions("`{0}`", "?", false, false, true, true, false);
        public static readonly RebuildOptions PostgreSQL = new RebuildOptions("\"{0}\"", "?", false, false, true, true, true);
        public static readonly RebuildOptions SQLite = new RebuildOptions("\"{0}\"", "?", false, false, true, true, false);
        public static readonly RebuildOptions Oracle = new RebuildOptions("\"{0}\"", "?", true, false, false, false, false);
        public static readonly RebuildOptions DB2 = new RebuildOptions("\"{0}\"", "?", true, false, false, false, false);

        private static readonly Regex PLAIN = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        private string identifierFormat;
        private readonly string parameterMarker;
        private bool storesUpperCaseIdentifiers;
        private readonly bool useTop;
        private bool useLimit;
        private bool useOffset;
        private bool storesLowercaseIdentifiers;

        public RebuildOptions(string identifierFormat, string parameterMarker, bool storesUpperCaseIdentifiers, bool useTop, bool useLimit, bool useOffset, bool storesLowercaseIdentifiers)
        {
            this.identifierFormat = identifierFormat;
            this.parameterMarker = parameterMarker;
            this.storesUpperCaseIdentifiers = storesUpperCaseIdentifiers;
            this.useTop = useTop;
            this.useLimit = useLimit;
            this.useOffset = useOffset;
            this.storesLowercaseIdentifiers = storesLowercaseIdentifiers;
        }

        private string paraNamePattern;

        public RebuildOptions Clone()
        {
            RebuildOptions copy = (RebuildOptions)MemberwiseClone();
            return copy;
        }

        /// <summary>
        /// How the builder writes parameters: "?" for all, a pattern with {0} for the bare name,
        /// or null to keep them as written.
        /// </summary>
        /// <summary>
        /// The pattern names are quoted with, {0} standing for the name ("`{0}`").
        /// </summary>
        public void SetIdentifierQuotePattern(string pattern)
        {
            identifierFormat = pattern;
        }

        public void SetParaNamePattern(string pattern)
        {
            paraNamePattern = pattern;
        }

        public string GetParaNamePattern()
        {
            return paraNamePattern;
        }

        public string GetParameterMarker()
        {
            return parameterMarker;
        }

        public bool GetStoresUpperCaseIdentifiers()
        {
            return storesUpperCaseIdentifiers;
        }

        public void SetStoresUpperCaseIdentifiers(bool value)
        {
            storesUpperCaseIdentifiers = value;
        }

        public bool GetStoresLowercaseIdentifiers()
        {
            return storesLowercaseIdentifiers;
        }

        public void SetStoresLowercaseIdentifiers(bool value)
        {
            storesLowercaseIdentifiers = value;
        }

        public bool GetUseTop()
        {
            return useTop;
        }

        public bool GetUseLimit()
        {
            return useLimit;
        }

        public void SetUseLimit(bool value)
        {
            useLimit = value;
        }

        public bool GetUseOffset()
        {
            return useOffset;
        }

        public void SetUseOffset(bool value)
        {
            useOffset = value;
        }

        /// <summary>
        /// The name in this database's quotes, the closing quote doubled inside it.
        /// </summary>
        public string QuoteIdentifier(string name)
        {
            string close = identifierFormat.Substring(identifierFormat.IndexOf("{0}", StringComparison.Ordinal) + 3);
            string escaped = close.Length == 0 ? name : name.Replace(close, close + close);
            return string.Format(identifierFormat, escaped);
        }

        /// <summary>
        /// Quotes each dot-separated part of the name: schema.table gives [schema].[table].
        /// </summary>
        public string QuoteIdentifierWithDot(string name)
        {
            if (name == null)
            {
                return null;
            }
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Length == 0 ? parts[i] : QuoteIdentifier(parts[i]);
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// The name as written when it is a plain identifier and no keyword, else quoted.
        /// </summary>
        public string QuoteIfNeeded(string name)
        {
            return PLAIN.IsMatch(name) && !ReservedNames.IsReserved(name) ? name : QuoteIdentifier(name);
        }
    }
}
