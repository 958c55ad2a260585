namespace System.Data.CData.SharePoint {
	/// <summary>
	/// Handles SharePointDataAdapter.RowUpdated.
	/// </summary>
	public delegate void RowUpdatedEventHandler(object sender, System.Data.Common.RowUpdatedEventArgs e);
}
