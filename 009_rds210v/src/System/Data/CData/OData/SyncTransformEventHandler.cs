namespace System.Data.CData.OData {
  /// <summary>
  /// Handler shape that carries nothing beyond the sender and plain EventArgs.
  /// </summary>
  public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
