namespace System.Data.CData.REST {
    /// <summary>
    /// Handles RESTConnection.SyncTransformSchema and SyncTransformRow.
    /// </summary>
    public delegate void SyncTransformEventHandler(object sender, EventArgs e);
}
