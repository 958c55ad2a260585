using System;

namespace System.Data.CData.Access {
  /// <summary>
  /// Handles the SyncTransformSchema and SyncTransformRow events of AccessConnection.
  /// </summary>
  public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
