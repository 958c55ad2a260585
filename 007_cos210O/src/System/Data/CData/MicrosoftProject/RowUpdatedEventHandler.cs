using System;
using System.Data.Common;

namespace System.Data.CData.MicrosoftProject {
	/// <summary>
	/// Handles the MicrosoftProjectDataAdapter.RowUpdated event.
	/// </summary>
	public delegate void RowUpdatedEventHandler(object sender, RowUpdatedEventArgs e);
}
