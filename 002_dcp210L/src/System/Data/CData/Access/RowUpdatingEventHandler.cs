using System;
using System.Data.Common;

namespace System.Data.CData.Access {
	/// <summary>
	/// Handles the AccessDataAdapter.RowUpdating event.
	/// </summary>
	public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);
}
