namespace System.Data.CData.MySQL {
  /// <summary>
  /// Handlers receive plain EventArgs, with no data of their own.
  /// </summary>
  public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
