using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SharePointDataProvider
{
    /// <summary>
    /// The log file of the connection (Logfile setting): one logger per file, each line with its level.
    /// </summary>
    internal class TraceLogger2
    {
        private static readonly Dictionary<string, TraceLogger2> loggers = new Dictionary<string, TraceLogger2>(StringComparer.OrdinalIgnoreCase);
        private readonly string file;

        private TraceLogger2(string file)
        {
            this.file = file;
        }

        /// <summary>The logger of the file.</summary>
        public static TraceLogger2 j(string file)
        {
            lock (loggers)
            {
                TraceLogger2 logger;
                if (!loggers.TryGetValue(file ?? "", out logger))
                {
                    logger = new TraceLogger2(file);
                    loggers[file ?? ""] = logger;
                }
                return logger;
            }
        }

        /// <summary>Writes the message.</summary>
        public void w(int level, string message)
        {
            if (string.IsNullOrEmpty(file))
            {
                return;
            }
            lock (this)
            {
                File.AppendAllText(file, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + "\t" + level + "\t" + message + Environment.NewLine);
            }
        }

        /// <summary>Writes the format with {0}, {1}... filled in.</summary>
        public void N(int level, string format, params object[] args)
        {
            w(level, string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
