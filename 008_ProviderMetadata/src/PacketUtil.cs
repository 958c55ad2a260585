using System;
using System.Security.Cryptography;
using System.Text;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// Builds and reads the packets of a MySQL session: the handshake and its response, the SSL
    /// request, the password scrambles of the authentication plugins, commands, packet status and
    /// column counts, EOF packets, identifier quoting and type names.
    /// </summary>
    internal static class PacketUtil
    {
        /// <summary>
        /// True when the connection reports a database as a schema (DatabaseIsSchema); else a
        /// database is a catalog.
        /// </summary>
        internal static bool P(IDataConnection connection)
        {
            // A null connection yields false without reading the property. Otherwise false is the
            // default handed to the parse.
            return connection != null && StringUtil.ParseBoolean(connection.GetConnectionProperty("DatabaseIsSchema"), false);
        }

        /// <summary>Reads the server's initial handshake (protocol 10).</summary>
        internal static void P(byte[] packet, int length, ServerHandshake handshake)
        {
            Asn1Reader reader = new Asn1Reader(packet);
            // Skip the 4-byte packet header, so the protocol version is read from the first
            // payload byte.
            reader.si(4);
            int protocol = reader.sy();
            if (protocol != 10)
                throw new DataAccessException("Handshake", "The server protocol version " + protocol + " is not supported.");
            handshake.version = Encoding.ASCII.GetString(reader.ReadNullTerminated());
            handshake.connectionId = (int)reader.ReadFixed(4);
            // These are the first 8 challenge bytes. The byte after them is filler and is skipped.
            byte[] part1 = reader.sN(8);
            reader.sy();
            int capabilities = (int)reader.ReadFixed(2);
            int authDataLength = 0;
            // The extended part (charset, status, upper capabilities, auth data length, 10
            // reserved bytes) is read only when bytes remain. A short handshake leaves charset and
            // status as they were.
            if (reader.vG() > 0)
            {
                handshake.charsetIndex = reader.sy();
                handshake.status = (int)reader.ReadFixed(2);
                capabilities |= (int)reader.ReadFixed(2) << 16;
                authDataLength = reader.sy();
                reader.sN(10);
            }
            handshake.capabilities = capabilities;
            byte[] challenge = part1;
            if ((capabilities & 32768) != 0)
            {
                // The second challenge part is at least 13 bytes, capped by what remains so a
                // short packet is not overread. For example, an auth data length of 21 gives
                // max(13, 13) = 13 bytes. Its trailing zero is dropped, so the challenge is 20
                // bytes.
                int part2Length = Math.Max(13, authDataLength - 8);
                byte[] part2 = reader.sN(Math.Min(part2Length, reader.vG()));
                int used = part2.Length > 0 && part2[part2.Length - 1] == 0 ? part2.Length - 1 : part2.Length;
                challenge = new byte[8 + used];
                Buffer.BlockCopy(part1, 0, challenge, 0, 8);
                Buffer.BlockCopy(part2, 0, challenge, 8, used);
            }
            handshake.challenge = challenge;
            // The plugin name is read only when its capability bit is set and bytes remain.
            // Otherwise PacketHelpers.b is assumed.
            handshake.authPlugin = (capabilities & 524288) != 0 && reader.vG() > 0 ? Encoding.ASCII.GetString(reader.ReadNullTerminated()) : PacketHelpers.b;
        }

        /// <summary>Writes the SSL request that comes before the switch to TLS.</summary>
        internal static void S(int clientFlags, int maxPacketSize, PacketWriter writer)
        {
            writer.k(clientFlags, 4);
            writer.k(maxPacketSize, 4);
            // A collation byte, then 23 zero filler bytes: the same layout as the start of the
            // handshake response.
            writer.x(255);
            writer.c(new byte[23]);
        }

        /// <summary>Writes the handshake response (protocol 41).</summary>
        internal static void S(string authPlugin, byte[] challenge, int challengeLength, int serverFlags, int clientFlags, int maxPacketSize, string user, string password, string database, int collation, CharsetInfo charset, PacketWriter writer)
        {
            Encoding encoding = charset == null ? ProtocolDefaults.DefaultEncoding : charset.S();
            // A server that reported no capabilities gets the client flags unmasked. Otherwise
            // only flags both sides share are sent, and the tests below use this combined value.
            int flags = serverFlags == 0 ? clientFlags : clientFlags & serverFlags;
            writer.k(flags, 4);
            writer.k(maxPacketSize, 4);
            writer.x(collation);
            writer.c(new byte[23]);
            writer.c(encoding.GetBytes(user ?? ""));
            writer.x(0);
            // Only the first challengeLength bytes are scrambled.
            byte[] seed = new byte[challengeLength];
            Buffer.BlockCopy(challenge, 0, seed, 0, challengeLength);
            byte[] authData = AuthData(authPlugin, seed, password);
            // With this bit the auth data gets a one-byte length prefix. Without it, a trailing
            // zero byte ends the data.
            if ((flags & 32768) != 0)
            {
                writer.x(authData.Length);
                writer.c(authData);
            }
            else
            {
                writer.c(authData);
                writer.x(0);
            }
            if ((flags & 8) != 0)
            {
                writer.c(encoding.GetBytes(database ?? ""));
                writer.x(0);
            }
            if ((flags & 524288) != 0)
            {
                writer.c(Encoding.ASCII.GetBytes(authPlugin ?? PacketHelpers.b));
                writer.x(0);
            }
        }

        private static byte[] AuthData(string authPlugin, byte[] seed, string password)
        {
            // The old-password scramble uses only the first 8 seed bytes. The native scramble also
            // serves when StringUtil.BH holds for the plugin name. Any other plugin gets empty
            // auth data.
            if (StringUtil.EX(authPlugin, PacketHelpers.o))
                return g(seed, password);
            if (StringUtil.EX(authPlugin, PacketHelpers.G))
                return q(seed.Length > 8 ? Prefix(seed, 8) : seed, password);
            if (StringUtil.EX(authPlugin, PacketHelpers.b) || StringUtil.BH(authPlugin))
                return Y(seed, password);
            return new byte[0];
        }

        private static byte[] Prefix(byte[] data, int length)
        {
            byte[] result = new byte[length];
            Buffer.BlockCopy(data, 0, result, 0, length);
            return result;
        }

        /// <summary>
        /// The mysql_native_password scramble: SHA1(password) XOR SHA1(seed + SHA1(SHA1(password))).
        /// </summary>
        internal static byte[] Y(byte[] seed, string password)
        {
            // When StringUtil.BH holds for the password, empty auth data is returned instead of a
            // scramble.
            if (StringUtil.BH(password))
                return new byte[0];
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash1 = sha.ComputeHash(Encoding.UTF8.GetBytes(password));
                byte[] hash2 = sha.ComputeHash(hash1);
                // The seed comes first here. The caching_sha2 scramble below puts the hash first.
                byte[] salted = new byte[seed.Length + hash2.Length];
                Buffer.BlockCopy(seed, 0, salted, 0, seed.Length);
                Buffer.BlockCopy(hash2, 0, salted, seed.Length, hash2.Length);
                byte[] hash3 = sha.ComputeHash(salted);
                return Xor(hash1, hash3);
            }
        }

        /// <summary>
        /// The caching_sha2_password scramble: SHA256(password) XOR SHA256(SHA256(SHA256(password)) + seed).
        /// </summary>
        internal static byte[] g(byte[] seed, string password)
        {
            if (StringUtil.BH(password))
                return new byte[0];
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash1 = sha.ComputeHash(Encoding.UTF8.GetBytes(password));
                byte[] hash2 = sha.ComputeHash(hash1);
                byte[] salted = new byte[hash2.Length + seed.Length];
                Buffer.BlockCopy(hash2, 0, salted, 0, hash2.Length);
                Buffer.BlockCopy(seed, 0, salted, hash2.Length, seed.Length);
                byte[] hash3 = sha.ComputeHash(salted);
                return Xor(hash1, hash3);
            }
        }

        /// <summary>The mysql_old_password (pre-4.1) scramble of an 8-byte seed.</summary>
        internal static byte[] q(byte[] seed, string password)
        {
            if (StringUtil.BH(password))
                return new byte[0];
            uint[] hashPassword = OldHash(Encoding.UTF8.GetBytes(password));
            uint[] hashSeed = OldHash(seed);
            const uint max = 0x3FFFFFFF;
            // Both seeds stay below max. Each output byte is floor(seed1 / max * 31) + 64, so it
            // lies in 64..94.
            uint seed1 = (hashPassword[0] ^ hashSeed[0]) % max;
            uint seed2 = (hashPassword[1] ^ hashSeed[1]) % max;
            byte[] result = new byte[seed.Length];
            for (int i = 0; i < seed.Length; i++)
            {
                seed1 = (seed1 * 3 + seed2) % max;
                seed2 = (seed1 + seed2 + 33) % max;
                result[i] = (byte)(Math.Floor((double)seed1 / max * 31) + 64);
            }
            // One more step yields a value in 0..30, which is XORed into every byte. The result
            // keeps the seed's length.
            seed1 = (seed1 * 3 + seed2) % max;
            byte extra = (byte)Math.Floor((double)seed1 / max * 31);
            for (int i = 0; i < result.Length; i++)
                result[i] ^= extra;
            return result;
        }

        private static uint[] OldHash(byte[] data)
        {
            uint nr = 1345345333, add = 7, nr2 = 0x12345671;
            foreach (byte c in data)
            {
                // Spaces and tabs do not affect the hash.
                if (c == ' ' || c == '\t')
                    continue;
                uint tmp = c;
                nr ^= (((nr & 63) + add) * tmp) + (nr << 8);
                nr2 += (nr2 << 8) ^ nr;
                add += tmp;
            }
            return new uint[] { nr & 0x7FFFFFFF, nr2 & 0x7FFFFFFF };
        }

        /// <summary>
        /// The password (with its terminating zero) XOR the seed, encrypted with the server's RSA
        /// public key (PEM) under OAEP padding, as sha256_password and caching_sha2_password send it
        /// without TLS.
        /// </summary>
        internal static byte[] I(byte[] password, byte[] seed, byte[] publicKeyPem)
        {
            // The extra byte stays zero, so the terminator is XORed with the seed too, and the
            // seed repeats for longer passwords. For example, a 5-byte password with a 20-byte
            // seed gives 6 bytes, the last equal to seed[5].
            byte[] data = new byte[password.Length + 1];
            Buffer.BlockCopy(password, 0, data, 0, password.Length);
            for (int i = 0; i < data.Length; i++)
                data[i] ^= seed[i % seed.Length];
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(ReadPublicKey(Encoding.ASCII.GetString(publicKeyPem)));
                return rsa.Encrypt(data, true);
            }
        }

        private static RSAParameters ReadPublicKey(string pem)
        {
            // Start just past the dashes that close the BEGIN line, whatever label it carries.
            int start = pem.IndexOf("-----", pem.IndexOf("-----BEGIN") + 10) + 5;
            int end = pem.IndexOf("-----END");
            byte[] der = Convert.FromBase64String(pem.Substring(start, end - start).Replace("\r", "").Replace("\n", "").Trim());
            int position = 0;
            // An "RSA PUBLIC KEY" block is read as a bare PKCS#1 RSAPublicKey. Any other is read
            // as SubjectPublicKeyInfo: skip the algorithm sequence by its length, then the BIT
            // STRING tag and its unused-bits byte, then enter the inner sequence.
            bool pkcs1 = pem.Contains("BEGIN RSA PUBLIC KEY");
            ReadTag(der, ref position, 0x30);
            if (!pkcs1)
            {
                int algorithmLength = ReadTag(der, ref position, 0x30);
                position += algorithmLength;
                ReadTag(der, ref position, 0x03);
                position++;
                ReadTag(der, ref position, 0x30);
            }
            RSAParameters parameters = new RSAParameters();
            parameters.Modulus = ReadInteger(der, ref position);
            parameters.Exponent = ReadInteger(der, ref position);
            return parameters;
        }

        private static int ReadTag(byte[] der, ref int position, int tag)
        {
            if (der[position++] != tag)
                throw new DataAccessException("Handshake", "The server public key is not valid.");
            // A DER length below 0x80 is the length itself. Otherwise its low 7 bits count the
            // length bytes that follow; for example, 82 01 0F gives 271.
            int length = der[position++];
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                    length = (length << 8) | der[position++];
            }
            return length;
        }

        private static byte[] ReadInteger(byte[] der, ref int position)
        {
            int length = ReadTag(der, ref position, 0x02);
            int skip = 0;
            // Leading zero bytes are dropped, keeping at least one byte. A 257-byte modulus
            // starting with 00 yields 256 bytes.
            while (skip < length - 1 && der[position + skip] == 0)
                skip++;
            byte[] value = new byte[length - skip];
            Buffer.BlockCopy(der, position + skip, value, 0, value.Length);
            position += length;
            return value;
        }

        private static byte[] Xor(byte[] a, byte[] b)
        {
            byte[] result = new byte[a.Length];
            for (int i = 0; i < a.Length; i++)
                result[i] = (byte)(a[i] ^ b[i % b.Length]);
            return result;
        }

        /// <summary>Writes the quit command (COM_QUIT).</summary>
        internal static void c(PacketWriter writer)
        {
            writer.x(1);
        }

        /// <summary>Writes a query command (COM_QUERY) with the statement text.</summary>
        internal static void m(string sql, CharsetInfo charset, PacketWriter writer)
        {
            writer.x(3);
            writer.c((charset == null ? ProtocolDefaults.DefaultEncoding : charset.S()).GetBytes(sql ?? ""));
        }

        /// <summary>
        /// The status of a reply packet: its first payload byte (0 OK, 251 LOCAL INFILE, 254 EOF,
        /// 255 ERR); -2 for a row whose first value is an 8-byte length, -1 for an empty packet.
        /// </summary>
        internal static int m(byte[] packet, int length)
        {
            if (packet == null || length < 5)
                return -1;
            int first = packet[4];
            // An EOF payload is under 9 bytes. A 254 at the start of a longer payload therefore
            // marks an 8-byte length prefix instead.
            if (first == 254 && length - 4 >= 9)
                return -2;
            return first;
        }

        /// <summary>
        /// The first reply to a query: 0 for OK, 255 for ERR, 251 for LOCAL INFILE, else the
        /// count of result columns.
        /// </summary>
        internal static int I(byte[] packet, int length)
        {
            if (packet == null || packet.Length < 5)
                return -1;
            int first = packet[4];
            if (first == 0 || first == 255 || first == 251)
                return first;
            Asn1Reader reader = new Asn1Reader(packet);
            reader.si(4);
            return (int)reader.ReadLength();
        }

        /// <summary>Reads the warning count and status flags of an EOF packet.</summary>
        internal static void c(byte[] packet, int length, PacketFlags flags)
        {
            if (packet == null || packet.Length < 9)
                return;
            // These are little-endian 16-bit values after the 254 marker. A packet shorter than 9
            // bytes leaves flags unchanged.
            flags.warnings = packet[5] | (packet[6] << 8);
            flags.status = packet[7] | (packet[8] << 8);
        }

        /// <summary>Puts the identifier in backquotes unless it is quoted already.</summary>
        internal static void a(ParameterBuilder identifier)
        {
            string text = identifier.m();
            // Text already starting with a backquote is taken as quoted. Otherwise inner
            // backquotes are doubled.
            if (text.StartsWith("`"))
                return;
            identifier.c("`" + text.Replace("`", "``") + "`");
        }

        /// <summary>The MySQL type code of a type name.</summary>
        internal static int S(string typeName, bool unsigned)
        {
            // Parameters and trailing words are cut off, so "INT(11) UNSIGNED" becomes "int" and
            // maps to 3.
            string name = (typeName ?? "").Trim().ToLowerInvariant();
            int paren = name.IndexOf('(');
            if (paren >= 0)
                name = name.Substring(0, paren).Trim();
            int space = name.IndexOf(' ');
            if (space >= 0)
                name = name.Substring(0, space);
            switch (name)
            {
                case "decimal":
                case "numeric": return 246;
                case "tinyint":
                case "bool":
                case "boolean": return 1;
                case "smallint": return 2;
                case "int":
                case "integer": return 3;
                case "float": return 4;
                case "double":
                case "real": return 5;
                case "timestamp": return 7;
                case "bigint": return 8;
                case "mediumint": return 9;
                case "date": return 10;
                case "time": return 11;
                case "datetime": return 12;
                case "year": return 13;
                case "bit": return 16;
                case "json": return 245;
                case "enum": return 247;
                case "set": return 248;
                case "tinyblob":
                case "tinytext": return 249;
                case "mediumblob":
                case "mediumtext": return 250;
                case "longblob":
                case "longtext": return 251;
                case "blob":
                case "text": return 252;
                case "varchar":
                case "varbinary": return 253;
                case "char":
                case "binary": return 254;
                case "geometry": return 255;
                default: return 253;
            }
        }

        /// <summary>
        /// The size, precision and scale of a parameter: from the length and decimal texts when
        /// given, else from the type name, e.g. decimal(10,2). The precision text is the length's.
        /// </summary>
        internal static int[] m(string typeName, string length, string precision, string decimals)
        {
            int size = StringUtil.ToInt(length, -1);
            int scale = StringUtil.ToInt(decimals, -1);
            string name = typeName ?? "";
            int open = name.IndexOf('(');
            int close = name.IndexOf(')');
            // Explicit length and decimal texts win, and the parenthesized values only fill gaps.
            // For "decimal(10,2)" with no texts, the result is {10, 10, 2}.
            if (open >= 0 && close > open)
            {
                string[] parts = name.Substring(open + 1, close - open - 1).Split(',');
                if (size < 0)
                    size = StringUtil.ToInt(parts[0], -1);
                if (scale < 0 && parts.Length > 1)
                    scale = StringUtil.ToInt(parts[1], -1);
            }
            return new int[] { size, size, scale < 0 ? 0 : scale };
        }
    }
}
