using System.Data.Common;

namespace System.Data.CData.REST {
    /// <summary>
    /// Handles RESTDataAdapter.RowUpdated; the arguments are TemplateRowUpdatedEventArgs.
    /// </summary>
    public delegate void RowUpdatedEventHandler(object sender, RowUpdatedEventArgs e);
}
