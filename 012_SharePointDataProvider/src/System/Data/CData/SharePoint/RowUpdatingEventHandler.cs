namespace System.Data.CData.SharePoint {
	/// <summary>
	/// Handles SharePointDataAdapter.RowUpdating.
	/// </summary>
	public delegate void RowUpdatingEventHandler(object sender, System.Data.Common.RowUpdatingEventArgs e);
}
