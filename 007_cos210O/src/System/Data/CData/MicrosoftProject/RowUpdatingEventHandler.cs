using System;
using System.Data.Common;

namespace System.Data.CData.MicrosoftProject {
	/// <summary>
	/// Handles the MicrosoftProjectDataAdapter.RowUpdating event.
	/// </summary>
	public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);
}
