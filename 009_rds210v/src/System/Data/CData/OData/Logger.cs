using System.Collections.Generic;
using System.IO;

namespace System.Data.CData.OData {
  /// <summary>Appends log lines to a log file; one instance per file.</summary>
  internal class Logger {
    private static readonly Dictionary<string, Logger> instances = new Dictionary<string, Logger>(StringComparer.OrdinalIgnoreCase);
    private readonly string file;

    private Logger(string file) {
      this.file = file;
    }

    /// <summary>
    /// One shared instance per file name, matched ignoring case, so every writer to a file goes
    /// through that instance's lock.
    /// </summary>
    public static Logger getInstance(string file) {
      lock (instances) {
        Logger l;
        if (!instances.TryGetValue(file, out l)) {
          l = new Logger(file);
          instances[file] = l;
        }
        return l;
      }
    }

    public void log(int level, string message) {
      // Each line is the local time in round-trip form, the level and the message, separated by
      // tabs.
      lock (this) {
        File.AppendAllText(file, DateTime.Now.ToString("o") + "\t" + level + "\t" + message + Environment.NewLine);
      }
    }
  }
}
