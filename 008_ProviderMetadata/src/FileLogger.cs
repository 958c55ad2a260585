using System;
using System.IO;

namespace ProviderMetadata
{
    /// <summary>
    /// Appends log lines, each with its time and level, to a log file.
    /// </summary>
    internal class FileLogger
    {
        private readonly StreamWriter writer;
        private readonly int level;

        private FileLogger(string path, int level)
        {
            writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
            this.level = level;
        }

        /// <summary>The logger of the file, logging every level.</summary>
        internal static FileLogger x(string path)
        {
            return new FileLogger(path, int.MaxValue);
        }

        /// <summary>The logger of the file for the verbosity; null without a file.</summary>
        internal static FileLogger J(string path, int level, string modules)
        {
            return StringUtil.BH(path) ? null : new FileLogger(path, level);
        }

        /// <summary>Writes a line.</summary>
        internal void c(int lineLevel, string line)
        {
            if (lineLevel > level)
                return;
            writer.WriteLine(DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff") + "\t" + lineLevel + "\t" + line);
            writer.Flush();
        }

        /// <summary>The writer of the file.</summary>
        internal TextWriter y()
        {
            return writer;
        }

        /// <summary>Flushes the writer.</summary>
        internal static void t(TextWriter target)
        {
            if (target != null)
                target.Flush();
        }
    }
}
