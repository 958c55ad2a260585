using System;
using System.Collections.Generic;
using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// The state of one MySQL session: the client and server capability flags, the server
    /// version, the channel, the server variables, the collation table and the character set in
    /// use, the time zone and the current schema.
    /// </summary>
    internal class ProtocolSession
    {
        private int clientFlags;
        private int serverFlags;
        private string serverVersion;
        private PacketChannel channel;
        private bool allowUserVariables;
        private bool rewriteBatchedStatements = true;
        private readonly Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, string> collations = new Dictionary<int, string>();
        private readonly Dictionary<string, CharsetInfo> charsets = new Dictionary<string, CharsetInfo>(StringComparer.OrdinalIgnoreCase);
        private CharsetInfo charset = new CharsetInfo("utf8mb4");
        private string systemCharset;
        private string schema;
        private TimeZoneInfo timeZone = TimeZoneInfo.Local;

        public ProtocolSession()
        {
            // The collations a server may name in its handshake, before SHOW COLLATION has run.
            collations[8] = "latin1";
            collations[33] = "utf8";
            collations[45] = "utf8mb4";
            collations[46] = "utf8mb4";
            collations[63] = "binary";
            collations[83] = "utf8";
            collations[224] = "utf8mb4";
            collations[255] = "utf8mb4";
        }

        /// <summary>Sets the client capability flags.</summary>
        public void I(int flags) { clientFlags = flags; }

        /// <summary>The client capability flags.</summary>
        public int U() { return clientFlags; }

        /// <summary>Sets whether user variables (@name) may be used in statements.</summary>
        public void U(bool value) { allowUserVariables = value; }

        /// <summary>Sets the server capability flags.</summary>
        public void F(int flags) { serverFlags = flags; }

        /// <summary>The server capability flags.</summary>
        public int g() { return serverFlags; }

        /// <summary>Sets the server version text.</summary>
        public void t(string version) { serverVersion = version; }

        /// <summary>The server version text.</summary>
        public string W() { return serverVersion; }

        public PacketChannel E() { return channel; }

        public void V(PacketChannel value) { channel = value; }

        /// <summary>True when user variables (@name) may be used in statements.</summary>
        public bool J() { return allowUserVariables; }

        /// <summary>Sets whether batched statements are sent as one multi-row statement.</summary>
        public void m(bool value) { rewriteBatchedStatements = value; }

        /// <summary>True when batched statements are sent as one multi-row statement.</summary>
        public bool V() { return rewriteBatchedStatements; }

        /// <summary>The encoding of the character set in use.</summary>
        public Encoding m() { return charset.S(); }

        /// <summary>The encoding statement texts are sent in.</summary>
        public Encoding b() { return charset.S(); }

        /// <summary>The character set in use.</summary>
        public CharsetInfo R() { return charset; }

        /// <summary>Records a server variable.</summary>
        public void R(string name, string value) { variables[name] = value; }

        /// <summary>A server variable, or null.</summary>
        public string z(string name)
        {
            string value;
            return variables.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Records the character set of a collation id.</summary>
        public void J(int collationId, string charsetName) { collations[collationId] = charsetName; }

        /// <summary>The character set name of a collation id, or null.</summary>
        public string a(int collationId)
        {
            string name;
            return collations.TryGetValue(collationId, out name) ? name : null;
        }

        /// <summary>The character set of a collation id, or null when the id is unknown.</summary>
        public CharsetInfo D(int collationId)
        {
            string name = a(collationId);
            return name == null ? null : GetCharset(name);
        }

        /// <summary>Sets the character set in use by name.</summary>
        public void Y(string charsetName)
        {
            if (!StringUtil.BH(charsetName))
                charset = GetCharset(charsetName);
        }

        /// <summary>Sets the system character set (character_set_system).</summary>
        public void n(string charsetName) { systemCharset = charsetName; }

        /// <summary>Sets the current schema.</summary>
        public void c(string value) { schema = value; }

        public void BV(TimeZoneInfo value) { timeZone = value; }

        /// <summary>The time zone of the server's date and time values.</summary>
        public TimeZoneInfo h() { return timeZone; }

        /// <summary>Ends the session: the channel is dropped.</summary>
        public void z()
        {
            channel = null;
        }

        private CharsetInfo GetCharset(string name)
        {
            CharsetInfo info;
            if (!charsets.TryGetValue(name, out info))
            {
                info = new CharsetInfo(name);
                charsets[name] = info;
            }
            return info;
        }

        /// <summary>
        /// The time zone of the name: a zone id, an offset such as +02:00, or UTC; the machine's
        /// zone when the name is none of these.
        /// </summary>
        public static TimeZoneInfo V(string name, MySqlConnection connection)
        {
            if (StringUtil.BH(name))
                return TimeZoneInfo.Local;
            string text = name.Trim();
            if (StringUtil.EX(text, "UTC") || StringUtil.EX(text, "GMT"))
                return TimeZoneInfo.Utc;
            if (text.Length > 1 && (text[0] == '+' || text[0] == '-'))
            {
                TimeSpan offset;
                if (TimeSpan.TryParse(text.Substring(1), System.Globalization.CultureInfo.InvariantCulture, out offset))
                {
                    if (text[0] == '-')
                        offset = offset.Negate();
                    return TimeZoneInfo.CreateCustomTimeZone(text, offset, text, text);
                }
            }
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(text);
            }
            catch (Exception)
            {
                return TimeZoneInfo.Local;
            }
        }
    }
}
