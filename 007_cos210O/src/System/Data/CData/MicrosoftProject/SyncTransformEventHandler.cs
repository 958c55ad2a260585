using System;

namespace System.Data.CData.MicrosoftProject {
  /// <summary>
  /// Handles the SyncTransformSchema and SyncTransformRow events of MicrosoftProjectConnection.
  /// </summary>
  public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
