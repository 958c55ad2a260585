using System.Collections.Generic;
using System.IO;

namespace System.Data.CData.HubSpot {
  /// <summary>Appends lines to a log file; one instance per file name.</summary>
  internal class Logger {
    /// <summary>
    /// One Logger per file name, matched case-insensitively, so all writers to one file share one
    /// lock.
    /// </summary>
    private static readonly Dictionary<string, Logger> instances = new Dictionary<string, Logger>(StringComparer.OrdinalIgnoreCase);
    private readonly string file;

    private Logger(string file) {
      this.file = file;
    }

    public static Logger GetLoggerInstance(string file) {
      lock (instances) {
        Logger logger;
        if (!instances.TryGetValue(file, out logger)) {
          logger = new Logger(file);
          instances[file] = logger;
        }
        return logger;
      }
    }

    public void WriteLog(int level, string message) {
      lock (this) {
        // Each line holds local time in the sortable "s" format, the level and the message,
        // separated by tabs. The file is opened and closed on every call.
        File.AppendAllText(file, DateTime.Now.ToString("s") + "\t" + level + "\t" + message + Environment.NewLine);
      }
    }
  }
}
