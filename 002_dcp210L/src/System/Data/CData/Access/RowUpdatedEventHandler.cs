using System;
using System.Data.Common;

namespace System.Data.CData.Access {
	/// <summary>
	/// Handles the AccessDataAdapter.RowUpdated event.
	/// </summary>
	public delegate void RowUpdatedEventHandler(object sender, RowUpdatedEventArgs e);
}
