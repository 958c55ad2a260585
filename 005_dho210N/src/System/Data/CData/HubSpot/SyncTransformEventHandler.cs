namespace System.Data.CData.HubSpot {
  /// <summary>
  /// Carries plain EventArgs, so handlers receive no data beyond the sender.
  /// </summary>
  public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
