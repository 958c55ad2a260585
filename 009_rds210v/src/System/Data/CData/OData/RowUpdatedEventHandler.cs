namespace System.Data.CData.OData {
  /// <summary>
  /// Handler shape for row-updated notifications, using the common ADO.NET event arguments.
  /// </summary>
  public delegate void RowUpdatedEventHandler(object sender, System.Data.Common.RowUpdatedEventArgs e);
}
