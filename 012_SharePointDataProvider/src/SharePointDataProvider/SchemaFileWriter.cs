using System.IO;
using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// Reads and writes local files the operations name (schema files, files to upload), with
    /// paths resolved against the context.
    /// </summary>
    internal static class SchemaFileWriter
    {
        /// <summary>Opens the file: mode 2 reads it.</summary>
        public static Stream I(RequestContext context, string path, int mode)
        {
            string full = context.MapPath(path);
            return mode == 2 ? (Stream)File.OpenRead(full) : File.Open(full, FileMode.Create, FileAccess.Write);
        }

        /// <summary>Writes the text to the file; append adds it at the end.</summary>
        public static void b(RequestContext context, string text, string path, int mode, bool append)
        {
            string full = context.MapPath(path);
            if (append)
            {
                File.AppendAllText(full, text, Encoding.UTF8);
            }
            else
            {
                File.WriteAllText(full, text, new UTF8Encoding(false));
            }
        }
    }
}
