using System.IO;
using System.Text;

namespace SalesforceConnector
{
    /// <summary>
    /// Reads and writes local files for the operations (relative paths against the context's
    /// folder). The mode argument (2) is the file sharing the callers ask for.
    /// </summary>
    internal static class FileReader
    {
        public static byte[] T(CommandContext context, string path, int mode)
        {
            return File.ReadAllBytes(Resolve(context, path));
        }

        /// <summary>Writes the bytes to the file, creating its folder.</summary>
        public static void W(CommandContext context, byte[] data, string path, int mode)
        {
            string full = Resolve(context, path);
            string folder = Path.GetDirectoryName(full);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            File.WriteAllBytes(full, data);
        }

        /// <summary>Writes the text to the file in the encoding named; appends when asked.</summary>
        public static void X(CommandContext context, string text, string path, int mode, bool append, string encoding)
        {
            string full = Resolve(context, path);
            string folder = Path.GetDirectoryName(full);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            Encoding enc = new UTF8Encoding(false);
            if (!string.IsNullOrEmpty(encoding) && !StringUtil.EqualsIgnoreCase(encoding, "utf-8")) enc = Encoding.GetEncoding(encoding);
            if (append) File.AppendAllText(full, text, enc);
            else File.WriteAllText(full, text, enc);
        }

        public static void o(CommandContext context, string text, string path, int mode, bool append)
        {
            X(context, text, path, mode, append, "utf-8");
        }

        private static string Resolve(CommandContext context, string path)
        {
            string local = path.Replace('\\', Path.DirectorySeparatorChar);
            return context == null ? local : context.MapPath(local);
        }
    }
}
