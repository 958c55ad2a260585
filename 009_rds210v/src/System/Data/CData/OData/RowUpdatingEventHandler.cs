namespace System.Data.CData.OData {
  /// <summary>
  /// Handler shape for row-updating notifications, using the common ADO.NET event arguments.
  /// </summary>
  public delegate void RowUpdatingEventHandler(object sender, System.Data.Common.RowUpdatingEventArgs e);
}
