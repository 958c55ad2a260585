using System;
using System.Text;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// Reading and writing MySQL packets: framing, OK, ERR and column definition packets, text
    /// rows, the prepared statement commands, the authentication plugin names and the mapping of
    /// MySQL types to the engine's type codes.
    /// </summary>
    internal static class PacketHelpers
    {
        /// <summary>The largest packet the client accepts (1 GB).</summary>
        internal const long B = 1073741824L;

        internal const string G = "mysql_old_password";
        internal const string b = "mysql_native_password";
        internal const string o = "caching_sha2_password";
        internal const string x = "sha256_password";
        internal const string j = "mysql_clear_password";
        internal const string f = "authentication_windows_client";

        /// <summary>Frames a payload: 3-byte length, sequence number, payload.</summary>
        internal static byte[] t(byte[] payload, int sequence)
        {
            byte[] packet = new byte[payload.Length + 4];
            packet[0] = (byte)payload.Length;
            packet[1] = (byte)(payload.Length >> 8);
            packet[2] = (byte)(payload.Length >> 16);
            packet[3] = (byte)sequence;
            Buffer.BlockCopy(payload, 0, packet, 4, payload.Length);
            return packet;
        }

        /// <summary>The first payload byte of a packet, or -1 for an empty one.</summary>
        internal static int D(byte[] packet)
        {
            return packet == null || packet.Length < 5 ? -1 : packet[4];
        }

        /// <summary>The sequence number of a packet.</summary>
        internal static int q(byte[] packet)
        {
            return packet[3];
        }

        /// <summary>
        /// The MySQL type code of an information_schema DATA_TYPE name; flags[0] tells whether the
        /// type holds bytes rather than text.
        /// </summary>
        internal static int q(string dataType, bool[] flags)
        {
            string name = (dataType ?? "").ToUpperInvariant();
            bool binary = name.Contains("BLOB") || name.Contains("BINARY") || name == "GEOMETRY";
            if (flags != null && flags.Length > 0)
                flags[0] = binary;
            return PacketUtil.S(dataType, false);
        }

        /// <summary>Writes a statement close command (COM_STMT_CLOSE).</summary>
        internal static void c(Asn1Writer writer, int statementId)
        {
            writer.WriteByte(0x19);
            writer.WriteFixed(statementId, 4);
        }

        /// <summary>The length of a packet, header included.</summary>
        internal static int L(byte[] packet)
        {
            return packet.Length;
        }

        /// <summary>Reads a zero-terminated text from the reader.</summary>
        internal static string c(PacketReader reader, Encoding encoding, int unused)
        {
            return encoding.GetString(reader.ReadNullTerminated());
        }

        /// <summary>Reads an ERR packet.</summary>
        internal static ErrorPacket S(Asn1Reader reader, int capabilities, Encoding encoding)
        {
            ErrorPacket error = new ErrorPacket();
            reader.si(5);
            error.code = (int)reader.ReadFixed(2);
            if (reader.vG() >= 6 && reader.PeekByte() == (byte)'#')
            {
                reader.sy();
                error.sqlState = Encoding.ASCII.GetString(reader.sN(5));
            }
            error.message = (encoding ?? ProtocolDefaults.DefaultEncoding).GetString(reader.sN(reader.vG()));
            return error;
        }

        /// <summary>Reads an OK packet.</summary>
        internal static OkPacket h(Asn1Reader reader, int capabilities, Encoding encoding)
        {
            OkPacket ok = new OkPacket();
            reader.si(5);
            ok.affectedRows = reader.ReadLength();
            ok.insertId = reader.ReadLength();
            if (reader.vG() >= 2)
                ok.status = (int)reader.ReadFixed(2);
            if (reader.vG() >= 2)
                ok.warnings = (int)reader.ReadFixed(2);
            if (reader.vG() > 0)
                ok.info = (encoding ?? ProtocolDefaults.DefaultEncoding).GetString(reader.sN(reader.vG()));
            return ok;
        }

        /// <summary>Reads the reply to a prepare (COM_STMT_PREPARE OK).</summary>
        internal static ResultInfo S(PacketReader reader)
        {
            ResultInfo info = new ResultInfo();
            reader.si(5);
            info.statementId = (int)reader.ReadFixed(4);
            info.columns = (int)reader.ReadFixed(2);
            info.parameters = (int)reader.ReadFixed(2);
            if (reader.vG() >= 3)
            {
                reader.sy();
                info.warnings = (int)reader.ReadFixed(2);
            }
            return info;
        }

        /// <summary>Reads a column definition packet (protocol 41).</summary>
        internal static ColumnDefinition a(Asn1Reader reader, Encoding encoding, bool unused)
        {
            ColumnDefinition definition = new ColumnDefinition();
            reader.si(4);
            definition.catalog = ReadText(reader, encoding);
            definition.T = ReadText(reader, encoding);
            definition.dbf = ReadText(reader, encoding);
            definition.B = ReadText(reader, encoding);
            definition.s = ReadText(reader, encoding);
            definition.d = ReadText(reader, encoding);
            reader.ReadLength();
            definition.n = (int)reader.ReadFixed(2);
            definition.a = (int)reader.ReadFixed(4);
            definition.i = (byte)reader.sy();
            definition.flags = (int)reader.ReadFixed(2);
            definition.O = reader.sy();
            return definition;
        }

        private static string ReadText(Asn1Reader reader, Encoding encoding)
        {
            byte[] data = reader.ReadLengthEncoded();
            return data == null ? null : encoding.GetString(data);
        }

        /// <summary>
        /// Locates the values of a text-protocol row: each is a length-encoded string, or the
        /// NULL marker 251.
        /// </summary>
        internal static void D(RowData row, byte[] packet, int columnCount)
        {
            Asn1Reader reader = new Asn1Reader(packet);
            reader.si(4);
            for (int i = 0; i < columnCount; i++)
            {
                long length = reader.ReadLength();
                ColumnValueSlot slot = row.j[i];
                if (length < 0)
                {
                    slot.u = -1;
                    continue;
                }
                slot.H = packet.Length - reader.vG();
                slot.u = (int)length;
                reader.si(slot.u);
            }
        }

        /// <summary>
        /// Locates the values of a binary-protocol row (the reply to a prepared statement): a NULL
        /// bitmap, then each value in the binary form of its type, which the column readers read
        /// in their binary mode.
        /// </summary>
        internal static void di(RowData row, byte[] packet, int columnCount, ColumnInfo[] metadata)
        {
            int bitmapLength = (columnCount + 7 + 2) / 8;
            int position = 5 + bitmapLength;
            for (int i = 0; i < columnCount; i++)
            {
                ColumnValueSlot slot = row.j[i];
                int bit = i + 2;
                if ((packet[5 + bit / 8] & (1 << (bit % 8))) != 0)
                {
                    slot.u = -1;
                    continue;
                }
                int length = BinaryLength(slot.m, packet, ref position);
                slot.H = position;
                slot.u = length;
                position += length;
            }
        }

        private static int BinaryLength(int mySqlType, byte[] packet, ref int position)
        {
            switch (mySqlType)
            {
                case 1: return 1;
                case 2:
                case 13: return 2;
                case 3:
                case 9:
                case 4: return 4;
                case 5:
                case 8: return 8;
                case 7:
                case 10:
                case 11:
                case 12:
                case 14:
                    int dateLength = packet[position];
                    position++;
                    return dateLength;
                default:
                    Asn1Reader reader = new Asn1Reader(packet);
                    reader.si(position);
                    long length = reader.ReadLength();
                    position = packet.Length - reader.vG();
                    return (int)length;
            }
        }

        /// <summary>Writes a prepare command (COM_STMT_PREPARE).</summary>
        internal static void V(Asn1Writer writer, string sql, Encoding encoding)
        {
            writer.WriteByte(0x16);
            writer.Write(encoding.GetBytes(sql));
        }

        /// <summary>
        /// Writes an execute command (COM_STMT_EXECUTE) for the statement id with the parameter
        /// values, each sent as text.
        /// </summary>
        internal static void dy(Asn1Writer writer, int statementId, QueryParameterCollection parameters, Encoding encoding)
        {
            writer.WriteByte(0x17);
            writer.WriteFixed(statementId, 4);
            writer.WriteByte(0);
            writer.WriteFixed(1, 4);
            int count = parameters == null ? 0 : parameters.Size();
            if (count == 0)
                return;
            byte[] bitmap = new byte[(count + 7) / 8];
            for (int i = 0; i < count; i++)
            {
                if (parameters.Get(i).GetValue() == null)
                    bitmap[i / 8] |= (byte)(1 << (i % 8));
            }
            writer.Write(bitmap);
            writer.WriteByte(1);
            for (int i = 0; i < count; i++)
            {
                writer.WriteByte(253);
                writer.WriteByte(0);
            }
            for (int i = 0; i < count; i++)
            {
                QueryParameter parameter = parameters.Get(i);
                if (parameter.GetValue() == null)
                    continue;
                byte[] value = encoding.GetBytes(parameter.GetValueAsString());
                writer.WriteLength(value.Length);
                writer.Write(value);
            }
        }

        /// <summary>The file name of a LOCAL INFILE request.</summary>
        internal static string V(PacketReader reader, Encoding encoding)
        {
            return encoding.GetString(reader.sN(reader.vG()));
        }

        /// <summary>
        /// The engine type code of a MySQL type; an UNSIGNED integer takes the unsigned code (Byte,
        /// UInt16, UInt32, UInt64), a signed TINYINT SByte.
        /// </summary>
        internal static int df(int mySqlType, int length, bool unsigned, bool binary)
        {
            switch (mySqlType)
            {
                case 0:
                case 246: return 7;
                case 1: return unsigned ? 2 : 14;
                case 2: return unsigned ? 18 : 10;
                case 3:
                case 9: return unsigned ? 19 : 11;
                case 8: return unsigned ? 20 : 12;
                case 4: return 15;
                case 5: return 8;
                case 7:
                case 12: return 6;
                case 10:
                case 13:
                case 14: return 5;
                case 11: return 17;
                case 16: return 12;
                case 255: return 1;
                case 15:
                case 249:
                case 250:
                case 251:
                case 252:
                case 253:
                case 254: return binary ? 1 : 16;
                default: return 16;
            }
        }

        /// <summary>The engine type code of a MySQL type, for a parameter.</summary>
        internal static int W(int mySqlType)
        {
            return df(mySqlType, 0, false, false);
        }

        /// <summary>The SQL name of a MySQL type.</summary>
        internal static string du(int mySqlType, int length, bool unsigned, bool binary)
        {
            switch (mySqlType)
            {
                case 0:
                case 246: return "DECIMAL";
                case 1: return "TINYINT";
                case 2: return "SMALLINT";
                case 3: return "INT";
                case 9: return "MEDIUMINT";
                case 8: return "BIGINT";
                case 4: return "FLOAT";
                case 5: return "DOUBLE";
                case 7: return "TIMESTAMP";
                case 12: return "DATETIME";
                case 10:
                case 14: return "DATE";
                case 11: return "TIME";
                case 13: return "YEAR";
                case 16: return "BIT";
                case 245: return "JSON";
                case 247: return "ENUM";
                case 248: return "SET";
                case 249: return binary ? "TINYBLOB" : "TINYTEXT";
                case 250: return binary ? "MEDIUMBLOB" : "MEDIUMTEXT";
                case 251: return binary ? "LONGBLOB" : "LONGTEXT";
                case 252: return binary ? "BLOB" : "TEXT";
                case 15:
                case 253: return binary ? "VARBINARY" : "VARCHAR";
                case 254: return binary ? "BINARY" : "CHAR";
                case 255: return "GEOMETRY";
                default: return "VARCHAR";
            }
        }
    }
}
