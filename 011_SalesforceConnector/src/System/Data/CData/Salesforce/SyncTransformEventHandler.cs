namespace System.Data.CData.Salesforce {
  /// <summary>
  /// Receives the schema and row events of a synchronisation.
  /// </summary>
  public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
