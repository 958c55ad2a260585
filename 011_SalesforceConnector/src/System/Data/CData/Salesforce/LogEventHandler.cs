namespace System.Data.CData.Salesforce {
  /// <summary>
  /// Receives the log events of a connection.
  /// </summary>
  public delegate void LogEventHandler(object sender, EventArgs e);
}
