using System;
using System.Collections.Generic;
using System.IO;

namespace SalesforceConnector
{
    /// <summary>
    /// Appends lines to a log file; one instance per file.
    /// </summary>
    internal class Logger
    {
        /// <summary>
        /// Case-insensitive keys, so "Log.txt" and "log.txt" share one instance and one lock.
        /// </summary>
        private static readonly Dictionary<string, Logger> loggers = new Dictionary<string, Logger>(StringComparer.OrdinalIgnoreCase);
        private readonly string file;

        private Logger(string file)
        {
            this.file = file;
        }

        public static Logger getInstance(string file)
        {
            lock (loggers)
            {
                Logger logger;
                if (!loggers.TryGetValue(file, out logger))
                {
                    logger = new Logger(file);
                    loggers[file] = logger;
                }
                return logger;
            }
        }

        public void Log(int level, string message)
        {
            // One lock per instance keeps appends to the same file from interleaving.
            lock (this)
            {
                // Each line holds local time, a tab, the level, a tab and the message.
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff") + "\t" + level + "\t" + message + Environment.NewLine);
            }
        }
    }
}
