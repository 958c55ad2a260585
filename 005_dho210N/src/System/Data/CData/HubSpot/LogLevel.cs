namespace System.Data.CData.HubSpot {
  /// <summary>Verbosity levels of the log file.</summary>
  internal static class LogLevel {
    public const int MINIMAL = 1;
    public const int INFO = 2;
    public const int VERBOSE = 3;
    public const int DEBUG = 4;
  }
}
