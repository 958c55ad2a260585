using System;
using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// A MySQL character set: its name, the .NET encoding of its text and its longest character in
    /// bytes.
    /// </summary>
    internal class CharsetInfo
    {
        private readonly string name;
        private readonly Encoding encoding;
        private readonly int maxBytes;

        public CharsetInfo(string name)
        {
            this.name = name;
            // A null name is matched as "" and takes the default branch. Case is ignored.
            string key = (name ?? "").ToLowerInvariant();
            switch (key)
            {
                // UTF8Encoding(false) writes no byte order mark.
                case "utf8mb4": encoding = new UTF8Encoding(false); maxBytes = 4; break;
                case "utf8":
                // utf8 and utf8mb3 use the same .NET encoding as utf8mb4. Only the byte maximum
                // differs: 3 instead of 4.
                case "utf8mb3": encoding = new UTF8Encoding(false); maxBytes = 3; break;
                case "ucs2": encoding = Encoding.BigEndianUnicode; maxBytes = 2; break;
                // Same encoding as ucs2, but surrogate pairs raise the maximum to 4 bytes.
                case "utf16": encoding = Encoding.BigEndianUnicode; maxBytes = 4; break;
                case "utf16le": encoding = Encoding.Unicode; maxBytes = 4; break;
                case "utf32": encoding = Encoding.GetEncoding(12001); maxBytes = 4; break;
                case "ascii": encoding = Encoding.ASCII; maxBytes = 1; break;
                case "binary": encoding = Encoding.GetEncoding(28591); maxBytes = 1; break;
                // On .NET Core, code pages beyond the built-in encodings need
                // CodePagesEncodingProvider registered, or GetEncoding throws.
                case "latin1": encoding = Encoding.GetEncoding(1252); maxBytes = 1; break;
                case "latin2": encoding = Encoding.GetEncoding(28592); maxBytes = 1; break;
                case "greek": encoding = Encoding.GetEncoding(28597); maxBytes = 1; break;
                case "hebrew": encoding = Encoding.GetEncoding(28598); maxBytes = 1; break;
                case "latin5": encoding = Encoding.GetEncoding(28599); maxBytes = 1; break;
                case "koi8r": encoding = Encoding.GetEncoding(20866); maxBytes = 1; break;
                case "cp1250": encoding = Encoding.GetEncoding(1250); maxBytes = 1; break;
                case "cp1251": encoding = Encoding.GetEncoding(1251); maxBytes = 1; break;
                case "cp1256": encoding = Encoding.GetEncoding(1256); maxBytes = 1; break;
                case "cp1257": encoding = Encoding.GetEncoding(1257); maxBytes = 1; break;
                // gbk and gb2312 share one code page and the same two-byte maximum.
                case "gbk": encoding = Encoding.GetEncoding(936); maxBytes = 2; break;
                case "gb2312": encoding = Encoding.GetEncoding(936); maxBytes = 2; break;
                case "big5": encoding = Encoding.GetEncoding(950); maxBytes = 2; break;
                case "sjis":
                case "cp932": encoding = Encoding.GetEncoding(932); maxBytes = 2; break;
                case "euckr": encoding = Encoding.GetEncoding(51949); maxBytes = 2; break;
                case "ujis":
                case "eucjpms": encoding = Encoding.GetEncoding(51932); maxBytes = 3; break;
                // Unknown names get UTF-8 text with a maximum of 1 byte. Example: "foo" gives
                // UTF-8 with b() returning 1.
                default: encoding = new UTF8Encoding(false); maxBytes = 1; break;
            }
        }

        /// <summary>The name of the encoding.</summary>
        public string P()
        {
            // This is the .NET name, e.g. "utf-8" for utf8mb4. GetName returns the MySQL name.
            return encoding.WebName;
        }

        /// <summary>The encoding.</summary>
        public Encoding S()
        {
            return encoding;
        }

        /// <summary>The longest character in bytes.</summary>
        public int b()
        {
            return maxBytes;
        }

        /// <summary>The MySQL name of the character set.</summary>
        public string GetName()
        {
            return name;
        }
    }
}
